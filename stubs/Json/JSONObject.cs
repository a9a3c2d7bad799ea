// Stands in for the Valvivel.JSON.JSONObject library (a JSON tree of keys and list) that src/ parses server replies and
// saves with; the parsing is System.Text.Json's (JsonDocument).
using System.Collections.Generic;
using System.Text;
using System.Text.Json;

namespace Valvivel.JSON
{
	public class JSONObject
	{
		public List<string> keys = new List<string>();
		public List<JSONObject> list = new List<JSONObject>();
		string mStr;
		JsonValueKind mKind;

		public JSONObject() { mKind = JsonValueKind.Object; }

		// Text that is not JSON gives a null node, as the callers' try/catch and null checks expect.
		public JSONObject(string str, int maxDepth = -2, bool storeExcessLevels = false, bool strict = false)
		{
			try
			{
				using (var doc = JsonDocument.Parse(str ?? ""))
					Fill(doc.RootElement);
			}
			catch (JsonException) { mKind = JsonValueKind.Null; }
		}

		public JSONObject(Dictionary<string, string> dic) : this()
		{
			foreach (var kv in dic)
				AddField(kv.Key, new JSONObject(JsonValueKind.String, kv.Value));
		}

		JSONObject(JsonValueKind kind, string value) { mKind = kind; mStr = value; }
		JSONObject(JsonElement e) { Fill(e); }

		void Fill(JsonElement e)
		{
			mKind = e.ValueKind;
			if (mKind == JsonValueKind.Object)
				foreach (var p in e.EnumerateObject()) AddField(p.Name, new JSONObject(p.Value));
			else if (mKind == JsonValueKind.Array)
				foreach (var i in e.EnumerateArray()) list.Add(new JSONObject(i));
			else
				mStr = mKind == JsonValueKind.String ? e.GetString() : e.GetRawText();
		}

		public int Count { get { return list.Count; } }

		public void AddField(string name, JSONObject obj)
		{
			mKind = JsonValueKind.Object;
			keys.Add(name);
			list.Add(obj);
		}

		public JSONObject GetField(string name)
		{
			int i = keys.IndexOf(name);
			return i < 0 ? null : list[i];
		}

		// An object's fields as strings (a nested object or list as its JSON text); null for anything else.
		public Dictionary<string, string> ToDictionary()
		{
			if (mKind != JsonValueKind.Object) return null;
			var d = new Dictionary<string, string>();
			for (int i = 0; i < keys.Count; i++)
			{
				JSONObject v = list[i];
				d[keys[i]] = v.mKind == JsonValueKind.Object || v.mKind == JsonValueKind.Array ? v.ToString() : v.mStr ?? "";
			}
			return d;
		}

		public override string ToString()
		{
			var sb = new StringBuilder();
			Print(sb);
			return sb.ToString();
		}

		void Print(StringBuilder sb)
		{
			switch (mKind)
			{
				case JsonValueKind.Object:
					sb.Append('{');
					for (int i = 0; i < keys.Count; i++)
					{
						if (i > 0) sb.Append(',');
						Quote(sb, keys[i]);
						sb.Append(':');
						list[i].Print(sb);
					}
					sb.Append('}');
					break;
				case JsonValueKind.Array:
					sb.Append('[');
					for (int i = 0; i < list.Count; i++)
					{
						if (i > 0) sb.Append(',');
						list[i].Print(sb);
					}
					sb.Append(']');
					break;
				case JsonValueKind.String: Quote(sb, mStr); break;
				case JsonValueKind.Null: case JsonValueKind.Undefined: sb.Append("null"); break;
				default: sb.Append(mStr); break;
			}
		}

		// Quotes a string, writing '"', '\\', control and non-ASCII characters as \uXXXX escapes.
		static void Quote(StringBuilder sb, string s)
		{
			sb.Append('"');
			foreach (char c in s ?? "")
			{
				if (c < 0x20 || c > 0x7E || c == '"' || c == '\\') sb.Append("\\u").Append(((int)c).ToString("x4"));
				else sb.Append(c);
			}
			sb.Append('"');
		}
	}
}
