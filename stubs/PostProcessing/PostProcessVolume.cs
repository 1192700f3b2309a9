// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume (Unity is not here): holds its profile, renders nothing.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile profile;
    }
}
