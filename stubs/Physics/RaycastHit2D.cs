// Stand-in for UnityEngine.RaycastHit2D (Unity is not here).
namespace UnityEngine
{
    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }
}
