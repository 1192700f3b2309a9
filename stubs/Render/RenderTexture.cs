// Stand-in for UnityEngine.RenderTexture (Unity is not here).
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
    }
}
