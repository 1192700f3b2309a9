// Stand-in for UnityEngine.UI.Image (Unity is not here).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }
}
