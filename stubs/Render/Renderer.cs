// Stand-in for UnityEngine.Renderer (Unity is not here): sends OnBecameVisible / OnBecameInvisible as it enters or leaves Camera.main's view.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        [NonSerialized] bool visible;
        [NonSerialized] int seen;
        static readonly List<Renderer> shown = new List<Renderer>(), changed = new List<Renderer>();
        static int frame;

        // Called by the engine loop each frame.
        internal static void UpdateVisibility()
        {
            frame++;
            var cam = Camera.main;
            if (cam != null)
            {
                Vector3 p = cam.transform.position;
                float h = cam.orthographicSize, w = h * cam.aspect;
                foreach (var r in EngineLoop.Live<Renderer>())
                {
                    if (!r.enabled) continue;
                    // Taken as a sprite of one unit, scaled.
                    Vector3 q = r.transform.position;
                    Vector2 s = Collider2D.LossyScale(r.transform);
                    float e = 0.5f * Mathf.Max(s.x, s.y);
                    if (Math.Abs(q.x - p.x) > w + e || Math.Abs(q.y - p.y) > h + e) continue;
                    r.seen = frame;
                    if (!r.visible) { r.visible = true; shown.Add(r); changed.Add(r); }
                }
            }
            foreach (var r in changed) r.gameObject.SendMessage("OnBecameVisible", null);
            changed.Clear();
            // Out of view, disabled, deactivated or destroyed.
            for (int i = shown.Count - 1; i >= 0; i--)
            {
                var r = shown[i];
                if (r.seen == frame) continue;
                shown[i] = shown[shown.Count - 1];
                shown.RemoveAt(shown.Count - 1);
                r.visible = false;
                if (r != null) changed.Add(r);
            }
            foreach (var r in changed) r.gameObject.SendMessage("OnBecameInvisible", null);
            changed.Clear();
        }
    }
}
