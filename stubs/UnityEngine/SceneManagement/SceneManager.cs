// Stand-in for Unity's SceneManager: scenes are host-registered builders, loaded at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex
        {
            get { return Engine.sceneIndex(name); }
        }
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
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

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Engine.loadScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.loadScene(Engine.sceneName(sceneBuildIndex) ?? sceneBuildIndex.ToString());
        }
    }
}
