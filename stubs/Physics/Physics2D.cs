// Stand-in for UnityEngine.Physics2D (Unity is not here): the fixed step (velocities, trigger messages) and the queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        // Unity's default query mask: every layer but Ignore Raycast (2).
        const int DefaultRaycastLayers = ~(1 << 2);

        class Contact { public Collider2D a, b; public int stamp; }
        static readonly Dictionary<long, Contact> contacts = new Dictionary<long, Contact>();
        static readonly List<Collider2D> live = new List<Collider2D>();
        static readonly List<Contact> enters = new List<Contact>(), exits = new List<Contact>();
        static readonly List<long> gone = new List<long>();
        static readonly Comparison<Collider2D> byMinX = (a, b) => a.minX.CompareTo(b.minX);
        static int stamp;

        internal static void Simulate(float dt)
        {
            foreach (var rb in EngineLoop.Live<Rigidbody2D>())
                if (rb.simulated && rb.bodyType != RigidbodyType2D.Static && rb.velocity != Vector2.zero)
                    rb.transform.position += (Vector3)(rb.velocity * dt);

            // Pairs: sweep the colliders sorted by their left edge.
            stamp++;
            live.Clear();
            foreach (var c in EngineLoop.Live<Collider2D>())
                if (c.Refresh()) { c.stamp = stamp; live.Add(c); }
            live.Sort(byMinX);
            for (int i = 0; i < live.Count; i++)
            {
                var a = live[i];
                for (int j = i + 1; j < live.Count && live[j].minX <= a.maxX; j++)
                {
                    var b = live[j];
                    if (b.minY > a.maxY || b.maxY < a.minY || !(a.isTrigger || b.isTrigger)) continue;
                    // One of them needs a moving body; colliders of one body never meet.
                    if ((object)a.body == b.body || !(Moves(a.body) || Moves(b.body)) || !Overlap(a, b)) continue;
                    long key = a.id < b.id ? ((long)a.id << 32) | (uint)b.id : ((long)b.id << 32) | (uint)a.id;
                    if (contacts.TryGetValue(key, out var ct)) ct.stamp = stamp;
                    else { ct = new Contact { a = a, b = b, stamp = stamp }; contacts.Add(key, ct); enters.Add(ct); }
                }
            }
            // A pair with a disabled collider is dropped here with no exit message, unlike Unity,
            // whose default Physics2D.callbacksOnDisable sends OnTriggerExit2D when a collider is
            // disabled.
            foreach (var kv in contacts)
            {
                if (kv.Value.stamp == stamp) continue;
                gone.Add(kv.Key);
                // Exit only when both are still simulated; a pair whose collider left is dropped.
                if (kv.Value.a.stamp == stamp && kv.Value.b.stamp == stamp) exits.Add(kv.Value);
            }
            foreach (var k in gone) contacts.Remove(k);
            gone.Clear();
            // Only enter and exit messages are sent; Unity also sends OnTriggerStay2D every step
            // while a trigger pair overlaps.
            foreach (var ct in enters) Send(ct, "OnTriggerEnter2D");
            foreach (var ct in exits) Send(ct, "OnTriggerExit2D");
            enters.Clear();
            exits.Clear();
        }

        static bool Moves(Rigidbody2D rb) => rb != null && rb.bodyType != RigidbodyType2D.Static;

        static bool Alive(Collider2D c) => c != null && c.isActiveAndEnabled && (c.body == null || c.body.simulated);

        // To both colliders' objects, and to the body's object when the body sits on a parent.
        static void Send(Contact ct, string message)
        {
            // A collider switched off by an earlier message this step gets no more.
            if (!Alive(ct.a) || !Alive(ct.b)) return;
            Deliver(ct.a, ct.b, message);
            Deliver(ct.b, ct.a, message);
        }

        static void Deliver(Collider2D self, Collider2D other, string message)
        {
            self.gameObject.SendMessage(message, other);
            if (self.body != null && self.body.gameObject != self.gameObject)
                self.body.gameObject.SendMessage(message, other);
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            if (!b.box) return Cast(a, b.center, Vector2.zero, 0, b.r, out _);
            if (!a.box) return Cast(b, a.center, Vector2.zero, 0, a.r, out _);
            // Two boxes: separating axes.
            Vector2 d = b.center - a.center;
            return !(Apart(a, b, d, a.cs, a.sn) || Apart(a, b, d, -a.sn, a.cs) || Apart(a, b, d, b.cs, b.sn) || Apart(a, b, d, -b.sn, b.cs));
        }

        static bool Apart(Collider2D a, Collider2D b, Vector2 d, float nx, float ny) =>
            Math.Abs(d.x * nx + d.y * ny) >= Extent(a, nx, ny) + Extent(b, nx, ny);

        static float Extent(Collider2D c, float nx, float ny) =>
            c.hx * Math.Abs(c.cs * nx + c.sn * ny) + c.hy * Math.Abs(-c.sn * nx + c.cs * ny);

        // Distance t along d (unit or zero) at which a circle of radius rad from o first touches c, at most maxT.
        static bool Cast(Collider2D c, Vector2 o, Vector2 d, float maxT, float rad, out float t)
        {
            Vector2 p = o - c.center;
            if (!c.box) t = RayCircle(p, d, c.r + rad);
            else
            {
                // Into the box's frame; the box grown by rad is two crossed boxes and four corner circles.
                p = new Vector2(p.x * c.cs + p.y * c.sn, -p.x * c.sn + p.y * c.cs);
                d = new Vector2(d.x * c.cs + d.y * c.sn, -d.x * c.sn + d.y * c.cs);
                t = Math.Min(RayBox(p, d, c.hx + rad, c.hy), RayBox(p, d, c.hx, c.hy + rad));
                if (rad > 0)
                    for (int i = 0; i < 4; i++)
                        t = Math.Min(t, RayCircle(p - new Vector2(i < 2 ? c.hx : -c.hx, i % 2 == 0 ? c.hy : -c.hy), d, rad));
            }
            return t <= maxT;
        }

        static float RayCircle(Vector2 p, Vector2 d, float rad)
        {
            float pp = Vector2.Dot(p, p) - rad * rad;
            if (pp <= 0) return 0;
            float a = Vector2.Dot(d, d), b = Vector2.Dot(p, d), disc = b * b - a * pp;
            if (a == 0 || b >= 0 || disc < 0) return float.PositiveInfinity;
            return (-b - (float)Math.Sqrt(disc)) / a;
        }

        static float RayBox(Vector2 p, Vector2 d, float hx, float hy)
        {
            float lo = 0, hi = float.PositiveInfinity;
            return Slab(p.x, d.x, hx, ref lo, ref hi) && Slab(p.y, d.y, hy, ref lo, ref hi) ? lo : float.PositiveInfinity;
        }

        static bool Slab(float p, float d, float h, ref float lo, ref float hi)
        {
            if (d == 0) return Math.Abs(p) <= h;
            float t1 = (-h - p) / d, t2 = (h - p) / d;
            lo = Math.Max(lo, Math.Min(t1, t2));
            hi = Math.Min(hi, Math.Max(t1, t2));
            return lo <= hi;
        }

        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            var found = new List<Collider2D>();
            foreach (var c in EngineLoop.Live<Collider2D>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Refresh() && Cast(c, point, Vector2.zero, 0, radius, out _))
                    found.Add(c);
            return found.ToArray();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) =>
            CircleCastAll(origin, 0, direction, distance, layerMask);

        // Hits nearest first; a cast starting inside a collider hits it at distance 0.
        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in EngineLoop.Live<Collider2D>())
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.Refresh() && Cast(c, origin, direction, distance, radius, out float t))
                {
                    Vector2 at = origin + direction * t;
                    hits.Add(new RaycastHit2D { collider = c, distance = t, point = at + (c.center - at).normalized * radius });
                }
            hits.Sort((x, y) => x.distance.CompareTo(y.distance));
            return hits.ToArray();
        }
    }
}
