// Stand-in for UnityEngine.SceneManagement: the host's build list, LoadScene by name or index at
// frame end, the active scene and the sceneLoaded event.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Each load request is checked against Engine.BuildList and passed to Engine.RequestLoad.
    /// sceneLoaded always reports Single, whatever the request.
    /// </summary>
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public struct Scene
    {
        private readonly int handle;

        internal Scene(int handle)
        {
            this.handle = handle;
        }

        public string name => Engine.Scenes.TryGetValue(handle, out var s) ? s.name : null;
        public int buildIndex => Engine.Scenes.TryGetValue(handle, out var s) ? s.buildIndex : -1;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void Reset() => sceneLoaded = null;

        internal static void RaiseLoaded(Scene scene) => sceneLoaded?.Invoke(scene, LoadSceneMode.Single);

        public static Scene GetActiveScene() => new Scene(Engine.ActiveHandle);

        public static void LoadScene(int sceneBuildIndex)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= Engine.BuildList.Count)
            {
                Debug.LogError("Cannot load scene: Invalid scene build index " + sceneBuildIndex);
                return;
            }
            Engine.RequestLoad(sceneBuildIndex);
        }

        public static void LoadScene(string sceneName)
        {
            int index = Engine.BuildList.FindIndex(s => s.name == sceneName);
            if (index < 0)
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.RequestLoad(index);
        }
    }
}
