// Stand-in for UnityEngine.Camera (Unity is not here): an orthographic camera at its position, rotation ignored.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public float aspect = 16f / 9f;

        // The enabled camera whose object is tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (var c in EngineLoop.Live<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3((position.x - p.x) / (2 * orthographicSize * aspect) + 0.5f,
                (position.y - p.y) / (2 * orthographicSize) + 0.5f, position.z - p.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(p.x + (position.x - 0.5f) * 2 * orthographicSize * aspect,
                p.y + (position.y - 0.5f) * 2 * orthographicSize, p.z + position.z);
        }
    }
}
