// Stand-in for UnityEngine.RigidbodyType2D (Unity is not here).
namespace UnityEngine
{
    public enum RigidbodyType2D { Kinematic, Static }
}
