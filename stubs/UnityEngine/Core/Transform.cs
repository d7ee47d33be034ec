// Engine stand-in: UnityEngine.Transform and RectTransform: parent and children, Find by path, sibling
// order, and local and world position, rotation and scale through the parent chain. A RectTransform's
// rect and anchored position follow its anchors and pivot in the parent's rect, as the engine's. Plainer
// than the engine: it keeps its local position when the parent's rect changes later (the engine keeps its
// anchored position).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World = 0, Self = 1 }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentInternal;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 m_LocalPosition = Vector3.zero;
        [SerializeField] internal Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] internal Vector3 m_LocalScale = Vector3.one;

        protected Transform() { }

        public Vector3 localPosition { get { return m_LocalPosition; } set { m_LocalPosition = value; } }
        public Vector3 localScale { get { return m_LocalScale; } set { m_LocalScale = value; } }
        public Vector3 localEulerAngles { get { return m_LocalRotation.eulerAngles; } set { m_LocalRotation = Quaternion.Euler(value); } }

        public Vector3 lossyScale
        {
            get
            {
                Vector3 s = m_LocalScale;
                return parentInternal == null ? s : Vector3.Scale(parentInternal.lossyScale, s);
            }
        }

        public Quaternion rotation
        {
            get { return parentInternal == null ? m_LocalRotation : parentInternal.rotation * m_LocalRotation; }
            set { m_LocalRotation = parentInternal == null ? value : Quaternion.Inverse(parentInternal.rotation) * value; }
        }

        public Vector3 position
        {
            get { return parentInternal == null ? m_LocalPosition : parentInternal.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = parentInternal == null ? value : parentInternal.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
        public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale;
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }

        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_LocalRotation = m_LocalRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(Vector3 axis, float angle) { m_LocalRotation = m_LocalRotation * Quaternion.AngleAxis(angle, axis); }

        public Transform parent { get { return parentInternal; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentInternal != null) t = t.parentInternal; return t; } }
        public int childCount { get { return children.Count; } }
        /// <summary>Under a blank prefab, children up to the index asked for appear blank.</summary>
        public Transform GetChild(int index)
        {
            while (go.blank && index >= children.Count && index >= 0) World.CreateBlankChild(this, "Child" + children.Count);
            return children[index];
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays) { World.SetParent(this, p, worldPositionStays); }

        public void SetSiblingIndex(int index)
        {
            if (parentInternal == null) return;
            List<Transform> list = parentInternal.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        /// <summary>Finds a child by name or by path ("a/b"), inactive ones too. Under a blank prefab a
        /// missing child is a blank child of that name.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                Transform next = null;
                foreach (Transform c in t.children)
                    if (c.go.name == part && c.IsAlive) { next = c; break; }
                if (next == null)
                {
                    if (!t.go.blank) return null;
                    next = World.CreateBlankChild(t, part).transform;
                }
                t = next;
            }
            return t;
        }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100, 100);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);

        private RectTransform() { }

        public Vector2 sizeDelta { get { return m_SizeDelta; } set { m_SizeDelta = value; } }
        public Vector2 pivot { get { return m_Pivot; } set { m_Pivot = value; } }

        // The parent's rect, in which the anchors sit (under no RectTransform: a point at the parent's origin).
        private Rect parentRect { get { RectTransform p = parentInternal as RectTransform; return p == null ? Rect.zero : p.rect; } }

        // The anchored position is the pivot's place from the anchor reference point: the anchors' place in
        // the parent's rect, taken between the two anchors by the pivot (as the engine defines it).
        private Vector2 anchorReference
        {
            get { Rect r = parentRect; return r.position + Vector2.Scale(m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot), r.size); }
        }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(m_LocalPosition.x, m_LocalPosition.y) - anchorReference; }
            set { Vector2 p = value + anchorReference; m_LocalPosition = new Vector3(p.x, p.y, m_LocalPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { Vector2 p = anchoredPosition; return new Vector3(p.x, p.y, m_LocalPosition.z); }
            set { anchoredPosition = value; m_LocalPosition.z = value.z; }
        }

        public Vector2 offsetMin
        {
            get { return anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMin;
                m_SizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
            }
        }

        public Vector2 offsetMax
        {
            get { return anchoredPosition + Vector2.Scale(m_SizeDelta, Vector2.one - m_Pivot); }
            set
            {
                Vector2 offset = value - offsetMax;
                m_SizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, m_Pivot);
            }
        }

        /// <summary>The rect about the pivot: the size delta plus the part of the parent's rect between the anchors.</summary>
        public Rect rect
        {
            get
            {
                Vector2 size = m_SizeDelta + Vector2.Scale(m_AnchorMax - m_AnchorMin, parentRect.size);
                return new Rect(-m_Pivot.x * size.x, -m_Pivot.y * size.y, size.x, size.y);
            }
        }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = new Vector3(r.xMax, r.yMin, 0);
        }
    }
}
