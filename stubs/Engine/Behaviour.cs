// Stand-in for UnityEngine.Behaviour (Unity is not here): a component that can be switched on and off.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool enabledSelf = true;

        // A MonoBehaviour gets OnEnable / OnDisable when this changes while its object is active.
        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (enabledSelf == value) return;
                enabledSelf = value;
                if (this is MonoBehaviour b) EngineLoop.Refresh(b);
            }
        }

        public bool isActiveAndEnabled => enabledSelf && gameObject.activeInHierarchy;
    }
}
