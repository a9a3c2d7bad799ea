// Stand-in for UnityEngine.Input, Touch, TouchPhase and KeyCode. The host presses keys and sets touches/mouse for
// one frame (SetKeyDown, SetTouch, SetMouseButton) and calls EndFrame() after each frame's updates to clear them.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32 }

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> sDown = new HashSet<KeyCode>();
		static readonly bool[] sMouseDown = new bool[3], sMouseUp = new bool[3], sMouseHeld = new bool[3];
		static readonly List<Touch> sTouches = new List<Touch>();

		public static Vector3 mousePosition { get; private set; }
		public static bool GetKeyDown(KeyCode key) => sDown.Contains(key);
		public static bool GetKey(KeyCode key) => sDown.Contains(key);
		public static bool GetMouseButtonDown(int button) => sMouseDown[button];
		public static bool GetMouseButtonUp(int button) => sMouseUp[button];
		public static bool GetMouseButton(int button) => sMouseHeld[button];
		public static int touchCount => sTouches.Count;
		public static Touch[] touches => sTouches.ToArray();
		public static Touch GetTouch(int index) => sTouches[index];

		// Host: the key reads as pressed until the next EndFrame().
		public static void SetKeyDown(KeyCode key) { sDown.Add(key); }

		// Host: mouse button pressed (down = true) or released (down = false) at pos this frame.
		public static void SetMouseButton(int button, bool down, Vector3 pos)
		{
			mousePosition = pos;
			if (down) { sMouseDown[button] = true; sMouseHeld[button] = true; }
			else { sMouseUp[button] = true; sMouseHeld[button] = false; }
		}

		// Host: one touch in this phase at pos for this frame (a finger held still needs Stationary each frame).
		// Like a device, touch 0 also drives mouse button 0 and mousePosition.
		public static void SetTouch(TouchPhase phase, Vector2 pos, int fingerId = 0)
		{
			sTouches.RemoveAll(t => t.fingerId == fingerId);
			sTouches.Add(new Touch { fingerId = fingerId, position = pos, phase = phase });
			if (fingerId != 0) return;
			if (phase == TouchPhase.Began) SetMouseButton(0, true, pos);
			else if (phase == TouchPhase.Ended || phase == TouchPhase.Canceled) SetMouseButton(0, false, pos);
			else mousePosition = pos;
		}

		// Host: call once after each frame; clears keys, mouse down/up edges and touches.
		public static void EndFrame()
		{
			sDown.Clear();
			sTouches.Clear();
			for (int i = 0; i < 3; i++) { sMouseDown[i] = false; sMouseUp[i] = false; }
		}
	}
}
