// Stand-in for UnityEngine.MonoBehaviour: invokes and coroutines by name, and the yield instructions.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken, mStarted;

		public void Invoke(string methodName, float time) => EngineHost.sInvokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time, repeat = -1f });
		/// <summary>
		/// No check on repeatRate, unlike Unity, which throws when the repeat rate is not above a
		/// tiny positive bound.
		/// </summary>
		public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.sInvokes.Add(new Invocation { owner = this, method = methodName, due = Time.time + time, repeat = repeatRate });
		public void CancelInvoke() => EngineHost.sInvokes.RemoveAll(i => i.owner == (object)this);
		public void CancelInvoke(string methodName) => EngineHost.sInvokes.RemoveAll(i => i.owner == (object)this && i.method == methodName);
		public bool IsInvoking() => EngineHost.sInvokes.Exists(i => i.owner == (object)this);
		public bool IsInvoking(string methodName) => EngineHost.sInvokes.Exists(i => i.owner == (object)this && i.method == methodName);

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) return null;
			if (mGameObject == null || !mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			EngineHost.sCoroutines.Add(co);
			co.Advance();
			return co;
		}
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = Lifecycle.Find(GetType(), methodName, value == null ? 0 : 1);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { foreach (Coroutine c in EngineHost.sCoroutines) if (c.owner == (object)this) c.done = true; }

		public static void print(object message) => Debug.Log(message);
	}

	class Invocation
	{
		public MonoBehaviour owner;
		public string method;
		public float due, repeat;
	}

	public class YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int readyFrame;
		internal float readyTime;
		internal bool done;

		// Runs the routine until its next yield that must wait.
		internal void Advance()
		{
			while (!done && stack.Count > 0)
			{
				IEnumerator e = stack.Peek();
				bool moved;
				try { moved = e.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); done = true; return; }
				if (!moved) { stack.Pop(); continue; }
				object y = e.Current;
				if (y is IEnumerator nested) { stack.Push(nested); continue; }
				wait = y;
				readyFrame = Time.frameCount + 1;
				if (y is WaitForSeconds ws) readyTime = Time.time + ws.seconds;
				return;
			}
			done = true;
		}

		internal bool Ready()
		{
			if (Time.frameCount < readyFrame && !(wait is Coroutine || wait is WWW || wait is AsyncOperation)) return false;
			switch (wait)
			{
				case WaitForSeconds _: return Time.time >= readyTime;
				case Coroutine c: return c.done;
				case WWW w: return w.isDone;
				case AsyncOperation a: return a.isDone;
				default: return true;
			}
		}
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
