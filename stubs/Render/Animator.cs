// Stand-in for UnityEngine.Animator (Unity is not here): holds its state only, nothing animates.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public float speed = 1f;

        public void Play(int stateNameHash) { }
    }
}
