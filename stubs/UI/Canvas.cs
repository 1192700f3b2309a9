// Stand-in for UnityEngine.Canvas (Unity is not here): there is no layout to rebuild.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public static void ForceUpdateCanvases() { }
    }
}
