// The host side of the engine stand-in (not a Unity type): scene table, frame stepping and reset for player/ and tests.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		public const float FrameTime = 1f / 60f;

		static readonly List<GameObject> sObjects = new List<GameObject>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static readonly List<MonoBehaviour> sStarts = new List<MonoBehaviour>();
		internal static readonly List<Component> sBatch = new List<Component>();
		internal static int sBatchDepth;
		static readonly List<Object> sDestroyQueue = new List<Object>();
		static readonly List<(Object, float)> sDelayed = new List<(Object, float)>();
		static readonly List<(string, Action)> sScenes = new List<(string, Action)>();
		static (string name, AsyncOperation op)? sPendingScene;

		/// <summary>Where Debug output goes (the console by default).</summary>
		public static Action<string> Log = Console.WriteLine;
		/// <summary>Set by Application.Quit: the host decides what to do.</summary>
		public static bool Quitting { get; set; }
		public static string ActiveScene { get; private set; } = "";

		internal static void Register(GameObject go) => sObjects.Add(go);
		static bool InTemplate(GameObject go) => go.transform.root.gameObject.mTemplate;
		internal static IEnumerable<GameObject> Live() => sObjects.ToArray().Where(g => !g.mDestroyed && !InTemplate(g));

		/// <summary>Every live scene object (active or not), prefab templates excluded.</summary>
		public static IEnumerable<GameObject> AllObjects => Live();
		public static IEnumerable<GameObject> RootObjects => Live().Where(g => g.transform.parent == null);

		/// <summary>A scene: its build action creates the scene's root objects. Index = order of registration.</summary>
		public static void RegisterScene(string name, Action build) { sScenes.RemoveAll(s => s.Item1 == name); sScenes.Add((name, build)); }

		/// <summary>Controllers of a scene or mode: only a scene that places one holds it (no placeholder is made).</summary>
		public static readonly HashSet<Type> SceneControllers = new HashSet<Type>();

		/// <summary>A root object of the scene being built, with its components; a placeholder like the scene's own objects.</summary>
		public static GameObject CreateObject(string name, params Type[] components)
		{
			var go = new GameObject(name) { mPlaceholder = true };
			BeginBatch();
			try { foreach (Type t in components) go.AddComponent(t); }
			finally { EndBatch(); }
			return go;
		}

		/// <summary>Loads a scene now (the first scene, or from a test).</summary>
		public static void LoadFirstScene(string name) => LoadNow(name);

		internal static string SceneName(int index) => index >= 0 && index < sScenes.Count ? sScenes[index].Item1 : null;
		internal static int SceneIndex(string name) => sScenes.FindIndex(s => s.Item1 == name);

		internal static AsyncOperation RequestScene(string name)
		{
			var op = new AsyncOperation();
			if (SceneIndex(name) < 0) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings."); return op; }
			sPendingScene = (name, op);
			return op;
		}

		static void LoadNow(string name)
		{
			int i = SceneIndex(name);
			if (i < 0) { Debug.LogError("Scene '" + name + "' is not registered."); return; }
			foreach (GameObject go in RootObjects.Where(g => !g.mKeep).ToList()) DestroyNow(go);
			sDestroyQueue.Clear();
			ActiveScene = name;
			BeginBatch();
			try { sScenes[i].Item2(); }
			catch (Exception ex) { Debug.LogException(ex); }
			finally { EndBatch(); }
		}

		internal static void BeginBatch() => sBatchDepth++;
		internal static void EndBatch()
		{
			if (--sBatchDepth > 0) return;
			// As a scene file loads whole before any Awake: what the fill makes is filled too before anything wakes.
			var added = new List<Component>();
			sBatchDepth++;
			for (int i = 0; i < sBatch.Count; i++) { added.Add(sBatch[i]); Placeholders.Fill(sBatch[i]); }
			sBatch.Clear();
			sBatchDepth--;
			foreach (Component c in added) if (c.mGameObject.activeInHierarchy) Lifecycle.Activate(c);
		}

		/// <summary>One frame of 1/60 s: Start, FixedUpdate, triggers, Update, invokes, coroutines, LateUpdate, destroys, scene load.</summary>
		public static void Step()
		{
			Time.Advance();
			RunStarts();
			Each("FixedUpdate");
			Physics2D.Triggers();
			Each("Update");
			RunInvokes();
			WWW.AwaitPending();
			RunCoroutines();
			Each("LateUpdate");
			foreach (var d in sDelayed.Where(d => d.Item2 <= Time.time).ToList()) { sDelayed.Remove(d); sDestroyQueue.Add(d.Item1); }
			foreach (Object o in sDestroyQueue.ToList()) DestroyNow(o);
			sDestroyQueue.Clear();
			if (sPendingScene is var (name, op) && op.allowSceneActivation)
			{
				sPendingScene = null;
				LoadNow(name);
				op.mDone = true;
			}
			Input.EndFrame();
		}

		/// <summary>Runs frames for that many seconds of unscaled time.</summary>
		public static void RunSeconds(float seconds)
		{
			int frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
			for (int i = 0; i < frames && !Quitting; i++) Step();
		}

		/// <summary>Calls a message (e.g. "OnApplicationPause", true) on every active behaviour that has it.</summary>
		public static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject go in Live().Where(g => g.activeInHierarchy))
				foreach (MonoBehaviour mb in go.mComponents.OfType<MonoBehaviour>().ToArray())
					if (!mb.mDestroyed) Lifecycle.Message(mb, method, args);
		}

		/// <summary>Calls a public or private method by name on a component, converting text arguments to its parameter types
		/// (a Dictionary&lt;string, string&gt; from "key=value,key=value").
		/// Returns false when no method of that name takes that many arguments.</summary>
		public static bool Call(Component target, string method, params string[] args)
		{
			MethodInfo m = null;
			for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(x => x.Name == method && x.GetParameters().Length >= args.Length && x.GetParameters().Skip(args.Length).All(p => p.IsOptional));
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			var values = new object[ps.Length];
			for (int i = args.Length; i < ps.Length; i++) values[i] = ps[i].DefaultValue;	// optional parameters keep their defaults
			for (int i = 0; i < args.Length; i++)
			{
				Type pt = ps[i].ParameterType;
				values[i] = pt == typeof(string) ? args[i] : pt.IsEnum ? Enum.Parse(pt, args[i], true)
					: pt == typeof(GameObject) ? GameObject.Find(args[i])
					: pt == typeof(Dictionary<string, string>) ? args[i].Split(',').Select(kv => kv.Split('=', 2)).ToDictionary(kv => kv[0], kv => kv.Length > 1 ? kv[1] : "")	// e.g. RESULT=0
					: System.Convert.ChangeType(args[i], pt, CultureInfo.InvariantCulture);
			}
			if (target is MonoBehaviour mb) Lifecycle.Run(mb, m, values);
			else m.Invoke(target, values);
			return true;
		}

		/// <summary>Destroys every object and clears scenes, time, invokes, PlayerPrefs and resource caches, so a test starts clean.</summary>
		public static void Reset()
		{
			for (int round = 0; round < 3; round++)	// OnDestroy may make objects again
				foreach (GameObject go in sObjects.Where(g => !g.mDestroyed && g.transform.parent == null).ToList()) DestroyNow(go);
			sObjects.Clear(); sInvokes.Clear(); sCoroutines.Clear(); sStarts.Clear(); sBatch.Clear(); sBatchDepth = 0;
			sDestroyQueue.Clear(); sDelayed.Clear(); sScenes.Clear(); sPendingScene = null;
			Quitting = false; ActiveScene = "";
			Time.Clear();
			Input.EndFrame();
			PlayerPrefs.Clear();
			Resources.Clear();
			Physics2D.Clear();
			Application.Clear();
		}

		internal static void RunStarts()
		{
			while (sStarts.Count > 0)
			{
				var list = sStarts.ToList();
				sStarts.Clear();
				foreach (MonoBehaviour mb in list)
				{
					if (mb.mDestroyed || mb.mStarted || !mb.isActiveAndEnabled) continue;
					mb.mStarted = true;
					Lifecycle.Message(mb, "Start");
				}
			}
		}

		static void Each(string message)
		{
			foreach (GameObject go in Live())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.mComponents.ToArray())
					if (c is MonoBehaviour mb && mb.mStarted && mb.mEnabled && !mb.mDestroyed && go.activeInHierarchy)
						Lifecycle.Message(mb, message);
			}
		}

		static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToList())
			{
				if (i.due > Time.time || !sInvokes.Contains(i)) continue;
				if (i.owner.mDestroyed) { sInvokes.Remove(i); continue; }
				if (i.repeat > 0f) i.due += i.repeat; else sInvokes.Remove(i);
				Lifecycle.CallByName(i.owner, i.method, null, true);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in sCoroutines.ToList())
			{
				if (!c.done && (c.owner.mDestroyed || !c.owner.gameObject.activeInHierarchy)) c.done = true;
				if (!c.done && c.Ready()) c.Advance();
			}
			sCoroutines.RemoveAll(c => c.done);
		}

		internal static void QueueDestroy(Object obj, float t)
		{
			if (t > 0f) sDelayed.Add((obj, Time.time + t));
			else if (!sDestroyQueue.Contains(obj)) sDestroyQueue.Add(obj);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed) return;
			switch (obj)
			{
				case GameObject go:
					var states = Lifecycle.ActiveStates(go);
					foreach (var (g, active) in states)
						foreach (Component c in g.mComponents.ToArray())
							if (active) Lifecycle.Deactivate(c, false);
					foreach (var (g, _) in states)
					{
						foreach (Component c in g.mComponents.ToArray()) DestroyComponent(c);
						g.mDestroyed = true;
					}
					go.transform.Unlink();
					sObjects.RemoveAll(g => g.mDestroyed);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not allowed.");
					break;
				case Component c:
					if (c.mGameObject.activeInHierarchy) Lifecycle.Deactivate(c, false);
					DestroyComponent(c);
					c.mGameObject.mComponents.Remove(c);
					break;
				default:
					obj.mDestroyed = true;
					break;
			}
		}

		static void DestroyComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				if (mb.mAwoken) Lifecycle.Message(mb, "OnDestroy");
				sInvokes.RemoveAll(i => i.owner == (object)mb);
				foreach (Coroutine co in sCoroutines) if (co.owner == (object)mb) co.done = true;
			}
			c.mDestroyed = true;
		}
	}
}
