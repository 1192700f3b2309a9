// Stand-in for UnityEngine.Material (Unity is not here).
namespace UnityEngine
{
    public class Material : Object
    {
    }
}
