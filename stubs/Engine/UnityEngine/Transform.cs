// Stand-in for UnityEngine (the Unity engine is not on this machine): Transform (parent, ordered
// children, local and world pose) and RectTransform. Every GameObject carries a RectTransform.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;

        internal readonly List<Transform> children = new List<Transform>();

        internal Vector3 localPositionValue = Vector3.zero;

        internal Quaternion localRotationValue = Quaternion.identity;

        internal Vector3 localScaleValue = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return localPositionValue; }
            set { localPositionValue = value; }
        }

        public Quaternion localRotation
        {
            get { return localRotationValue; }
            set { localRotationValue = value; }
        }

        public Vector3 localScale
        {
            get { return localScaleValue; }
            set { localScaleValue = value; }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return children[index];
        }

        // Enumerates a snapshot of the children, so SetParent and Destroy are safe in the loop.
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }

        // Follows a '/'-separated path of direct-child names. A missing child is created, as the
        // scene would have had it.
        public Transform Find(string path)
        {
            // Unity's Transform.Find returns null when a named child is missing. Here the missing
            // child is created instead, so this never returns null. Empty path segments are
            // skipped.
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (Transform child in t.children)
                {
                    if (child.go.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    next = new GameObject(part, t).transform;
                }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform newParent)
        {
            SetParent(newParent, true);
        }

        /// <summary>
        /// This overload is internal here; in Unity, SetParent(Transform, bool) is public.
        /// </summary>
        internal void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentTransform || destroyed)
            {
                return;
            }
            for (Transform t = newParent; t != null; t = t.parentTransform)
            {
                if (t == this)
                {
                    return;
                }
            }
            Vector3 worldPos = position;
            Quaternion worldRot = rotation;
            Vector3 worldScale = lossyScale;
            if (parentTransform == null)
            {
                Engine.roots.Remove(go);
            }
            else
            {
                parentTransform.children.Remove(this);
            }
            parentTransform = newParent;
            if (newParent == null)
            {
                Engine.roots.Add(go);
            }
            else
            {
                newParent.children.Add(this);
            }
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                SetLossyScale(worldScale);
            }
            Engine.Refresh(go);
        }

        public Vector3 position
        {
            get
            {
                Vector3 p = localPosition;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    p = t.ToParent(p);
                }
                return p;
            }
            set
            {
                Vector3 p = value;
                List<Transform> chain = new List<Transform>();
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    chain.Add(t);
                }
                for (int i = chain.Count - 1; i >= 0; i--)
                {
                    p = chain[i].FromParent(p);
                }
                localPosition = p;
            }
        }

        /// <summary>
        /// World rotation is internal here; Unity's Transform.rotation is public and can be read
        /// and set.
        /// </summary>
        internal Quaternion rotation
        {
            get
            {
                Quaternion r = localRotation;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    r = Quaternion.Multiply(t.localRotation, r);
                }
                return r;
            }
            set
            {
                Quaternion parentRotation = parentTransform == null ? Quaternion.identity : parentTransform.rotation;
                localRotation = Quaternion.Multiply(Quaternion.Inverse(parentRotation), value);
            }
        }

        /// <summary>
        /// This is internal here; Unity's Transform.lossyScale is a public read-only property.
        /// </summary>
        internal Vector3 lossyScale
        {
            get
            {
                Vector3 s = localScale;
                for (Transform t = parentTransform; t != null; t = t.parentTransform)
                {
                    s = new Vector3(s.x * t.localScale.x, s.y * t.localScale.y, s.z * t.localScale.z);
                }
                return s;
            }
        }

        // Sets localScale so that the world scale becomes scale.
        internal void SetLossyScale(Vector3 scale)
        {
            Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
            localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = Quaternion.Multiply(localRotation, Quaternion.Euler(xAngle, yAngle, zAngle));
        }

        public void Rotate(Vector3 eulers)
        {
            Rotate(eulers.x, eulers.y, eulers.z);
        }

        public int GetSiblingIndex()
        {
            if (parentTransform == null)
            {
                return Engine.roots.IndexOf(go);
            }
            return parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root object keeps its place here. In Unity, SetSiblingIndex also reorders root
            // objects within the scene.
            if (parentTransform == null)
            {
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        // A point in this transform's local space, expressed in its parent's space.
        private Vector3 ToParent(Vector3 p)
        {
            Vector3 scaled = new Vector3(p.x * localScale.x, p.y * localScale.y, p.z * localScale.z);
            return Quaternion.RotateVector(localRotation, scaled) + localPosition;
        }

        // The inverse of ToParent; a zero scale maps to zero.
        private Vector3 FromParent(Vector3 p)
        {
            Vector3 r = Quaternion.RotateVector(Quaternion.Inverse(localRotation), p - localPosition);
            return new Vector3(Div(r.x, localScale.x), Div(r.y, localScale.y), Div(r.z, localScale.z));
        }

        private static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }

    public sealed class RectTransform : Transform
    {
        internal Vector2 sizeDeltaValue = new Vector2(100f, 100f);

        internal RectTransform()
        {
        }

        public Vector2 sizeDelta
        {
            get { return sizeDeltaValue; }
            set { sizeDeltaValue = value; }
        }

        // Anchors sit at the parent's centre, so the anchored position is the local x and y.
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // The rect is always centred here. In Unity, the rect's position follows the
            // RectTransform's pivot.
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }
    }
}
