// Stand-in for UnityEngine.Texture (Unity is not here).
namespace UnityEngine
{
    public class Texture : Object
    {
    }
}
