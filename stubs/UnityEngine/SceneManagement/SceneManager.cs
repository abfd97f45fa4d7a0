// Stand-in for Unity's SceneManager: scenes are host-registered builders, loaded at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string _activeName = "";

        public static Scene GetActiveScene()
        {
            return new Scene { name = _activeName };
        }

        public static void LoadScene(string sceneName)
        {
            Engine.loadScene(sceneName);
        }

    }
}
