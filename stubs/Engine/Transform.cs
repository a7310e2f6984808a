// Stand-in for Unity's Transform and RectTransform: the hierarchy, local and world position,
// rotation and scale, Find by path (inactive children included), sibling order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Only Self is defined here, while Unity's Space also has World, so Rotate always turns about
	/// the local axes.
	/// </summary>
	public enum Space { Self }

	public class Transform : Component, IEnumerable
	{
		internal Transform parentT;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return parentT; } set { SetParent(value, true); } }
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int i) { return children[i]; }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
			bool before = gameObject.activeInHierarchy;
			if (parentT != null) parentT.children.Remove(this);
			parentT = p;
			if (p != null) p.children.Add(this);
			if (worldPositionStays) { position = pos; rotation = rot; if (p != null) localScale = Div(scale, p.lossyScale); }
			if (before != gameObject.activeInHierarchy) Engine.ActivationChanged(gameObject, !before);
		}
		static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0); }

		public Vector3 position
		{
			get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
			set { localPosition = parentT == null ? value : parentT.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Matrix4x4 localToWorldMatrix { get { return Matrix4x4.TRS(position, rotation, lossyScale); } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return parentT == null ? local : parentT.TransformPoint(local);
		}
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			if (parentT != null) p = parentT.InverseTransformPoint(p);
			return Div(Quaternion.Inverse(localRotation) * (p - localPosition), localScale);
		}

		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(Vector3 euler, Space space)
		{
			if (space == Space.Self) localRotation = localRotation * Quaternion.Euler(euler);
			else rotation = Quaternion.Euler(euler) * rotation;
		}
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		public Transform Find(string path)
		{
			Transform cur = this;
			foreach (string part in path.Split('/'))
			{
				cur = cur.children.FirstOrDefault(c => c.name == part);
				if (cur == null) return null;
			}
			return cur;
		}
		public Transform FindChild(string path) { return Find(path); }

		// AddComponent<RectTransform>() replaces the plain Transform, as in Unity.
		internal Transform ReplaceWith(Transform n)
		{
			n.Attach(gameObject);
			n.localPosition = localPosition; n.localRotation = localRotation; n.localScale = localScale;
			n.parentT = parentT; n.children = children;
			if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = n;
			foreach (Transform c in children) c.parentT = n;
			GameObject go = gameObject;
			go.components[go.components.IndexOf(this)] = n;
			go.transform = n;
			destroyed = true;
			return n;
		}
	}

	public class RectTransform : Transform
	{
		public enum Edge { Left, Right, Bottom }
		public enum Axis { Horizontal, Vertical }

		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
		public Vector2 anchoredPosition
		{
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// The size is sizeDelta alone, because this stub has no anchors; in Unity, rect equals
		/// sizeDelta only when both anchors sit at one point, and otherwise the parent's size is
		/// added.
		/// </summary>
		public Rect rect { get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); } }

		public void SetSizeWithCurrentAnchors(Axis axis, float size)
		{
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}
		// Places the rect at an inset from one edge of its parent with the given size.
		public void SetInsetAndSizeFromParentEdge(Edge edge, float inset, float size)
		{
			// Unity also moves the anchors to the chosen edge; this stub has no anchors, so it
			// measures the offset from the parent's centre, and a parent that is not a
			// RectTransform counts as size zero.
			RectTransform p = parent as RectTransform;
			Vector2 ps = p != null ? p.sizeDelta : Vector2.zero;
			bool h = edge == Edge.Left || edge == Edge.Right;
			SetSizeWithCurrentAnchors(h ? Axis.Horizontal : Axis.Vertical, size);
			float from = edge == Edge.Left || edge == Edge.Bottom ? -0.5f : 0.5f;
			float sign = from < 0 ? 1 : -1;
			float piv = h ? pivot.x : pivot.y;
			float offset = from * (h ? ps.x : ps.y) + sign * (inset + (sign > 0 ? piv : 1 - piv) * size);
			anchoredPosition = h ? new Vector2(offset, anchoredPosition.y) : new Vector2(anchoredPosition.x, offset);
		}
	}
}
