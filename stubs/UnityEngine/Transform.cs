// Stand-in for Transform and RectTransform: a real hierarchy with local and world position,
// rotation and scale. A RectTransform's anchoredPosition is its local x and y (anchors at the
// parent's pivot), and a root Canvas sits at the screen's centre, so UI world space is screen pixels.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentValue;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        [SerializeField] internal Vector3 localPositionValue;
        [SerializeField] internal Quaternion localRotationValue = Quaternion.identity;
        [SerializeField] internal Vector3 localScaleValue = Vector3.one;

        public Vector3 localPosition { get => localPositionValue; set => localPositionValue = value; }
        public Vector3 localScale { get => localScaleValue; set => localScaleValue = value; }
        public Vector3 localEulerAngles { get => localRotationValue.eulerAngles; set => localRotationValue = Quaternion.Euler(value); }
        public Quaternion rotation
        {
            get => parentValue == null ? localRotationValue : parentValue.rotation * localRotationValue;
            set => localRotationValue = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        internal Vector3 lossyScale => parentValue == null ? localScaleValue : Vector3.Scale(parentValue.lossyScale, localScaleValue);

        public Vector3 position
        {
            get => parentValue == null ? localPositionValue : parentValue.TransformPoint(localPositionValue);
            set => localPositionValue = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        internal Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        internal Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        internal bool IsChildOf(Transform ancestor)
        {
            for (var t = this; t != null; t = t.parentValue) if (t == ancestor) return true;
            return false;
        }

        public Transform parent { get => parentValue; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public void SetAsFirstSibling() => MoveSibling(0);
        /// <summary>
        /// A root never moves, because MoveSibling returns early without a parent, unlike Unity,
        /// which reorders the scene's roots.
        /// </summary>
        public void SetAsLastSibling() => MoveSibling(parentValue == null ? 0 : parentValue.children.Count - 1);
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        void MoveSibling(int index)
        {
            if (parentValue == null) return;
            parentValue.children.Remove(this);
            parentValue.children.Insert(index, this);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            if (newParent == parentValue) return;
            var worldPos = position;
            var worldRot = rotation;
            var worldScale = lossyScale;
            var wasActive = Engine.ActiveSet(gameObject);
            if (parentValue != null) parentValue.children.Remove(this);
            else Engine.RemoveRoot(gameObject);
            parentValue = newParent;
            if (newParent != null) newParent.children.Add(this);
            else Engine.AddRoot(gameObject);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScaleValue = new Vector3(ps.x == 0 ? 0 : worldScale.x / ps.x, ps.y == 0 ? 0 : worldScale.y / ps.y, ps.z == 0 ? 0 : worldScale.z / ps.z);
            }
            Engine.ActivationChanged(gameObject, wasActive);
        }

        /// <summary>The descendant at this path of child names joined by '/', or null.</summary>
        public Transform Find(string path)
        {
            var t = this;
            foreach (var part in path.Split('/'))
            {
                Transform next = null;
                foreach (var c in t.children)
                    if (c.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }
    }

    public sealed class RectTransform : Transform
    {
        [SerializeField] internal Vector2 sizeDeltaValue = new Vector2(100, 100);
        [SerializeField] internal Vector2 pivotValue = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPositionValue.x, localPositionValue.y);
            set => localPositionValue = new Vector3(value.x, value.y, localPositionValue.z);
        }
        public Vector2 sizeDelta { get => sizeDeltaValue; set => sizeDeltaValue = value; }
        public Vector2 pivot { get => pivotValue; set => pivotValue = value; }
        internal Rect rect => new Rect(-pivotValue.x * sizeDeltaValue.x, -pivotValue.y * sizeDeltaValue.y, sizeDeltaValue.x, sizeDeltaValue.y);
    }

    /// <summary>UI geometry on the screen-pixel UI space described above; cameras are not needed there.</summary>
    public static class RectTransformUtility
    {
        /// <summary>
        /// The camera is ignored and the result is always true, unlike Unity, which projects
        /// through the camera for non-overlay canvases and gives false when the point misses the
        /// rectangle's plane.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }

        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam) =>
            rect.rect.Contains(rect.InverseTransformPoint(screenPoint));
    }
}
