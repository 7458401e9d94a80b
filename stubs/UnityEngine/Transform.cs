// Stand-in for the Unity engine: the transform hierarchy (local position, rotation and scale; world values
// from the parent chain) and the RectTransform of UI objects.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform parentField;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 localPos = Vector3.zero;
        Quaternion localRot = Quaternion.identity;
        Vector3 localScl = Vector3.one;

        internal void CopyFrom(Transform o)
        {
            localPos = o.localPos; localRot = o.localRot; localScl = o.localScl;
            if (o is RectTransform a && this is RectTransform b) { b.sizeDelta = a.sizeDelta; b.anchoredPosition = a.anchoredPosition; }
        }

        public Transform parent { get => parentField; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t.parentField != null) t = t.parentField; return t; } }
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            Vector3 wp = position; Quaternion wr = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            Transform old = parentField;
            parentField?.children.Remove(this);
            parentField = p;
            p?.children.Add(this);
            if (p != null) gameObject.sceneField = p.gameObject.scene;
            // Only world position and rotation are kept here. Unity also adjusts the local scale
            // so that the world scale stays the same.
            if (worldPositionStays) { position = wp; rotation = wr; }
            if (wasActive != gameObject.activeInHierarchy) Engine.ActiveChanged(gameObject, gameObject.activeInHierarchy);
            if (!ReferenceEquals(old, p)) { ChildrenChanged(old); ChildrenChanged(p); }
        }

        // OnTransformChildrenChanged: the scripts on a parent that gained or lost a child
        static void ChildrenChanged(Transform t)
        {
            if (t == null) return;
            foreach (var mb in t.GetComponents<MonoBehaviour>()) if (mb.awoken) Engine.CallMessage(mb, "OnTransformChildrenChanged");
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (var part in path.Split('/'))
            {
                Transform found = null;
                foreach (var c in t.children) if (c.name == part) { found = c; break; }
                if (found == null) return null;
                t = found;
            }
            return t;
        }

        public Vector3 localPosition { get => localPos; set => localPos = value; }
        public Quaternion localRotation { get => localRot; set => localRot = value; }
        public Vector3 localScale { get => localScl; set => localScl = value; }
        public Vector3 localEulerAngles { get => localRot.eulerAngles; set => localRot = Quaternion.Euler(value); }

        public Vector3 position
        {
            get => parentField == null ? localPos : parentField.TransformPoint(localPos);
            set => localPos = parentField == null ? value : parentField.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => parentField == null ? localRot : parentField.rotation * localRot;
            set => localRot = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value;
        }
        public Vector3 lossyScale => parentField == null ? localScl : Vector3.Scale(parentField.lossyScale, localScl);

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 s = lossyScale, v = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
        }

        public void Translate(Vector3 d) => Translate(d, Space.Self);
        public void Translate(Vector3 d, Space relativeTo) => position += relativeTo == Space.Self ? rotation * d : d;

        public void Rotate(Vector3 euler) => Rotate(euler, Space.Self);
        public void Rotate(Vector3 euler, Space relativeTo)
        {
            var q = Quaternion.Euler(euler);
            if (relativeTo == Space.Self) localRot = localRot * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 up)
        {
            var d = worldPosition - position;
            if (d.sqrMagnitude > 1e-10f) rotation = Quaternion.LookRotation(d, up);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        /// <summary>
        /// Taken as localPosition here, as though the anchors met at the parent's centre. In Unity
        /// the two differ when the anchors lie elsewhere.
        /// </summary>
        public Vector2 anchoredPosition { get => localPosition; set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
        // the lower-left and upper-right corners relative to the anchor (centre pivot): moving one resizes the rect
        public Vector2 offsetMin
        {
            get => anchoredPosition - sizeDelta / 2;
            set { Vector2 d = value - offsetMin; sizeDelta -= d; anchoredPosition += d / 2; }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + sizeDelta / 2;
            set { Vector2 d = value - offsetMax; sizeDelta += d; anchoredPosition += d / 2; }
        }
        /// <summary>
        /// Always centred here, built from sizeDelta alone. Unity's rect follows the pivot and,
        /// with stretched anchors, the parent's size.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x / 2, -sizeDelta.y / 2, sizeDelta.x, sizeDelta.y);

        /// <summary>Host: a UI object turned in its plane (a spinner, say) shows its angle.</summary>
        public string Describe()
        {
            float z = localEulerAngles.z;
            return Mathf.Abs(z) < 0.01f || Mathf.Abs(z - 360) < 0.01f ? null : "[turned " + z.ToString("0", System.Globalization.CultureInfo.InvariantCulture) + "°]";
        }
    }
}
