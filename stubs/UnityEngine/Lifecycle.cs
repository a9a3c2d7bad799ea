// Stand-in for the engine's internals: MonoBehaviour messages by reflection, activation, placeholders, cloning.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace UnityEngine
{
	static class Lifecycle
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, int), MethodInfo> sCache = new Dictionary<(Type, string, int), MethodInfo>();

		// The most derived method of that name (argc < 0: any parameter count up to 1).
		internal static MethodInfo Find(Type type, string name, int argc)
		{
			var key = (type, name, argc);
			if (sCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && (argc < 0 ? m.GetParameters().Length <= 1 : m.GetParameters().Length == argc)) { found = m; break; }
			return sCache[key] = found;
		}

		// Calls a message if the behaviour has it; exceptions are logged and the frame goes on.
		internal static void Message(MonoBehaviour mb, string name, params object[] args)
		{
			// Only a method with exactly args.Length parameters is found. Unity also calls
			// collision and trigger messages that are declared without their parameter.
			MethodInfo m = Find(mb.GetType(), name, args.Length);
			if (m != null) Run(mb, m, args);
		}

		internal static object Run(MonoBehaviour mb, MethodInfo m, object[] args)
		{
			try
			{
				object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : args);
				if (r is IEnumerator e && m.ReturnType == typeof(IEnumerator)) mb.StartCoroutine(e);
				return r;
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (Exception ex) { Debug.LogException(ex); }
			return null;
		}

		// Invoke / SendMessage: a method with no parameter or one; missing: logged like Unity when asked to.
		internal static bool CallByName(MonoBehaviour mb, string name, object value, bool logMissing)
		{
			MethodInfo m = Find(mb.GetType(), name, value == null ? 0 : 1) ?? Find(mb.GetType(), name, -1);
			if (m == null)
			{
				if (logMissing) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
				return false;
			}
			Run(mb, m, m.GetParameters().Length == 0 ? null : new[] { value });
			return true;
		}

		internal static void Added(Component c)
		{
			if (EngineHost.sBatchDepth > 0) { EngineHost.sBatch.Add(c); return; }
			Placeholders.Fill(c);
			if (c.mGameObject.activeInHierarchy) Activate(c);
		}

		internal static void Activate(Component c)
		{
			if (!(c is MonoBehaviour mb) || mb.mDestroyed) return;
			if (!mb.mAwoken) { mb.mAwoken = true; Message(mb, "Awake"); }
			if (mb.mEnabled && mb.mGameObject.activeInHierarchy) Enable(mb);
		}

		static void Enable(MonoBehaviour mb)
		{
			Message(mb, "OnEnable");
			if (!mb.mStarted && !EngineHost.sStarts.Contains(mb)) EngineHost.sStarts.Add(mb);
		}

		internal static void Deactivate(Component c, bool stopCoroutines)
		{
			if (!(c is MonoBehaviour mb) || !mb.mAwoken) return;
			if (mb.mEnabled) Message(mb, "OnDisable");
			if (stopCoroutines) mb.StopAllCoroutines();
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb)) return;
			if (!mb.mAwoken) Activate(mb);
			else if (mb.mEnabled) Enable(mb);
			else Message(mb, "OnDisable");
		}

		internal static List<(GameObject, bool)> ActiveStates(GameObject root)
		{
			var list = new List<(GameObject, bool)>();
			void Walk(GameObject g) { list.Add((g, g.activeInHierarchy)); foreach (Transform t in g.transform.mChildren) Walk(t.gameObject); }
			Walk(root);
			return list;
		}

		internal static void ApplyActiveChange(List<(GameObject, bool)> before)
		{
			foreach (var (go, was) in before)
			{
				bool now = go.activeInHierarchy;
				if (was == now || go.mDestroyed) continue;
				foreach (Component c in go.mComponents.ToArray())
					if (now) Activate(c); else Deactivate(c, true);
			}
		}
	}

	// What scene and prefab files would have held: unassigned serialized references get objects.
	static class Placeholders
	{
		static int sDepth;

		static bool Serialized(FieldInfo f) =>
			!AssignedInCode(f) && !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsDefined(typeof(HideInInspector))
			&& (f.IsPublic || f.IsDefined(typeof(SerializeField)));

		internal static bool IsProject(Type t) => t.Assembly != typeof(Object).Assembly;

		// A field that the project's own code stores into (outside constructors) is set at run time, not in the scene:
		// it stays null, as the scene file left it (e.g. popups made on demand "when the field is null").
		static readonly Dictionary<Assembly, HashSet<FieldInfo>> sAssigned = new Dictionary<Assembly, HashSet<FieldInfo>>();
		static Dictionary<short, OpCode> sOps;

		static bool AssignedInCode(FieldInfo f)
		{
			Assembly asm = f.DeclaringType.Assembly;
			if (!sAssigned.TryGetValue(asm, out HashSet<FieldInfo> set)) sAssigned[asm] = set = ScanStores(asm);
			return set.Contains(f);
		}

		// A list or array of objects that the code only reads by index (e.g. comic pages [0]..[7]) was filled in the
		// scene: it gets that many blank entries. One the code adds to is filled at run time and stays as it is.
		static readonly Dictionary<FieldInfo, int> sIndexed = new Dictionary<FieldInfo, int>();

		// An object the code shows only when hidden (if (!mMessageObj.activeSelf) ... SetActive(true)) was hidden in the scene.
		static readonly HashSet<FieldInfo> sHidden = new HashSet<FieldInfo>();

		static HashSet<FieldInfo> ScanStores(Assembly asm)
		{
			sOps = sOps ?? typeof(OpCodes).GetFields(BindingFlags.Public | BindingFlags.Static).Select(x => (OpCode)x.GetValue(null)).ToDictionary(o => o.Value);
			var set = new HashSet<FieldInfo>();
			var added = new HashSet<FieldInfo>();
			const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			foreach (Type t in asm.GetTypes())
				foreach (MethodInfo m in t.GetMethods(all))
				{
					byte[] il = m.GetMethodBody()?.GetILAsByteArray();
					FieldInfo last = null;
					int step = 0, index = -1, n = 0, k = -1, kAt = -1, bound = 0;
					var loads = new List<(FieldInfo, int)>();
					var varIndexed = new HashSet<FieldInfo>();
					FieldInfo shown = null;
					for (int i = 0; il != null && i < il.Length;)
					{
						short v = il[i] == 0xFE ? (short)(0xFE00 | il[i + 1]) : il[i];
						if (!sOps.TryGetValue(v, out OpCode op)) break;
						i += op.Size;
						step++; n++;
						object operand = null;
						if (op.OperandType == OperandType.InlineField || op.OperandType == OperandType.InlineMethod)
							try { operand = m.Module.ResolveMember(BitConverter.ToInt32(il, i), t.IsGenericType ? t.GetGenericArguments() : null, m.IsGenericMethod ? m.GetGenericArguments() : null); }
							catch (ArgumentException) { }
						if (op.Name.StartsWith("ldc.i4")) { k = op == OpCodes.Ldc_I4_S ? il[i] : op == OpCodes.Ldc_I4 ? BitConverter.ToInt32(il, i) : op.Name.Length > 7 ? op.Name[7] - '0' : -1; kAt = n; }
						else if (kAt == n - 1 && k >= 2 && k <= 64 && op.Name.Length >= 3 && op.Name[0] is 'c' or 'b' && op.Name[1..3] is "lt" or "gt" or "ge" or "le") bound = Math.Max(bound, k);
						if (op == OpCodes.Stfld && operand is FieldInfo sf) set.Add(sf);
						if (op == OpCodes.Ldfld) shown = null;
						if (step == 1 && operand is MethodInfo { Name: "get_activeSelf" }) shown = last;
						else if (step == 2 && shown != null && (op == OpCodes.Brtrue || op == OpCodes.Brtrue_S || op == OpCodes.Ldc_I4_0)) sHidden.Add(shown);
						if (step == 1 && operand is MethodInfo { Name: "get_gameObject" }) step = 0;	// a component's object (mGrid.gameObject.activeSelf): the same
						if (op == OpCodes.Ldfld && operand is FieldInfo lf) { last = lf; step = 0; index = -1; loads.Add((lf, n)); }
						else if (last != null && step == 1 && op.Name.StartsWith("ldc.i4")) index = k;
						else if (last != null && step == 1 && (op.Name.StartsWith("ldloc") || op.Name.StartsWith("ldarg"))) index = -2;
						else if (last != null && step == 2 && index >= 0 && (op.Name.StartsWith("ldelem") || operand is MethodInfo { Name: "get_Item" }))
							sIndexed[last] = Math.Max(index + 1, sIndexed.GetValueOrDefault(last));
						else if (last != null && step == 2 && index == -2 && (op.Name.StartsWith("ldelem") || operand is MethodInfo { Name: "get_Item" }))
							varIndexed.Add(last);
						else if (operand is MethodInfo { Name: "Add" or "Insert" or "AddRange" } am && am.DeclaringType.IsGenericType && am.DeclaringType.GetGenericTypeDefinition() == typeof(List<>))
							foreach (var (lf2, at) in loads) if (n - at <= 8) added.Add(lf2);
						i += op.OperandType switch
						{
							OperandType.InlineNone => 0,
							OperandType.ShortInlineBrTarget or OperandType.ShortInlineI or OperandType.ShortInlineVar => 1,
							OperandType.InlineVar => 2,
							OperandType.InlineI8 or OperandType.InlineR => 8,
							OperandType.InlineSwitch => 4 + 4 * BitConverter.ToInt32(il, i),
							_ => 4,
						};
					}
					// Read by a variable index: the scene held as many as the method's largest small constant bound (e.g. i < 15).
					if (bound > 0) foreach (FieldInfo f in varIndexed) sIndexed[f] = Math.Max(bound, sIndexed.GetValueOrDefault(f));
				}
			foreach (FieldInfo f in added) sIndexed.Remove(f);
			return set;
		}

		internal static void Fill(Component c)
		{
			if (sDepth > 16 || c.mDestroyed) return;
			sDepth++;
			try
			{
				for (Type t = c.GetType(); t != null && IsProject(t); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (!Serialized(f)) continue;
						object cur = f.GetValue(c);
						if ((cur == null || cur is IList { Count: 0 }) && (SceneLists.TryGetValue(t.Name + "." + f.Name, out int count) || sIndexed.TryGetValue(f, out count))) { f.SetValue(c, MakeList(c.mGameObject, f, count) ?? cur); continue; }
						if (cur != null) continue;
						object v = Make(c.mGameObject, f.FieldType, f.Name, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Count(g => g.FieldType == f.FieldType && Serialized(g)) > 1);
						if (v != null) f.SetValue(c, v);
						if (sHidden.Contains(f) && (v as GameObject ?? (v is Component h && !IsProject(h.GetType()) ? h.gameObject : null)) is GameObject hidden) hidden.SetActive(false);
					}
			}
			finally { sDepth--; }
		}

		// A project class is the scene's one instance (a controller), unless the component has two fields of it (yes/no buttons): one each,
		// on the child of the field's name where the prefab has one.
		static object Make(GameObject owner, Type ft, string name, bool own)
		{
			if (ft == typeof(GameObject)) return (owner.transform.root.gameObject.mTemplate ? owner.transform.Find(name)?.gameObject : null) ?? NewChild(owner, name);
			if (typeof(Component).IsAssignableFrom(ft))
			{
				if (ft == typeof(Transform)) return NewChild(owner, name).transform;
				if (IsProject(ft) && (!own || ft.IsAbstract)) return PrefabPart(owner, ft) ?? SceneInstance(ft);
				return ft.IsAbstract ? null : (owner.transform.Find(name)?.gameObject ?? NewChild(owner, name)).GetComponent(ft);
			}
			Type el = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			if (el != null && (el == typeof(GameObject) || typeof(Component).IsAssignableFrom(el)))
				return ft.IsArray ? Array.CreateInstance(el, 0) : Activator.CreateInstance(ft);
			return null;
		}

		// Lists whose length only the scene file knew: Resources/scene-lists.txt, "<class>.<field> <count>" a line.
		static Dictionary<string, int> sSceneLists;
		static Dictionary<string, int> SceneLists => sSceneLists ??= File.Exists(Path.Combine(AppContext.BaseDirectory, "Resources", "scene-lists.txt"))
			? File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "scene-lists.txt")).Select(l => l.Split(' ')).Where(w => w.Length >= 2).ToDictionary(w => w[0], w => int.Parse(w[1]))
			: new Dictionary<string, int>();

		static IList MakeList(GameObject owner, FieldInfo f, int count)
		{
			Type ft = f.FieldType, el = ft.IsArray ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
			if (el == null || (el != typeof(GameObject) && !typeof(Component).IsAssignableFrom(el))) return null;
			IList list = ft.IsArray ? Array.CreateInstance(el, count) : (IList)Activator.CreateInstance(ft);
			for (int i = 0; i < count; i++)
			{
				GameObject go = (owner.transform.root.gameObject.mTemplate ? owner.transform.Find(f.Name + "_" + i)?.gameObject : null) ?? NewChild(owner, f.Name + "_" + i);
				object v = el == typeof(GameObject) ? go : el == typeof(Transform) ? go.transform : el.IsAbstract ? null : (object)go.AddComponent(el);
				if (ft.IsArray) list[i] = v; else list.Add(v);
			}
			return list;
		}

		static GameObject NewChild(GameObject owner, string name)
		{
			var go = new GameObject(name) { mPlaceholder = true };
			go.transform.SetParent(owner.transform, false);
			return go;
		}

		// In a prefab (a template), a project class it carries itself (Resources/<path>.prefab) is that part; an object, its child of that name.
		static Component PrefabPart(GameObject owner, Type t) => owner.transform.root.gameObject.mTemplate
			? owner.transform.root.gameObject.GetComponentsInChildren<Component>(true).FirstOrDefault(t.IsInstanceOfType) : null;

		// The scene's single instance of a project class: a live one, else one made now (none of a scene's own controller).
		internal static Component SceneInstance(Type t)
		{
			foreach (GameObject go in EngineHost.Live())
				foreach (Component c in go.mComponents)
					if (t.IsInstanceOfType(c)) return c;
			if (t.IsAbstract || EngineHost.SceneControllers.Contains(t)) return null;
			var obj = new GameObject(t.Name) { mPlaceholder = true };
			return obj.AddComponent(t);
		}

		internal static Component Grow(GameObject go, Type t)
		{
			if (!go.mPlaceholder || go.mDestroyed || t.IsAbstract || t.IsInterface || !typeof(Component).IsAssignableFrom(t)) return null;
			return go.AddComponent(t);
		}
	}

	// Object.Instantiate: copies a hierarchy, its components and their serialized fields, remapping references inside it.
	static class Cloner
	{
		internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3, Quaternion)? at)
		{
			if (original is Component oc)
			{
				GameObject g = (GameObject)Clone(oc.gameObject, parent, worldStays, at);
				return g.mComponents[oc.gameObject.mComponents.IndexOf(oc)];
			}
			if (!(original is GameObject src)) return original?.Copy();
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = Copy(src, map);
			foreach (var v in map.Values) if (v is GameObject g && g != root) g.mTemplate = false;
			root.name = src.name + "(Clone)";
			foreach (var pair in map) if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			root.transform.SetParent(parent, worldStays);
			if (at.HasValue) { root.transform.position = at.Value.Item1; root.transform.rotation = at.Value.Item2; }
			foreach (var v in map.Values.ToArray()) if (v is Component c) Placeholders.Fill(c);
			var before = Lifecycle.ActiveStates(root);
			root.mTemplate = false;
			Lifecycle.ApplyActiveChange(before);
			return root;
		}

		static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
		{
			var go = new GameObject(src.name) { mTemplate = true, mActiveSelf = src.mActiveSelf, mPlaceholder = src.mPlaceholder, tag = src.tag, layer = src.layer };
			map[src] = go;
			Transform st = src.transform, gt = go.transform;
			map[st] = gt;
			gt.localPosition = st.localPosition; gt.localRotation = st.localRotation; gt.localScale = st.localScale;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)n).mEnabled = b.mEnabled;
				go.Attach(n);
				map[c] = n;
			}
			foreach (Transform ch in st.mChildren) Copy(ch.gameObject, map).transform.SetParent(gt, false);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					bool project = Placeholders.IsProject(t);
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (project && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
					object value = f.GetValue(from);
					// A project field that holds a plain serializable class (not an engine object,
					// list or array) is not copied, so the clone keeps what its constructor made.
					// Unity copies its values.
					if (Convert(value, map, out object v) || !project && !(value is IEnumerable)) f.SetValue(to, v);
				}
		}

		static bool Convert(object value, Dictionary<Object, Object> map, out object result)
		{
			result = value;
			switch (value)
			{
				case null: case string _: return true;
				case Object o: result = map.TryGetValue(o, out Object m) ? m : o; return true;
				case Array a:
					var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					// Elements that are neither engine objects nor value types stay shared with
					// the original. Unity gives the clone its own copies.
					for (int i = 0; i < a.Length; i++) { Convert(a.GetValue(i), map, out object e); na.SetValue(e, i); }
					result = na; return true;
				case IList l when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
					var nl = (IList)Activator.CreateInstance(value.GetType());
					foreach (object x in l) { Convert(x, map, out object e); nl.Add(e); }
					result = nl; return true;
			}
			return value.GetType().IsValueType;
		}
	}
}
