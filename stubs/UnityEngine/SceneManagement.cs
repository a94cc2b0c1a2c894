// Stand-in for UnityEngine.SceneManagement: one scene, build index 0, the one the host registered;
// LoadScene destroys every object not kept with DontDestroyOnLoad at the end of the frame (the next one when
// called between frames) and builds it again.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex == 0) Engine.RequestLoad(false);
            else Host.Print("Scene with build index " + sceneBuildIndex + " couldn't be loaded: there is one scene.");
        }
    }
}
