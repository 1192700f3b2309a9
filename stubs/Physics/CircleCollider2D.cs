// Stand-in for UnityEngine.CircleCollider2D (Unity is not here).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void Shape(Vector2 scale)
        {
            box = false;
            r = radius * Mathf.Max(scale.x, scale.y);
            minX = center.x - r; maxX = center.x + r;
            minY = center.y - r; maxY = center.y + r;
        }
    }
}
