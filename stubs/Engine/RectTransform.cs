// Stand-in for UnityEngine.RectTransform (Unity is not here): a Transform whose anchored position is its local x, y.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition { set => localPos = new Vector3(value.x, value.y, localPos.z); }
    }
}
