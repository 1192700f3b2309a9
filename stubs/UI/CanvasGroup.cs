// Stand-in for UnityEngine.CanvasGroup (Unity is not here).
namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
    }
}
