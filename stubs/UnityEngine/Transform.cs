// Stand-in for UnityEngine (Unity's engine is not here): Transform with a parent/child hierarchy, local and world position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform _parent;
		Vector3 pos, scale = Vector3.one;
		Quaternion rot = Quaternion.identity;
		internal Vector3 hint;      // 最后设的本地欧拉角，读回时照原样给（同 Unity）
		internal bool hasHint;

		public Vector3 localPosition { get { return pos; } set { pos = value; } }
		public Vector3 localScale { get { return scale; } set { scale = value; } }
		public Quaternion localRotation { get { return rot; } set { rot = value; hasHint = false; } }

		public Vector3 localEulerAngles
		{
			get { return hasHint ? hint : rot.eulerAngles; }
			set { rot = Quaternion.Euler(value); hint = Mathf.Repeat360(value); hasHint = true; }
		}

		public Vector3 position
		{
			get { return _parent == null ? pos : _parent.TransformPoint(pos); }
			set { pos = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? rot : _parent.rotation * rot; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return _parent == null ? localEulerAngles : rotation.eulerAngles; }
			set { if (_parent == null) localEulerAngles = value; else rotation = Quaternion.Euler(value); }
		}

		/// <summary>
		/// Multiplies the scales axis by axis and ignores every rotation in the chain, so under a
		/// rotated, non-uniformly scaled parent the result differs from Unity's lossyScale, which
		/// is taken from the full world matrix.
		/// </summary>
		public Vector3 lossyScale { get { return _parent == null ? scale : Vector3.Scale(_parent.lossyScale, scale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 w = pos + rot * Vector3.Scale(scale, p);
			return _parent == null ? w : _parent.TransformPoint(w);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent != null) p = _parent.InverseTransformPoint(p);
			Vector3 l = Quaternion.Inverse(rot) * (p - pos);
			return new Vector3(l.x / scale.x, l.y / scale.y, l.z / scale.z);
		}

		// 角度为弧度，绕本地轴
		public void RotateAroundLocal(Vector3 axis, float angle)
		{
			localRotation = rot * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis);
		}

		public Transform parent { get { return _parent; } set { SetParent(value); } }

		public void SetParent(Transform p, bool worldPositionStays = true)
		{
			if (p == _parent) return;
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			Link(p);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				Vector3 ps = p == null ? Vector3.one : p.lossyScale;
				scale = new Vector3(ws.x / ps.x, ws.y / ps.y, ws.z / ps.z);
			}
			Host.Sync(gameObject);
		}

		internal void Link(Transform p)
		{
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		/// <summary>
		/// An out-of-range index throws the List's ArgumentOutOfRangeException here, while Unity
		/// throws its own UnityException.
		/// </summary>
		public Transform GetChild(int index) { return children[index]; }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		// "a/b/c"，含未激活的子节点；以 "/" 开头则从场景的根节点找起
		public Transform Find(string path)
		{
			string[] seg = path.Split('/');
			Transform t = this;
			for (int i = 0; i < seg.Length; i++)
			{
				if (i == 0 && seg[0].Length == 0)
				{
					string rest = string.Join("/", seg, 1, seg.Length - 1);
					foreach (GameObject g in Host.objs.ToArray())
					{
						if (g.dead || g.transform._parent != null) continue;
						Transform r = g.transform.FindIn(rest);
						if (r != null) return r;
					}
					return null;
				}
				t = t.Child(seg[i]);
				if (t == null) return null;
			}
			return t;
		}

		Transform FindIn(string path)
		{
			string[] seg = path.Split(new[] { '/' }, 2);
			return name != seg[0] ? null : seg.Length == 1 ? this : Find(seg[1]);
		}

		Transform Child(string n)
		{
			foreach (Transform c in children) if (c.name == n) return c;
			return null;
		}

		public Transform FindChild(string path) { return Find(path); }
	}
}
