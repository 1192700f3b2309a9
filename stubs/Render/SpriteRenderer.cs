// Stand-in for UnityEngine.SpriteRenderer (Unity is not here): holds its state only.
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
}
