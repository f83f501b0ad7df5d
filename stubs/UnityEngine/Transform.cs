// Plain stand-in of the Unity engine for running the game headless: Transform hierarchy with real position/rotation/scale math, and RectTransform.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        internal Transform parent_;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 localPosition_;
        private Quaternion localRotation_ = Quaternion.identity;
        private Vector3 localScale_ = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPosition_; }
            set { localPosition_ = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotation_; }
            set { localRotation_ = value; }
        }

        public Vector3 localScale
        {
            get { return localScale_; }
            set { localScale_ = value; }
        }

        public Vector3 position
        {
            get { return parent_ == null ? localPosition_ : parent_.TransformPoint(localPosition_); }
            set { localPosition_ = parent_ == null ? value : parent_.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parent_ == null ? localRotation_ : parent_.rotation * localRotation_; }
            set { localRotation_ = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
        }

        /// <summary>The scales of this and its parents multiplied per axis (rotations ignored, as Unity approximates).</summary>
        public Vector3 lossyScale
        {
            get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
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
            Vector3 local = localPosition_ + localRotation_ * Vector3.Scale(localScale_, p);
            return parent_ == null ? local : parent_.TransformPoint(local);
        }

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parent_ == null ? p : parent_.InverseTransformPoint(p);
            Vector3 q = Quaternion.Inverse(localRotation_) * (inParent - localPosition_);
            return new Vector3(q.x / localScale_.x, q.y / localScale_.y, q.z / localScale_.z);
        }

        /// <summary>Rotates by the Euler angles (degrees) about the object's own axes.</summary>
        public void Rotate(Vector3 eulers)
        {
            localRotation_ = localRotation_ * Quaternion.Euler(eulers);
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
            localScale_ = scale;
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
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        public Vector2 sizeDelta { get; set; }

        internal RectTransform()
        {
            anchorMin = new Vector2(0.5f, 0.5f);
            anchorMax = new Vector2(0.5f, 0.5f);
            pivot = new Vector2(0.5f, 0.5f);
            sizeDelta = new Vector2(100, 100);
        }

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }
}
