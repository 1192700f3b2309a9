// Stand-in for UnityEngine.UI.Graphic (Unity is not here): holds its color only, nothing is drawn.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
