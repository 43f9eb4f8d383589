// Stand-in for Unity's UnityEngine.SceneManagement (no Unity engine here): scenes are build indexes whose objects the host builds; a load takes effect at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly int m_BuildIndex;

        internal Scene(int buildIndex) { m_BuildIndex = buildIndex; }

        public int buildIndex => m_BuildIndex;
        public bool isLoaded => m_BuildIndex == Engine.s_ActiveScene;

        public GameObject[] GetRootGameObjects() => isLoaded ? Engine.SceneRoots() : new GameObject[0];
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Engine.s_ActiveScene);

        /// <summary>At the end of this frame: scene objects not kept by DontDestroyOnLoad are destroyed, then the host builds the scene.</summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.RequestLoad(sceneBuildIndex);
    }
}
