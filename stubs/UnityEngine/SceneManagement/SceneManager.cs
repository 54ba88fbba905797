// Stand-in for UnityEngine.SceneManagement: a load destroys the open scene's objects but those kept
// with DontDestroyOnLoad, then builds the scene at that index from Host.Scenes. Not Unity.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }

        // Loads at the end of the frame, as Unity does.
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.LoadAtFrameEnd(sceneBuildIndex);
        }

        // Progress stops at 0.9 until allowSceneActivation is set; then the scene loads and isDone.
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            Host.loading = new AsyncOperation { sceneIndex = sceneBuildIndex };
            return Host.loading;
        }
    }
}
