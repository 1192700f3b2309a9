// Stand-in for UnityEngine.Collider2D (Unity is not here): keeps the world shape the physics step and queries test.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        // World shape of the last Refresh: a circle (radius r) or a box (half sizes hx, hy turned by cs, sn).
        [NonSerialized] internal Vector2 center;
        [NonSerialized] internal float r, hx, hy, cs, sn, minX, maxX, minY, maxY;
        [NonSerialized] internal bool box;
        [NonSerialized] internal Rigidbody2D body;
        [NonSerialized] internal int id, stamp;
        static int nextId;

        // The Rigidbody2D on this object or its nearest parent, as Unity.
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                {
                    var rb = t.GetComponent<Rigidbody2D>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        internal abstract void Shape(Vector2 scale);

        // Updates the world shape; false when the collider takes no part (disabled, or its body not simulated).
        internal bool Refresh()
        {
            if (!enabled) return false;
            body = attachedRigidbody;
            if (body != null && !body.simulated) return false;
            if (id == 0) id = ++nextId;
            center = transform.TransformPoint(offset);
            Shape(LossyScale(transform));
            return true;
        }

        // Absolute world scale in x and y.
        internal static Vector2 LossyScale(Transform t)
        {
            Vector3 s = t.LossyScale();
            return new Vector2(Mathf.Abs(s.x), Mathf.Abs(s.y));
        }
    }
}
