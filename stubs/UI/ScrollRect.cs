// Stand-in for UnityEngine.UI.ScrollRect (Unity is not here): only its transform is used.
namespace UnityEngine.UI
{
    public class ScrollRect : MonoBehaviour { }
}
