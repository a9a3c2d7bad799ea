// Stand-in for UnityEngine.Resources and the assets it gives: TextAsset, Sprite, Material, placeholder prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] mBytes;
		public TextAsset() : this(Array.Empty<byte>()) { }
		internal TextAsset(byte[] bytes) { mBytes = bytes; }
		public string text => Encoding.UTF8.GetString(mBytes).TrimStart('\uFEFF');
		public byte[] bytes => mBytes;
		public override string ToString() => text;
	}

	public class Sprite : Object
	{
		public Rect rect { get; internal set; }
	}

	public class Material : Object
	{
		public Vector2 mainTextureOffset { get; set; }
	}

	// Reads the Resources/ folder beside the build output.
	public static class Resources
	{
		static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();
		static readonly string[] TextExt = { ".xml", ".txt", ".json", ".bytes" };
		internal static void Clear() => sCache.Clear();
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
		public static Object Load(string path) => Load(path, typeof(Object));
		public static Object Load(string path, Type systemTypeInstance)
		{
			string key = systemTypeInstance.Name + ":" + path;
			if (sCache.TryGetValue(key, out Object found) && found) return found;
			Object o = Find(path, systemTypeInstance);
			if (o != null) { o.name = Path.GetFileName(path); sCache[key] = o; }
			return o;
		}

		static Object Find(string path, Type type)
		{
			string basePath = Path.Combine(Root, path);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in TextExt)
					if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext));
			if (type.IsAssignableFrom(typeof(Sprite)) && File.Exists(basePath + ".png"))
			{
				byte[] h = new byte[24];
				using (FileStream f = File.OpenRead(basePath + ".png")) f.ReadExactly(h, 0, 24);
				int w = h[16] << 24 | h[17] << 16 | h[18] << 8 | h[19], ht = h[20] << 24 | h[21] << 16 | h[22] << 8 | h[23];
				return new Sprite { rect = new Rect(0f, 0f, w, ht) };
			}
			if (type.IsAssignableFrom(typeof(Material)) && File.Exists(basePath + ".mat")) return new Material();
			if (type.IsAssignableFrom(typeof(GameObject)))
			{
				var go = new GameObject(Path.GetFileName(path)) { mTemplate = true, mPlaceholder = true };
				// <path>.prefab names the project components the prefab carries, one a line ("class [field=value ...]"),
				// e.g. a subclass the code asks for by its base, or a value set in the inspector; an engine component by its full
				// name (UnityEngine.BoxCollider2D, with its properties: size=0.1,0.1); "tag=<tag>": the root's tag
				// "child/class": the part sits on a child of that name, hidden as the prefab left it until the code shows it.
				// "+child/class": the same, on children the prefab left shown (e.g. a list's rows). "child/": the child alone.
				// A GameObject field's value (mDestroyObj=root) is the prefab's root.
				// All parts are on before any is wired, as a prefab file loads whole.
				EngineHost.BeginBatch();
				try
				{
				if (File.Exists(basePath + ".prefab"))
					foreach (string[] w in File.ReadAllLines(basePath + ".prefab").Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
						if (w[0].StartsWith("tag=")) go.tag = w[0].Substring(4);
						else if (w[0].EndsWith('/')) Part(go, w[0]);
						else foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
							if (asm.GetType(w[0].Split('/')[^1]) is Type t)
							{
								Component c = Part(go, w[0]).AddComponent(t);
								foreach (string[] kv in w.Skip(1).Select(x => x.Split('=', 2)))
									if (t.GetField(kv[0]) is System.Reflection.FieldInfo f) f.SetValue(c, f.FieldType == typeof(GameObject) ? go : Value(kv[1], f.FieldType));
									else t.GetProperty(kv[0]).SetValue(c, Value(kv[1], t.GetProperty(kv[0]).PropertyType));
								break;
							}
				}
				finally { EngineHost.EndBatch(); }
				return go;
			}
			return null;
		}

		// An inspector value: a Vector2 as "x,y" (BoxCollider2D size=0.1,0.1), else the field's type.
		static object Value(string s, Type t)
		{
			var inv = System.Globalization.CultureInfo.InvariantCulture;
			if (t != typeof(Vector2)) return Convert.ChangeType(s, t, inv);
			string[] xy = s.Split(',');
			return new Vector2(float.Parse(xy[0], inv), float.Parse(xy[1], inv));
		}

		static GameObject Part(GameObject go, string path)
		{
			foreach (string n in path.TrimStart('+').Split('/').SkipLast(1))
			{
				Transform ch = go.transform.Find(n);
				if (ch == null) { ch = new GameObject(n) { mActiveSelf = path[0] == '+', mPlaceholder = true }.transform; ch.SetParent(go.transform, false); }
				go = ch.gameObject;
			}
			return go;
		}
	}
}
