// Stand-in for the Unity engine: scene loading. The host builds a scene's objects itself.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static string ActiveScene;

        /// <summary>
        /// At the end of the frame the scene's objects go, except those kept by
        /// DontDestroyOnLoad, and the named scene becomes the active one.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.SceneToLoad = sceneName;
        }

        public static Scene GetActiveScene()
        {
            return new Scene { name = ActiveScene };
        }
    }
}
