// Stand-in for UnityEngine.AudioClip (Unity is not here): a name only, made with new AudioClip { name = "..." }.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
