// Stand-in of the Unity engine (UnityEngine.Transform), written from the callers in src/.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		protected internal Transform() { }

		// ---------------------------------------------------------------- hierarchy
		public Transform parent
		{
			get => m_Parent;
			// The setter is the only way to re-parent here, since SetParent is private; Unity also
			// exposes public SetParent(Transform) and SetParent(Transform, bool).
			set => SetParent(value);
		}

		// keeps the world position, rotation and scale, as Unity's parent setter does
		void SetParent(Transform p)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			for (var t = p; t != null; t = t.m_Parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Cannot parent a transform to itself or its child."); return; }
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			bool was = gameObject.activeInHierarchy;
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
			position = wp;
			rotation = wr;
			if (p == null) m_LocalScale = ws;
			else
			{
				Vector3 ps = p.lossyScale;
				m_LocalScale = new Vector3(Div(ws.x, ps.x), Div(ws.y, ps.y), Div(ws.z, ps.z));
			}
			bool now = gameObject.activeInHierarchy;
			if (was != now) EngineLoop.OnActiveChanged(gameObject, now);
		}

		// re-parents without keeping world values or sending activation messages (Instantiate's plumbing)
		internal void SetParentRaw(Transform p)
		{
			m_Parent?.m_Children.Remove(this);
			m_Parent = p;
			p?.m_Children.Add(this);
		}

		static float Div(float a, float b) => b == 0f ? 0f : a / b;

		/// <summary>
		/// root is internal in this stub, while Unity's Transform.root is public.
		/// </summary>
		internal Transform root
		{
			get { var t = this; while (t.m_Parent != null) t = t.m_Parent; return t; }
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index) => m_Children[index];

		// path of child names separated by '/'; inactive children are found too
		public Transform Find(string n)
		{
			if (n == null) return null;
			Transform t = this;
			foreach (var part in n.Split('/'))
			{
				Transform hit = null;
				foreach (var c in t.m_Children) if (c.name == part) { hit = c; break; }
				if (hit == null) return null;
				t = hit;
			}
			return t;
		}

		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
		}

		// ---------------------------------------------------------------- local values
		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = Normalize(value); }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }
		public Vector3 localEulerAngles { get => m_LocalRotation.eulerAngles; set => m_LocalRotation = Quaternion.Euler(value); }

		static Quaternion Normalize(Quaternion q)
		{
			float n = (float)System.Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n > 1e-12f ? new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n) : Quaternion.identity;
		}

		// ---------------------------------------------------------------- world values
		internal Matrix4x4 localToWorldMatrix
		{
			// This matrix is internal in this stub, while Unity's Transform.localToWorldMatrix is
			// public.
			get
			{
				var m = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? m : m_Parent.localToWorldMatrix * m;
			}
		}

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.localToWorldMatrix.MultiplyPoint3x4(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 up => rotation * Vector3.up;

		public void SetPositionAndRotation(Vector3 p, Quaternion r) { position = p; rotation = r; }

		public Vector3 InverseTransformPoint(Vector3 p) => localToWorldMatrix.inverse.MultiplyPoint3x4(p);

		// ---------------------------------------------------------------- movement
		public void LookAt(Transform target) => LookAt(target.position);

		// forward at the point, up as close to world up as it goes
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 0f) rotation = Quaternion.LookRotation(d, Vector3.up);
		}

		// in local space, Euler order as Quaternion.Euler
		public void Rotate(float x, float y, float z) => localRotation = m_LocalRotation * Quaternion.Euler(x, y, z);
	}
}
