// Part of the engine stand-in: UnityEngine.SceneManagement. Scenes are not written: loading a
// scene ends the current one (all but DontDestroyOnLoad objects) and asks the host's scene table
// (SceneManager.Builder, set by stubs/Player) to build the named one.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded => true;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive,
    }

    public static class SceneManager
    {
        private static string _active = string.Empty;

        /// <summary>The host's scene table: builds the root objects of the named scene.</summary>
        public static Action<string> Builder { get; set; }

        public static Scene GetActiveScene() => new Scene { name = _active };

        /// <summary>Ends the current scene and builds the named one, now.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var root in EngineLoop.Roots.ToList())
            {
                if (!root._dontDestroyOnLoad) EngineLoop.DestroyNow(root);
            }
            _active = sceneName;
            if (Builder == null) throw new InvalidOperationException("No scene table to build '" + sceneName + "' from.");
            Builder(sceneName);
        }

        /// <summary>The load happens on the next frame; the operation is done once it has.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            EngineLoop.Post(() =>
            {
                operation.progress = 0.9f;
                LoadScene(sceneName);
                operation.progress = 1f;
                operation.isDone = true;
            });
            return operation;
        }
    }
}
