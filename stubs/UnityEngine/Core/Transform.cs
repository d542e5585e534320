// Stand-in for the Unity engine: UnityEngine.Transform (translation, rotation and per-axis scale down the parent chain).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps local position, rotation and per-axis scale, and derives world values by walking the
    /// parent chain on every read. SetParent moves the object into the parent's scene, then
    /// recomputes its active state.
    /// </summary>
    public class Transform : Component
    {
        [NonSerialized] private Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        [SerializeField] private Vector3 m_LocalPosition;
        [SerializeField] private Quaternion m_LocalRotation = Quaternion.identity;
        [SerializeField] private Vector3 m_LocalScale = Vector3.one;

        protected Transform()
        {
        }

        public Vector3 localPosition
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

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
            get => parentTransform is null ? m_LocalPosition : parentTransform.TransformPoint(m_LocalPosition);
            set => m_LocalPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform is null ? m_LocalRotation : parentTransform.rotation * m_LocalRotation;
            set => m_LocalRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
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
        /// Multiplies scales axis by axis and ignores rotation, so under a rotated, non-uniformly
        /// scaled parent this can differ from Unity's lossyScale.
        /// </summary>
        public Vector3 lossyScale => parentTransform is null ? m_LocalScale : Scale(parentTransform.lossyScale, m_LocalScale);

        public Transform parent => parentTransform;

        public int childCount => children.Count;

        public Vector3 TransformPoint(Vector3 position)
        {
            Vector3 p = m_LocalRotation * Scale(m_LocalScale, position) + m_LocalPosition;
            return parentTransform is null ? p : parentTransform.TransformPoint(p);
        }

        /// <summary>As in Unity, a zero scale axis maps to 0.</summary>
        public Vector3 InverseTransformPoint(Vector3 position)
        {
            Vector3 p = parentTransform is null ? position : parentTransform.InverseTransformPoint(position);
            return Scale(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), Inverse(m_LocalScale));
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Joins the parent's scene; may change activeInHierarchy, with the messages that brings.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (ReferenceEquals(p, parentTransform))
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            if (p is not null)
            {
                p.children.Add(this);
                gameObject.SetScene(p.gameObject.sceneHandle, p.gameObject.asset);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                m_LocalScale = p is null ? worldScale : Scale(worldScale, Inverse(p.lossyScale));
            }
            gameObject.ActiveChanged(wasActive);
        }

        /// <summary>
        /// A root always reports 0 and ignores sibling moves here, whereas Unity orders root
        /// objects within their scene.
        /// </summary>
        public int GetSiblingIndex() => parentTransform is null ? 0 : parentTransform.children.IndexOf(this);

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        private void SetSiblingIndex(int index)
        {
            if (parentTransform is not null)
            {
                parentTransform.children.Remove(this);
                parentTransform.children.Insert(Math.Min(index, parentTransform.children.Count), this);
            }
        }

        /// <summary>Hands place, parent and children over to the transform that replaces this one.</summary>
        internal void MoveTo(Transform t)
        {
            t.m_LocalPosition = m_LocalPosition;
            t.m_LocalRotation = m_LocalRotation;
            t.m_LocalScale = m_LocalScale;
            t.parentTransform = parentTransform;
            if (parentTransform is not null)
            {
                parentTransform.children[GetSiblingIndex()] = t;
            }
            foreach (Transform child in children)
            {
                child.parentTransform = t;
            }
            t.children.AddRange(children);
            destroyed = true;
        }

        /// <summary>Attaches a freshly cloned child without moving it or sending messages.</summary>
        internal void Attach(Transform child)
        {
            child.parentTransform = this;
            children.Add(child);
        }

        private static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        private static Vector3 Inverse(Vector3 s) => new Vector3(Inverse(s.x), Inverse(s.y), Inverse(s.z));

        private static float Inverse(float f) => Math.Abs(f) < 1e-12f ? 0f : 1f / f;
    }
}
