// Stand-in for the game engine's scene management: a scene is built by the builder the host registered under its name.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }

        public int buildIndex { get; internal set; }

        /// <summary>
        /// A scene counts as loaded whenever it has a name. Unity instead reports whether the scene
        /// is really loaded.
        /// </summary>
        public bool isLoaded => name != null;

        public static bool operator ==(Scene a, Scene b) => a.name == b.name;

        public static bool operator !=(Scene a, Scene b) => a.name != b.name;

        public override bool Equals(object obj) => obj is Scene s && s == this;

        public override int GetHashCode() => name?.GetHashCode() ?? 0;
    }

    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        private static Scene active = new Scene { name = "Main", buildIndex = 0 };

        public static event Action<Scene, Scene> activeSceneChanged;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(int buildIndex) => LoadScene(Engine.SceneBuilders.Keys.ElementAtOrDefault(buildIndex) ?? buildIndex.ToString());

        /// <summary>Loads at the end of the current frame (at once outside a frame): destroys what is not kept, then builds the scene.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Engine.InFrame) Engine.PendingSceneLoad = () => Load(sceneName);
            else Load(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            LoadScene(sceneName);
            // The load finishes before this returns, and isDone is true at once. Unity's
            // LoadSceneAsync loads over later frames and starts out not done.
            return new AsyncOperation { isDone = true };
        }

        private static void Load(string sceneName)
        {
            foreach (GameObject go in Engine.LiveObjects().Where(g => g.transform.parent == null && !g.keepOnLoad)) Engine.DestroyNow(go);
            Scene old = active;
            active = new Scene { name = sceneName, buildIndex = Engine.SceneBuilders.Keys.ToList().IndexOf(sceneName) };
            activeSceneChanged?.Invoke(old, active);
            if (Engine.SceneBuilders.TryGetValue(sceneName, out Action build)) build();
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene { name = "Main", buildIndex = 0 };
            activeSceneChanged = null;
            sceneLoaded = null;
        }
    }
}
