// Stand-in for UnityEngine.SceneManagement: one scene, build index 0, the one the host registered;
// LoadScene destroys every object not kept with DontDestroyOnLoad at the end of the frame (the next one when
// called between frames) and builds it again.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex => 0;
        public string name => "Main";
        public bool isLoaded => true;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene();
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex == 0) Engine.RequestLoad(false);
            else Host.Print("Scene with build index " + sceneBuildIndex + " couldn't be loaded: there is one scene.");
        }
        public static void LoadScene(string sceneName) => Engine.RequestLoad(false);
    }
}
