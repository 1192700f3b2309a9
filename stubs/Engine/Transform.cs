// Stand-in for UnityEngine.Transform (Unity is not here): local position, rotation and scale under a parent.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 localPos;
        internal Quaternion localRot = Quaternion.identity;
        internal Vector3 localScl = Vector3.one;
        [NonSerialized] internal Transform parentT;
        [NonSerialized] internal List<Transform> children = new List<Transform>();

        /// <summary>
        /// This setter has no getter, unlike Unity's localPosition, which can also be read.
        /// </summary>
        public Vector3 localPosition { set => localPos = value; }

        /// <summary>
        /// Likewise set only, whereas Unity's localRotation can also be read.
        /// </summary>
        public Quaternion localRotation { set => localRot = value; }

        public Vector3 localScale { get => localScl; set => localScl = value; }

        public Vector3 position
        {
            get => parentT == null ? localPos : parentT.TransformPoint(localPos);
            set => localPos = parentT == null ? value : parentT.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentT == null ? localRot : parentT.rotation * localRot;
            set => localRot = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value;
        }

        // Degrees, each in 0..360.
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 up => rotation * Vector3.up;

        // Setting it keeps the world pose.
        public Transform parent { get => parentT; set => SetParent(value); }

        public void SetParent(Transform p) => SetParent(p, true);

        // worldPositionStays false keeps the local pose instead.
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentT) return;
            Vector3 pos = position, scale = LossyScale();
            Quaternion rot = rotation;
            bool wasActive = gameObject.activeInHierarchy;
            parentT?.children.Remove(this);
            parentT = p;
            p?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScl = p == null ? scale : Divide(scale, p.LossyScale());
            }
            if (p != null && p.gameObject.prefab != gameObject.prefab) EngineLoop.SetPrefab(gameObject, p.gameObject.prefab);
            if (wasActive != gameObject.activeInHierarchy) EngineLoop.ActiveChanged(gameObject);
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // In self space.
        public void Translate(Vector3 translation) => position += rotation * translation;

        public void Translate(float x, float y, float z) => Translate(new Vector3(x, y, z));

        // In self space.
        public void Rotate(float xAngle, float yAngle, float zAngle) =>
            localRot = Quaternion.Normalize(localRot * Quaternion.Euler(xAngle, yAngle, zAngle));

        public Vector3 TransformPoint(Vector3 point)
        {
            var p = localPos + localRot * Multiply(localScl, point);
            return parentT == null ? p : parentT.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var p = parentT == null ? position : parentT.InverseTransformPoint(position);
            return Divide(Quaternion.Inverse(localRot) * (p - localPos), localScl);
        }

        public Transform GetChild(int index) => children[index];

        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        // World scale, rotation ignored.
        internal Vector3 LossyScale() => parentT == null ? localScl : Multiply(parentT.LossyScale(), localScl);

        static Vector3 Multiply(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // AddComponent<RectTransform>(): a new transform of the type takes this one's place, pose and children.
        internal Transform Replace(Type type)
        {
            if (GetType() == type) return this;
            var t = (Transform)Activator.CreateInstance(type, true);
            t.gameObject = gameObject;
            t.localPos = localPos; t.localRot = localRot; t.localScl = localScl;
            t.parentT = parentT;
            if (parentT != null) parentT.children[parentT.children.IndexOf(this)] = t;
            t.children = children;
            foreach (var child in children) child.parentT = t;
            gameObject.components[0] = t;
            gameObject.transformField = t;
            destroyed = true;
            return t;
        }
    }
}
