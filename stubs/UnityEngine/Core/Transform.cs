// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform, Space): the object hierarchy and its local/world placement.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		/// <summary>
		/// Unity also has Space.World; with only Self here, Rotate always takes its local branch.
		/// </summary>
		Self
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;

		internal Transform()
		{
		}

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		internal Transform Root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
					t = t.m_Parent;
				return t;
			}
		}

		public void SetParent(Transform p)
		{
			SetParent(p, true);
		}

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent))
				return;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (m_Parent != null)
				m_Parent.m_Children.Remove(this);
			m_Parent = p;
			if (p != null)
				p.m_Children.Add(this);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = p != null ? p.lossyScale : Vector3.one;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			World.OnParentChanged(m_GameObject);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = value; }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		public Vector3 localEulerAngles
		{
			get { return m_LocalRotation.eulerAngles; }
			set { m_LocalRotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
			set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		// Scale product along the chain (rotation skew ignored).
		public Vector3 lossyScale
		{
			get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
		}

		internal Vector3 TransformPoint(Vector3 p)
		{
			Vector3 pos;
			Quaternion rot;
			Vector3 scale;
			GetWorld(out pos, out rot, out scale);
			return pos + rot * Vector3.Scale(scale, p);
		}

		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 pos;
			Quaternion rot;
			Vector3 scale;
			GetWorld(out pos, out rot, out scale);
			Vector3 v = Quaternion.Inverse(rot) * (p - pos);
			return new Vector3(Div(v.x, scale.x), Div(v.y, scale.y), Div(v.z, scale.z));
		}

		void GetWorld(out Vector3 pos, out Quaternion rot, out Vector3 scale)
		{
			if (m_Parent == null)
			{
				pos = m_LocalPosition;
				rot = m_LocalRotation;
				scale = m_LocalScale;
				return;
			}
			m_Parent.GetWorld(out pos, out rot, out scale);
			pos = pos + rot * Vector3.Scale(scale, m_LocalPosition);
			rot = rot * m_LocalRotation;
			scale = Vector3.Scale(scale, m_LocalScale);
		}

		public void Rotate(Vector3 axis, float angle, Space relativeTo = Space.Self)
		{
			if (relativeTo == Space.Self)
				m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis);
			else
				rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}

		public int childCount { get { return m_Children.Count; } }

		public Transform GetChild(int index)
		{
			return m_Children[index];
		}

		// Rule 2: each missing part of the path is created as an empty child.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t.m_Children)
				{
					if (child.m_GameObject.name == part)
					{
						next = child;
						break;
					}
				}
				if (next == null)
				{
					// Unity's Find returns null for a missing child; here the created child takes
					// its template state from the object it is added under.
					GameObject go = new GameObject(part, t.m_GameObject.m_Template);
					go.m_Transform.SetParent(t, false);
					next = go.m_Transform;
				}
				t = next;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent == null)
				return;
			List<Transform> list = m_Parent.m_Children;
			list.Remove(this);
			if (index < 0)
				index = 0;
			if (index > list.Count)
				index = list.Count;
			list.Insert(index, this);
		}

		public void SetAsLastSibling()
		{
			SetSiblingIndex(int.MaxValue);
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}
	}

	public sealed class RectTransform : Transform
	{
		public enum Axis
		{
			Horizontal,
			Vertical
		}

		internal Vector2 m_SizeDelta;
		internal Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		internal Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

		internal RectTransform()
		{
		}

		// The local x, y (anchors and pivot are not laid out).
		public Vector2 anchoredPosition
		{
			get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y); }
			set { m_LocalPosition = new Vector3(value.x, value.y, m_LocalPosition.z); }
		}

		public Vector2 sizeDelta
		{
			get { return m_SizeDelta; }
			set { m_SizeDelta = value; }
		}

		public Vector2 anchorMin
		{
			get { return m_AnchorMin; }
			set { m_AnchorMin = value; }
		}

		public Vector2 anchorMax
		{
			get { return m_AnchorMax; }
			set { m_AnchorMax = value; }
		}

		public Vector2 pivot
		{
			get { return m_Pivot; }
			set { m_Pivot = value; }
		}

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			// This writes sizeDelta directly and ignores the anchors and the parent size, which
			// matches Unity only when anchorMin and anchorMax coincide on that axis.
			if (axis == Axis.Horizontal)
				m_SizeDelta.x = size;
			else
				m_SizeDelta.y = size;
		}
	}
}
