// Part of the engine stand-in: UnityEngine.SceneManagement. Scenes are not written: loading a
// scene ends the current one (all but DontDestroyOnLoad objects) and asks the host's scene table
// (SceneManager.Builder, set by stubs/Player) to build the named one.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's scene table: builds the root objects of the named scene.</summary>
        public static Action<string> Builder { get; set; }

        /// <summary>Ends the current scene and builds the named one, now.</summary>
        public static void LoadScene(string sceneName)
        {
            foreach (var root in EngineLoop.Roots.ToList())
            {
                if (!root._dontDestroyOnLoad) EngineLoop.DestroyNow(root);
            }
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
