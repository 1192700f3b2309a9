// Stand-in for UnityEngine.Rigidbody2D (Unity is not here): Physics2D.Simulate moves it by its velocity (no gravity).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public RigidbodyType2D bodyType;
        // false takes the body and its colliders out of the simulation and the queries
        public bool simulated = true;

        // Moves at once instead of at the next fixed step.
        public void MovePosition(Vector2 position)
        {
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
