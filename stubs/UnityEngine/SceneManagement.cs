// Stand-in for the Unity engine (headless): UnityEngine.SceneManagement (scenes are builders registered with Engine).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.QueueSceneLoad(sceneName);
    }
}
