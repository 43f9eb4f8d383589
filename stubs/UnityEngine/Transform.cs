// Stand-in for Unity's Transform and RectTransform (no Unity engine here): sibling-ordered hierarchy, world values through parents (TRS).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity measures anchoredPosition from the anchors' reference point, so it equals
    /// localPosition x/y only for some anchor and pivot setups. This stub has no anchors or pivot:
    /// anchoredPosition always reads and writes localPosition x/y and keeps z.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = Vector3.zero;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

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

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.LocalToWorld().MultiplyPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.LocalToWorld().Inverse().MultiplyPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation; }
            set { m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value; }
        }

        /// <summary>World scale as the product of the scales up the chain (rotation ignored, as Unity's approximation).</summary>
        public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 InverseTransformPoint(Vector3 position) => LocalToWorld().Inverse().MultiplyPoint(position);

        /// <summary>Rotates about a world axis through a world point: both position and rotation change.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            Vector3 world = position;
            position = point + q * (world - point);
            rotation = q * rotation;
        }

        internal Affine LocalToWorld()
        {
            Affine local = Affine.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
            return m_Parent == null ? local : Affine.Multiply(m_Parent.LocalToWorld(), local);
        }

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)m_Parent) return;
            for (Transform t = p; t != null; t = t.m_Parent)
            {
                if (t == this)
                {
                    Debug.LogError("SetParent: cannot parent " + name + " under its own child");
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = m_GameObject.activeInHierarchy;
            SceneKind oldKind = m_GameObject.m_Kind;

            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Engine.RootList(oldKind).Remove(m_GameObject);
            m_Parent = p;
            SceneKind newKind = p != null ? p.m_GameObject.m_Kind : oldKind;
            if (p != null) p.m_Children.Add(this);
            else Engine.RootList(newKind).Add(m_GameObject);
            if (newKind != oldKind) Engine.ChangeKind(m_GameObject, newKind);

            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }

            bool isActive = m_GameObject.activeInHierarchy;
            if (isActive != wasActive) Engine.ActiveChanged(m_GameObject, isActive);
        }

        static float Div(float a, float b) => b == 0f ? 0f : a / b;

        public int childCount => m_Children.Count;

        public Transform GetChild(int index) => m_Children[index];

        List<GameObject> SiblingRoots() => Engine.RootList(m_GameObject.m_Kind);

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
                m_Parent.m_Children.Insert(Math.Clamp(index, 0, m_Parent.m_Children.Count), this);
            }
            else
            {
                List<GameObject> roots = SiblingRoots();
                roots.Remove(m_GameObject);
                roots.Insert(Math.Clamp(index, 0, roots.Count), m_GameObject);
            }
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>Child by name, or by a path of names joined by '/'; inactive children included.</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_Children)
                {
                    if (child.m_GameObject.m_Name == part) { next = child; break; }
                }
                if (next == null) return null;
                current = next;
            }
            return current;
        }

        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();
    }

    /// <summary>anchoredPosition mirrors localPosition x/y, so UI world positions follow it; sizeDelta is plain data.</summary>
    public sealed class RectTransform : Transform
    {
        internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

        internal RectTransform() { }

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
    }

    /// <summary>Affine 3x4 matrix (rotation/scale in m00..m22, translation in m03, m13, m23).</summary>
    internal struct Affine
    {
        public float m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23;

        public static Affine TRS(Vector3 p, Quaternion q, Vector3 s)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            float n = x * x + y * y + z * z + w * w;
            float k = n > 0f ? 2f / n : 0f;
            float xx = x * x * k, yy = y * y * k, zz = z * z * k, xy = x * y * k, xz = x * z * k, yz = y * z * k, wx = w * x * k, wy = w * y * k, wz = w * z * k;
            Affine m;
            m.m00 = (1f - (yy + zz)) * s.x; m.m01 = (xy - wz) * s.y; m.m02 = (xz + wy) * s.z; m.m03 = p.x;
            m.m10 = (xy + wz) * s.x; m.m11 = (1f - (xx + zz)) * s.y; m.m12 = (yz - wx) * s.z; m.m13 = p.y;
            m.m20 = (xz - wy) * s.x; m.m21 = (yz + wx) * s.y; m.m22 = (1f - (xx + yy)) * s.z; m.m23 = p.z;
            return m;
        }

        public static Affine Multiply(Affine a, Affine b)
        {
            Affine m;
            m.m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20;
            m.m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21;
            m.m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22;
            m.m03 = a.m00 * b.m03 + a.m01 * b.m13 + a.m02 * b.m23 + a.m03;
            m.m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20;
            m.m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21;
            m.m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22;
            m.m13 = a.m10 * b.m03 + a.m11 * b.m13 + a.m12 * b.m23 + a.m13;
            m.m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20;
            m.m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21;
            m.m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22;
            m.m23 = a.m20 * b.m03 + a.m21 * b.m13 + a.m22 * b.m23 + a.m23;
            return m;
        }

        public Vector3 MultiplyPoint(Vector3 v) => new Vector3(
            m00 * v.x + m01 * v.y + m02 * v.z + m03,
            m10 * v.x + m11 * v.y + m12 * v.z + m13,
            m20 * v.x + m21 * v.y + m22 * v.z + m23);

        /// <summary>Inverse; a singular (zero-scale) matrix inverts to zero rotation/scale.</summary>
        public Affine Inverse()
        {
            float c00 = m11 * m22 - m12 * m21, c01 = m02 * m21 - m01 * m22, c02 = m01 * m12 - m02 * m11;
            float c10 = m12 * m20 - m10 * m22, c11 = m00 * m22 - m02 * m20, c12 = m02 * m10 - m00 * m12;
            float c20 = m10 * m21 - m11 * m20, c21 = m01 * m20 - m00 * m21, c22 = m00 * m11 - m01 * m10;
            float det = m00 * c00 + m01 * c10 + m02 * c20;
            float inv = det == 0f ? 0f : 1f / det;
            Affine r;
            r.m00 = c00 * inv; r.m01 = c01 * inv; r.m02 = c02 * inv;
            r.m10 = c10 * inv; r.m11 = c11 * inv; r.m12 = c12 * inv;
            r.m20 = c20 * inv; r.m21 = c21 * inv; r.m22 = c22 * inv;
            r.m03 = -(r.m00 * m03 + r.m01 * m13 + r.m02 * m23);
            r.m13 = -(r.m10 * m03 + r.m11 * m13 + r.m12 * m23);
            r.m23 = -(r.m20 * m03 + r.m21 * m13 + r.m22 * m23);
            return r;
        }
    }
}
