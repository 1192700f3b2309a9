// Stand-in for UnityEngine.SendMessageOptions (Unity is not here).
namespace UnityEngine
{
    public enum SendMessageOptions { DontRequireReceiver = 1 }
}
