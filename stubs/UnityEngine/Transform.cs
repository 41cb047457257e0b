// Stand-in for the engine (UnityEngine): Transform and RectTransform, the object hierarchy with local
// and world placement, for running the game's scripts outside the engine.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Position, rotation and scale of a GameObject, and its place in the hierarchy.</summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        private Vector3 m_localPosition = Vector3.zero;
        private Quaternion m_localRotation = Quaternion.identity;
        private Vector3 m_localScale = Vector3.one;

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_localRotation;
            set => m_localRotation = value;
        }

        public Vector3 localScale
        {
            get => m_localScale;
            set => m_localScale = value;
        }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.TransformPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        /// <summary>The world scale, taken axis by axis (exact without skew).</summary>
        internal Vector3 lossyScale => m_parent == null ? m_localScale : Vector3.Scale(m_parent.lossyScale, m_localScale);

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => m_localRotation.eulerAngles;
            set => m_localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 local = Matrix4x4.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.localToWorldMatrix * local;
            }
        }

        /// <summary>The parent; setting it keeps the world placement.</summary>
        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public int childCount => m_children.Count;

        public Transform GetChild(int index) => m_children[index];

        /// <summary>Moves this transform under a new parent (null: to the scene root).</summary>
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == m_parent)
            {
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            m_parent?.m_children.Remove(this);
            m_parent = newParent;
            newParent?.m_children.Add(this);
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                m_localScale = new Vector3(Div(worldScale.x, parentScale.x), Div(worldScale.y, parentScale.y), Div(worldScale.z, parentScale.z));
            }
            gameObject.OnParentChanged();
        }

        private static float Div(float a, float b) => b == 0 ? 0 : a / b;

        /// <summary>Finds a child by name, or by a path of names such as "a/b".</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform child in current.m_children)
                {
                    if (child.gameObject.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        /// <summary>A point from local space to world space.</summary>
        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = m_localPosition + m_localRotation * Vector3.Scale(m_localScale, p);
            return m_parent == null ? inParent : m_parent.TransformPoint(inParent);
        }

        /// <summary>A point from world space to local space.</summary>
        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = m_parent == null ? p : m_parent.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(m_localRotation) * (inParent - m_localPosition);
            return new Vector3(Div(v.x, m_localScale.x), Div(v.y, m_localScale.y), Div(v.z, m_localScale.z));
        }

        /// <summary>A direction from local space to world space (rotation only).</summary>
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        /// <summary>Rotates by Euler angles (degrees) about this transform's own axes.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            m_localRotation = m_localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        }

        /// <summary>Enumerates the direct children (a copy, so the loop may change the hierarchy).</summary>
        public IEnumerator GetEnumerator() => new List<Transform>(m_children).GetEnumerator();
    }

    /// <summary>A rectangle by position and size.</summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        internal Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 size => new Vector2(width, height);
    }

    /// <summary>The transform of a UI element: a size about its centre (pivot at the centre).</summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta = new Vector2(100, 100);

        /// <summary>The local rectangle, centred on the pivot.</summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        /// <summary>Fills the four world corners: bottom left, top left, top right, bottom right.</summary>
        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            Rect r = rect;
            fourCornersArray[0] = TransformPoint(new Vector3(r.x, r.y, 0));
            fourCornersArray[1] = TransformPoint(new Vector3(r.x, r.y + r.height, 0));
            fourCornersArray[2] = TransformPoint(new Vector3(r.x + r.width, r.y + r.height, 0));
            fourCornersArray[3] = TransformPoint(new Vector3(r.x + r.width, r.y, 0));
        }
    }
}
