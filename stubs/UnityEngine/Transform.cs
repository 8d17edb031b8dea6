// Stand-in for the Unity engine's Transform and RectTransform. Positions compose through the
// parents' positions and scales (rotation is kept as euler angles and does not turn children).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = Vector3.one;

        Transform parent_;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get { return this.parent_; }
        }

        public int childCount
        {
            get { return this.children.Count; }
        }

        public Transform GetChild(int index)
        {
            return this.children[index];
        }

        public IEnumerator GetEnumerator()
        {
            return this.children.ToArray().GetEnumerator();
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            var position = this.position;
            var scale = this.lossyScale;
            if (this.parent_ != null)
            {
                this.parent_.children.Remove(this);
            }
            this.parent_ = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            if (worldPositionStays)
            {
                var parentScale = parent != null ? parent.lossyScale : Vector3.one;
                this.localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
                this.position = position;
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                var scale = this.parent_ != null ? this.parent_.lossyScale : Vector3.one;
                return new Vector3(scale.x * this.localScale.x, scale.y * this.localScale.y, scale.z * this.localScale.z);
            }
        }

        public Vector3 position
        {
            get
            {
                if (this.parent_ == null)
                {
                    return this.localPosition;
                }
                var scale = this.parent_.lossyScale;
                return this.parent_.position + new Vector3(scale.x * this.localPosition.x, scale.y * this.localPosition.y, scale.z * this.localPosition.z);
            }
            set
            {
                if (this.parent_ == null)
                {
                    this.localPosition = value;
                    return;
                }
                var scale = this.parent_.lossyScale;
                var offset = value - this.parent_.position;
                this.localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>Turns the object about an axis through a point, by angle degrees.</summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            axis = axis.normalized;
            var radians = angle * Mathf.Deg2Rad;
            var offset = this.position - point;
            var cos = Mathf.Cos(radians);
            var sin = Mathf.Sin(radians);
            // Rodrigues' rotation of the offset about the axis.
            var turned = offset * cos + Vector3.Cross(axis, offset) * sin + axis * (Vector3.Dot(axis, offset) * (1 - cos));
            this.position = point + turned;
            // The angles are added per axis rather than combined as rotations, so for a tilted
            // axis the result can differ from Unity's.
            this.localEulerAngles += axis * angle;
        }
    }

    /// <summary>
    /// In Unity, RectTransform derives from Transform; here it is a separate component and is never
    /// the object's transform.
    /// </summary>
    public class RectTransform : Component
    {
        public Vector2 sizeDelta;
    }
}
