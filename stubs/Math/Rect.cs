// Stand-in for UnityEngine.Rect (Unity is not here).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Rect
    {
        float x, y, width, height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        // Min edges inside, max edges outside, as Unity.
        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
    }
}
