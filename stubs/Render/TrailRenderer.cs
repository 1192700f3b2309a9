// Stand-in for UnityEngine.TrailRenderer (Unity is not here).
namespace UnityEngine
{
    public class TrailRenderer : Renderer
    {
    }
}
