// Stand-in for UnityEngine.Sprite (Unity is not here): a blank placeholder, made with new Sprite { name = "..." }.
namespace UnityEngine
{
    public class Sprite : Object
    {
    }
}
