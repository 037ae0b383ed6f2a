// Stand-in for UnityEngine.Transform: position, rotation and scale of an object, its parent, its children
// and their order (the scene tree).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition;
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = Vector3.one;

        internal Transform() { }

        // ---- Tree ----------------------------------------------------------------------------

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, null) || p.m_Destroyed)
                p = null;
            if (ReferenceEquals(p, m_Parent))
                return;
            for (Transform t = p; !ReferenceEquals(t, null); t = t.m_Parent)
                if (ReferenceEquals(t, this))
                {
                    Debug.LogError("Cannot set the parent of " + name + " to itself or one of its children.");
                    return;
                }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = Lifecycle.LiveActive(m_GameObject);
            Lifecycle.Reparent(this, p);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                Vector3 ps = ReferenceEquals(m_Parent, null) ? Vector3.one : m_Parent.lossyScale;
                m_LocalScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
            }
            bool nowActive = Lifecycle.LiveActive(m_GameObject);
            if (wasActive != nowActive)
            {
                if (nowActive)
                    Lifecycle.ActivateTree(m_GameObject);
                else
                    Lifecycle.DeactivateTree(m_GameObject);
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return m_Children[index];
        }

        public Transform Find(string n)
        {
            if (n == null)
                throw new ArgumentNullException(nameof(n));
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                if (part.Length == 0)
                    continue;
                Transform found = null;
                foreach (Transform child in current.m_Children)
                    if (!child.m_Destroyed && child.m_GameObject.m_Name == part)
                    {
                        found = child;
                        break;
                    }
                // A placeholder stands for a prefab or scene part that would hold the child the code names.
                if (found == null && current.m_GameObject.m_IsPlaceholder)
                    found = Placeholders.AddAskedChild(current.m_GameObject, part);
                if (found == null)
                    return null;
                current = found;
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            if (!ReferenceEquals(m_Parent, null))
            {
                List<Transform> list = m_Parent.m_Children;
                list.Remove(this);
                list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
            }
            else
                Lifecycle.SetRootSiblingIndex(m_GameObject, index);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        /// <summary>
        /// This stub enumerates a snapshot of the children taken when enumeration starts, so
        /// children added or removed during a foreach are not seen. Unity's enumerator reads
        /// childCount and GetChild live on each step.
        /// </summary>
        public IEnumerator GetEnumerator() => m_Children.ToArray().GetEnumerator();

        // ---- Space ---------------------------------------------------------------------------

        public Vector3 localPosition
        {
            get => GetLocalPosition();
            set => SetLocalPosition(value);
        }

        internal virtual Vector3 GetLocalPosition() => m_LocalPosition;

        internal virtual void SetLocalPosition(Vector3 value) => m_LocalPosition = value;

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set => m_LocalRotation = value;
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set => m_LocalScale = value;
        }

        public Vector3 position
        {
            get => ReferenceEquals(m_Parent, null) ? localPosition : m_Parent.TransformPoint(localPosition);
            set => localPosition = ReferenceEquals(m_Parent, null) ? value : m_Parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => ReferenceEquals(m_Parent, null) ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
            set => m_LocalRotation = ReferenceEquals(m_Parent, null) ? value : Quaternion.Inverse(m_Parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => m_LocalRotation = Quaternion.Euler(value);
        }

        /// <summary>
        /// This is a componentwise product of the parent chain's scales that ignores rotations.
        /// Unity derives lossyScale from the world matrix, so under a rotated child of a
        /// non-uniformly scaled parent the two results differ.
        /// </summary>
        public Vector3 lossyScale => ReferenceEquals(m_Parent, null) ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            // Unity sets forward with Quaternion.LookRotation, which keeps the object upright.
            // This stub takes the shortest rotation from Vector3.forward, so the roll around the
            // new forward axis can differ from Unity's.
            set => rotation = FromToRotation(Vector3.forward, value);
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = m_LocalRotation * Vector3.Scale(m_LocalScale, p) + localPosition;
            return ReferenceEquals(m_Parent, null) ? local : m_Parent.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = ReferenceEquals(m_Parent, null) ? p : m_Parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_LocalRotation) * (inParent - localPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        public void Rotate(Vector3 eulers) => m_LocalRotation = m_LocalRotation * Quaternion.Euler(eulers);

        static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            Vector3 a = from.normalized, b = to.normalized;
            float dot = Vector3.Dot(a, b);
            if (dot > 0.999999f)
                return Quaternion.identity;
            Vector3 axis = Vector3.Cross(a, b);
            if (axis.sqrMagnitude < 1e-12f)
            {
                axis = Vector3.Cross(Vector3.right, a);
                if (axis.sqrMagnitude < 1e-12f)
                    axis = Vector3.Cross(Vector3.up, a);
            }
            float angle = (float)(Math.Acos(Math.Max(-1f, Math.Min(1f, dot))) * 180.0 / Math.PI);
            return Quaternion.AngleAxis(angle, axis.normalized);
        }

        internal static float Div(float a, float b) => b == 0f ? 0f : a / b;

        // Transform state for the cloner.
        internal virtual void CopyFrom(Transform other)
        {
            m_LocalPosition = other.localPosition;
            m_LocalRotation = other.m_LocalRotation;
            m_LocalScale = other.m_LocalScale;
        }
    }
}
