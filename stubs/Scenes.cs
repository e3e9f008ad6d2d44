// A plain stand-in for the Unity engine's scene management, not the engine. The scenes are the
// builders registered with Host.AddScene.
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        readonly Host.SceneData data;

        internal Scene(Host.SceneData data)
        {
            this.data = data;
        }

        public string name { get { return data.name; } }
        public int buildIndex { get { return data.buildIndex; } }
        public bool isLoaded { get { return data.isLoaded; } }
    }

    /// <summary>A load or unload asked for inside a frame takes effect at its end.</summary>
    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(Host.activeScene);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Host.Load(Host.FindScene(sceneName), mode);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Host.Load(Host.FindScene(sceneBuildIndex), mode);
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Host.Unload(Host.FindScene(sceneName));
            return new AsyncOperation();
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}
