// Stand-in for UnityEngine's 2D colliders, triggers and raycasts: boxes and circles from transform position and size.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public abstract class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		internal Vector2 Center { get { Vector3 p = transform.position, s = transform.lossyScale; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); } }
		internal abstract Vector2 Half { get; }
		internal virtual float Radius => -1f;
		internal bool Live => !mDestroyed && enabled && gameObject.activeInHierarchy;
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1f, 1f);
		internal override Vector2 Half { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f); } }
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius { get; set; } = 0.5f;
		internal override float Radius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
		internal override Vector2 Half => new Vector2(Radius, Radius);
	}

	public class BoxCollider : Component
	{
		public bool enabled { get; set; } = true;
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
	}

	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
		public Vector2 point { get; internal set; }
		public float distance { get; internal set; }
		public Transform transform => collider?.transform;
		public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
	}

	public static class Physics2D
	{
		static readonly HashSet<(Collider2D, Collider2D)> sTouching = new HashSet<(Collider2D, Collider2D)>();
		internal static void Clear() => sTouching.Clear();

		static IEnumerable<Collider2D> Colliders() =>
			EngineHost.Live().Where(g => g.activeInHierarchy).SelectMany(g => g.mComponents.OfType<Collider2D>()).Where(c => c.Live).ToList();

		static bool Overlap(Collider2D a, Collider2D b)
		{
			Vector2 ca = a.Center, cb = b.Center;
			if (a.Radius >= 0f && b.Radius >= 0f) { float dx = ca.x - cb.x, dy = ca.y - cb.y, r = a.Radius + b.Radius; return dx * dx + dy * dy <= r * r; }
			if (a.Radius >= 0f) return Overlap(b, a);
			Vector2 h = a.Half;
			if (b.Radius >= 0f)
			{
				float px = Math.Clamp(cb.x, ca.x - h.x, ca.x + h.x) - cb.x, py = Math.Clamp(cb.y, ca.y - h.y, ca.y + h.y) - cb.y;
				return px * px + py * py <= b.Radius * b.Radius;
			}
			Vector2 hb = b.Half;
			return Math.Abs(ca.x - cb.x) <= h.x + hb.x && Math.Abs(ca.y - cb.y) <= h.y + hb.y;
		}

		static void Send(Collider2D to, string message, Collider2D other)
		{
			foreach (MonoBehaviour mb in to.gameObject.mComponents.OfType<MonoBehaviour>().ToArray())
				if (!mb.mDestroyed && mb.mAwoken) Lifecycle.Message(mb, message, other);
		}

		// Each frame: pairs that begin to overlap get OnTriggerEnter2D, pairs that stay OnTriggerStay2D, pairs that part OnTriggerExit2D.
		internal static void Triggers()
		{
			var all = Colliders().ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
					if (all[i].gameObject != all[j].gameObject && Overlap(all[i], all[j])) now.Add((all[i], all[j]));
			foreach (var (a, b) in now)
			{
				string m = sTouching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
				if (a.Live && b.Live) { Send(a, m, b); Send(b, m, a); }
			}
			foreach (var (a, b) in sTouching.Where(p => !now.Contains(p)).ToList())
				if (a.Live && b.Live) { Send(a, "OnTriggerExit2D", b); Send(b, "OnTriggerExit2D", a); }
			sTouching.Clear();
			sTouching.UnionWith(now);
		}

		/// <summary>
		/// The default mask of -1 includes every layer, unlike Unity, whose default leaves out the
		/// Ignore Raycast layer.
		/// </summary>
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1) =>
			RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();

		// A ray with no length in the plane (a camera ray) hits the colliders containing its origin.
		public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = -1)
		{
			var hits = new List<RaycastHit2D>();
			float len = (float)Math.Sqrt(direction.x * direction.x + direction.y * direction.y);
			foreach (Collider2D c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				float t = len == 0f ? (Contains(c, origin) ? 0f : -1f) : Enter(c, origin, direction.x / len, direction.y / len);
				if (t >= 0f && t <= distance)
					hits.Add(new RaycastHit2D { collider = c, distance = t, point = new Vector2(origin.x + (len == 0f ? 0f : direction.x / len * t), origin.y + (len == 0f ? 0f : direction.y / len * t)) });
			}
			return hits.OrderBy(h => h.distance).ToArray();
		}

		static bool Contains(Collider2D c, Vector2 p)
		{
			Vector2 ctr = c.Center, h = c.Half;
			if (c.Radius >= 0f) { float dx = p.x - ctr.x, dy = p.y - ctr.y; return dx * dx + dy * dy <= c.Radius * c.Radius; }
			return Math.Abs(p.x - ctr.x) <= h.x && Math.Abs(p.y - ctr.y) <= h.y;
		}

		// Distance along a unit ray to the collider's bounds (-1: missed). Circles are tested by their bounding box.
		static float Enter(Collider2D c, Vector2 o, float dx, float dy)
		{
			if (Contains(c, o)) return 0f;
			Vector2 ctr = c.Center, h = c.Half;
			float tmin = 0f, tmax = float.PositiveInfinity;
			float[] os = { o.x, o.y }, ds = { dx, dy }, lo = { ctr.x - h.x, ctr.y - h.y }, hi = { ctr.x + h.x, ctr.y + h.y };
			for (int i = 0; i < 2; i++)
			{
				if (ds[i] == 0f) { if (os[i] < lo[i] || os[i] > hi[i]) return -1f; continue; }
				float t1 = (lo[i] - os[i]) / ds[i], t2 = (hi[i] - os[i]) / ds[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			return tmin <= tmax ? tmin : -1f;
		}
	}
}
