// Stand-in for UnityEngine.Transform: the hierarchy and local/world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> mChildren = new List<Transform>();
		Transform mParent;
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Q.Identity;
		public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

		public Transform parent { get => mParent; set => SetParent(value, true); }
		public Transform root => mParent == null ? this : mParent.root;
		public int childCount => mChildren.Count;
		/// <summary>
		/// An index out of range throws ArgumentOutOfRangeException from the list, unlike Unity,
		/// which throws a UnityException.
		/// </summary>
		public Transform GetChild(int index) => mChildren[index];
		public IEnumerator GetEnumerator() => mChildren.ToArray().GetEnumerator();

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, mParent)) return;
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			var before = Lifecycle.ActiveStates(gameObject);
			mParent?.mChildren.Remove(this);
			mParent = p;
			p?.mChildren.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p == null ? new Vector3(1f, 1f, 1f) : p.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			Lifecycle.ApplyActiveChange(before);
		}
		internal void Unlink() { mParent?.mChildren.Remove(this); mParent = null; }

		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.mChildren) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		internal bool PathEndsWith(string path)
		{
			string[] parts = path.Trim('/').Split('/');
			Transform t = this;
			for (int i = parts.Length - 1; i >= 0; i--, t = t.mParent)
				if (t == null || t.name != parts[i]) return false;
			return !path.StartsWith("/") || t == null;
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;
		Vector3 Local(Vector3 v) => Add(localPosition, Q.Rotate(localRotation, Mul(localScale, v)));
		Vector3 InvLocal(Vector3 w)
		{
			Vector3 u = Q.Rotate(Q.Inverse(localRotation), Sub(w, localPosition));
			return new Vector3(Div(u.x, localScale.x), Div(u.y, localScale.y), Div(u.z, localScale.z));
		}
		static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		static Vector3 Sub(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

		public Vector3 TransformPoint(Vector3 v) => mParent == null ? Local(v) : mParent.TransformPoint(Local(v));
		public Vector3 InverseTransformPoint(Vector3 w) => InvLocal(mParent == null ? w : mParent.InverseTransformPoint(w));

		public Vector3 position
		{
			get => mParent == null ? localPosition : mParent.TransformPoint(localPosition);
			set => localPosition = mParent == null ? value : mParent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => mParent == null ? localRotation : Q.Mul(mParent.rotation, localRotation);
			set => localRotation = mParent == null ? value : Q.Mul(Q.Inverse(mParent.rotation), value);
		}
		public Vector3 lossyScale => mParent == null ? localScale : Mul(mParent.lossyScale, localScale);
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
	}

	// Quaternion arithmetic the hierarchy needs, on the public x, y, z, w fields.
	static class Q
	{
		public static Quaternion Identity => new Quaternion(0f, 0f, 0f, 1f);
		public static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		public static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n == 0f ? Identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		public static Vector3 Rotate(Quaternion q, Vector3 v)
		{
			if (q.x == 0f && q.y == 0f && q.z == 0f) return v;
			Quaternion r = Mul(Mul(q, new Quaternion(v.x, v.y, v.z, 0f)), Inverse(q));
			return new Vector3(r.x, r.y, r.z);
		}
	}
}
