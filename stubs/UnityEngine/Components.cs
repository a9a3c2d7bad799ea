// Stand-in for UnityEngine's Camera, Renderer, SpriteRenderer, Animator and ParticleSystem.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public bool orthographic { get; set; } = true;
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>
		/// With no enabled camera tagged MainCamera this falls back to any enabled camera; Unity's
		/// Camera.main gives null then.
		/// </summary>
		public static Camera main
		{
			get
			{
				Camera any = null;
				foreach (GameObject go in EngineHost.Live())
					if (go.activeInHierarchy)
						foreach (Component c in go.mComponents)
							if (c is Camera cam && cam.enabled) { if (go.tag == "MainCamera") return cam; any = any ?? cam; }
				return any;
			}
		}

		float Aspect => Screen.width * rect.width / (Screen.height * rect.height);

		// Orthographic projection through the camera's position (rotation ignored: the game is 2D).
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			Vector3 c = transform.position;
			return new Vector3(c.x + (v.x * 2f - 1f) * orthographicSize * Aspect, c.y + (v.y * 2f - 1f) * orthographicSize, c.z + v.z);
		}
		/// <summary>
		/// Always orthographic, even with orthographic false; Unity projects through the
		/// perspective frustum then.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 w)
		{
			Vector3 c = transform.position;
			return new Vector3(((w.x - c.x) / (orthographicSize * Aspect) + 1f) / 2f, ((w.y - c.y) / orthographicSize + 1f) / 2f, w.z - c.z);
		}
		public Vector3 ScreenToWorldPoint(Vector3 p) =>
			ViewportToWorldPoint(new Vector3((p.x / Screen.width - rect.x) / rect.width, (p.y / Screen.height - rect.y) / rect.height, p.z));
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 v = WorldToViewportPoint(w);
			return new Vector3((v.x * rect.width + rect.x) * Screen.width, (v.y * rect.height + rect.y) * Screen.height, v.z);
		}
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0.3f)), new Vector3(0f, 0f, 1f));
	}

	public class Renderer : Component
	{
		Material mMaterial;
		public bool enabled { get; set; } = true;
		public Material material { get => mMaterial ?? (mMaterial = new Material()); set => mMaterial = value; }
		public string sortingLayerName { get; set; } = "Default";
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal int hash;
		public int nameHash => hash;
	}

	// Keeps its parameters and the state last played; there are no clips, so nothing moves by itself.
	public class Animator : Behaviour
	{
		readonly Dictionary<int, object> mParams = new Dictionary<int, object>();
		readonly HashSet<int> mTriggers = new HashSet<int>();
		int mState;
		public float speed { get; set; } = 1f;

		public void SetTrigger(string name) => mTriggers.Add(StringToHash(name));
		public void SetTrigger(int id) => mTriggers.Add(id);
		public void SetBool(string name, bool value) => mParams[StringToHash(name)] = value;
		public bool GetBool(string name) => mParams.TryGetValue(StringToHash(name), out object v) && (bool)v;
		public void SetInteger(string name, int value) => mParams[StringToHash(name)] = value;
		public int GetInteger(string name) => mParams.TryGetValue(StringToHash(name), out object v) ? (int)v : 0;
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) => mState = StringToHash(stateName.Contains(".") ? stateName : "Base Layer." + stateName);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { hash = mState };

		// CRC-32 of the name, as the engine hashes state and parameter names.
		public static int StringToHash(string name)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name))
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (uint)-(int)(crc & 1));
			}
			return (int)~crc;
		}
	}

	public class ParticleSystem : Component { }
}
