// Stand-in for UnityEngine.BoxCollider2D (Unity is not here): a box turned with its transform about z.
namespace UnityEngine
{
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal override void Shape(Vector2 scale)
        {
            box = true;
            r = 0;
            hx = size.x * scale.x * 0.5f; hy = size.y * scale.y * 0.5f;
            float a = transform.eulerAngles.z * Mathf.Deg2Rad;
            cs = Mathf.Cos(a); sn = Mathf.Sin(a);
            float ex = hx * Mathf.Abs(cs) + hy * Mathf.Abs(sn), ey = hx * Mathf.Abs(sn) + hy * Mathf.Abs(cs);
            minX = center.x - ex; maxX = center.x + ex;
            minY = center.y - ey; maxY = center.y + ey;
        }
    }
}
