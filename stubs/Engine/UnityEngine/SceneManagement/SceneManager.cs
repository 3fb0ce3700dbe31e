// Stand-in for UnityEngine (the Unity engine is not on this machine): SceneManager; the scenes are
// the Engine's scene table.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }
    }
}
