// Stand-in for Unity's Transform and RectTransform: position, rotation and scale through the
// hierarchy; a plain replacement for the example host, not Unity's code.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPosition_;
        internal Quaternion localRotation_ = Quaternion.identity;
        internal Vector3 localScale_ = Vector3.one;
        internal Transform parent_;
        internal readonly List<Transform> children_ = new List<Transform>();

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

        public Vector3 lossyScale
        {
            // Multiplies the scales down the chain and ignores rotation, so under a rotated parent
            // with unequal scales it differs from Unity's lossyScale, which allows for the skew.
            get { return parent_ == null ? localScale_ : Vector3.Scale(parent_.lossyScale, localScale_); }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value); }
        }

        public Vector3 localEulerAngles
        {
            get { return localRotation_.eulerAngles; }
            set { localRotation_ = Quaternion.Euler(value); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public Transform parent
        {
            get { return parent_; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parent_ == null ? this : parent_.root; }
        }

        public int childCount
        {
            get { return children_.Count; }
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            return position + rotation * Vector3.Scale(lossyScale, point);
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(Divide(local.x, scale.x), Divide(local.y, scale.y), Divide(local.z, scale.z));
        }

        private static float Divide(float value, float by)
        {
            return by == 0 ? 0 : value / by;
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            parent_?.children_.Remove(this);
            parent_ = newParent;
            newParent?.children_.Add(this);
            if (newParent != null && newParent.gameObject.isPrefab_ && !gameObject.isPrefab_)
            {
                Engine.MakePrefab(gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale_ = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y), Divide(worldScale.z, parentScale.z));
            }
        }

        /// <summary>Unparents every child, each keeping its world position.</summary>
        public void DetachChildren()
        {
            foreach (Transform child in children_.ToArray())
            {
                child.parent = null;
            }
        }

        public void LookAt(Transform target)
        {
            LookAt(target.position);
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction.sqrMagnitude > 0)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        /// <summary>Finds a child by name, or by a path such as "a/b", inactive children included.</summary>
        public Transform Find(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t?.children_.Find(c => c.gameObject.name == part);
            }
            return t;
        }

        public Transform FindChild(string name)
        {
            return Find(name);
        }

        internal Transform FindActiveChild(string name)
        {
            return children_.Find(c => c.gameObject.name == name && c.gameObject.activeSelf_);
        }

        public IEnumerator GetEnumerator()
        {
            return new List<Transform>(children_).GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        /// <summary>
        /// Only sizeDelta is held; Unity's anchors, pivot and anchoredPosition are absent, so the
        /// UI stub treats the rect as centred on position.
        /// </summary>
        public Vector2 sizeDelta;
    }
}
