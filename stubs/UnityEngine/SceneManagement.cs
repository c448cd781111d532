// Stand-in for the Unity engine (headless): UnityEngine.SceneManagement (scenes are builders registered with Engine).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => name != null;
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueSceneLoad(sceneName);
        public static void LoadScene(string sceneName) => Engine.QueueSceneLoad(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Engine.sceneName };
    }
}
