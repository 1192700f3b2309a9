// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene (Unity is not here): scenes are builders host/ registers.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Loads at the end of the frame (EngineLoop).
        public static void LoadScene(string sceneName) => EngineLoop.pendingScene = sceneName;

        public static Scene GetActiveScene() => new Scene { name = EngineLoop.sceneName };
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }
}
