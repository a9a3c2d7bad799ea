// Stand-in for UnityEngine's object model: Object, GameObject, Component, Behaviour.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		string mName;
		internal bool mDestroyed;

		public virtual string name { get => mName; set => mName = value; }

		static bool Dead(Object o) => ReferenceEquals(o, null) || o.mDestroyed;
		public static implicit operator bool(Object o) => !Dead(o);
		public static bool operator ==(Object a, Object b) => Dead(a) || Dead(b) ? Dead(a) && Dead(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object ob ? this == ob : (o == null && Dead(this));
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
		internal Object Copy() => (Object)MemberwiseClone();
		public override string ToString() => name + " (" + GetType().Name + ")";

		public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
		public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, worldPositionStays, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, (position, rotation));
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (Dead(obj)) return;
			EngineHost.QueueDestroy(obj, t);
		}
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// The root of any object gets kept, unlike Unity, which only warns for a non-root
			// object and keeps nothing.
			if (go != null) go.transform.root.gameObject.mKeep = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject mGameObject;
		public GameObject gameObject => mGameObject;
		public Transform transform => mGameObject?.transform;
		public override string name { get => mGameObject?.name; set { if (mGameObject != null) mGameObject.name = value; } }
		public string tag { get => mGameObject.tag; set => mGameObject.tag = value; }
		public T GetComponent<T>() => mGameObject.GetComponent<T>();
		public Component GetComponent(Type type) => mGameObject.GetComponent(type);
		public Component GetComponent(string type) => mGameObject.GetComponent(type);
		public T[] GetComponents<T>() => mGameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => mGameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => mGameObject.SendMessage(methodName, value, options);
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		public bool enabled
		{
			get => mEnabled;
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				if (mGameObject != null && mGameObject.activeInHierarchy) Lifecycle.EnabledChanged(this);
			}
		}
		public bool isActiveAndEnabled => mEnabled && mGameObject != null && mGameObject.activeInHierarchy;
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true, mKeep, mPlaceholder, mTemplate;
		Transform mTransform;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, null) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			mTransform = new Transform();
			Attach(mTransform);
			EngineHost.Register(this);
			if (components != null) foreach (Type t in components) AddComponent(t);
		}
		internal void Attach(Component c) { c.mGameObject = this; mComponents.Add(c); }

		public Transform transform => mTransform;
		public GameObject gameObject => this;
		/// <summary>
		/// Any string is accepted as a tag here, unlike Unity, which throws when the tag is not
		/// defined.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf => mActiveSelf;
		public bool activeInHierarchy => mActiveSelf && !mDestroyed && (mTransform.parent == null ? !mTemplate : mTransform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			var before = Lifecycle.ActiveStates(this);
			mActiveSelf = value;
			Lifecycle.ApplyActiveChange(before);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (type == typeof(Transform)) return mTransform;
			var c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			Lifecycle.Added(c);
			return c;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents) if (type.IsInstanceOfType(c)) return c;
			return Placeholders.Grow(this, type);
		}
		public Component GetComponent(string type) => mComponents.FirstOrDefault(c => c.GetType().Name == type);
		public T[] GetComponents<T>() => mComponents.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			foreach (T c in GetComponentsInChildren<T>(includeInactive)) return c;
			return mPlaceholder && activeInHierarchy ? GetComponent<T>() : default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject go, bool inactive, List<T> list)
		{
			if (!inactive && !go.activeInHierarchy) return;
			list.AddRange(go.mComponents.OfType<T>());
			foreach (Transform ch in go.mTransform.mChildren) Collect(ch.gameObject, inactive, list);
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool found = false;
			foreach (Component c in mComponents.ToArray())
				if (c is MonoBehaviour mb && Lifecycle.CallByName(mb, methodName, value, false)) found = true;
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.Live())
			{
				if (!go.activeInHierarchy) continue;
				if (name.Contains("/") ? go.transform.PathEndsWith(name) : go.name == name) return go;
			}
			return null;
		}
	}

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
}
