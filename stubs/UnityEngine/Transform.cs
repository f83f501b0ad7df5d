// Plain stand-in of the Unity engine for running the game headless: Transform hierarchy with real position/rotation/scale math, and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parent_ == null ? localPosition : parent_.TransformPoint(localPosition); }
            set { localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        /// <summary>The scales of this and its parents multiplied per axis (rotations ignored, as Unity approximates).</summary>
        public Vector3 lossyScale
        {
            get { return parent_ == null ? localScale : Vector3.Scale(parent_.lossyScale, localScale); }
        }

        /// <summary>Setting it keeps the world position, rotation and scale, as SetParent does.</summary>
        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parent_ == null ? local : parent_.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parent_ == null ? p : parent_.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        /// <summary>Rotates by the Euler angles (degrees) about the object's own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation = localRotation * Quaternion.Euler(eulers);
        }

        public void SetAsFirstSibling()
        {
            if (parent_ != null)
            {
                parent_.children.Remove(this);
                parent_.children.Insert(0, this);
            }
        }

        /// <summary>Moves under the new parent (null: a root), keeping the world position, rotation and scale.</summary>
        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            bool wasActive = gameObject.activeInHierarchy;
            Attach(p);
            position = pos;
            rotation = rot;
            if (p != null)
            {
                Vector3 ps = p.lossyScale;
                scale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            localScale = scale;
            gameObject.HierarchyActiveChanged(wasActive);
        }

        /// <summary>Moves under p keeping the local values.</summary>
        internal void Attach(Transform p)
        {
            if (parent_ != null)
            {
                parent_.children.Remove(this);
            }
            parent_ = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        internal Transform Root()
        {
            return parent_ == null ? this : parent_.Root();
        }
    }

    /// <summary>
    /// A Transform with the rectangle values of the UI. anchoredPosition is read from and written to
    /// the local position's x and y (the case of anchors on the parent's pivot).
    /// </summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
