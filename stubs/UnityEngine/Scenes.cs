// Stand-in for the game engine (UnityEngine): scene loading (scenes are built by the host in sceneLoaded).
using UnityEngine.Events;

namespace UnityEngine.SceneManagement {
    public struct Scene {
        internal string n;
        public string name => n;
        public bool isLoaded => n != null;
        public bool IsValid() => n != null;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager {
        static string active = "";
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => new Scene { n = active };

        // In a frame the load happens at the end of that frame; outside a frame (a host or test) at once.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode) { if (Engine.inStep) Engine.pendingScene = sceneName; else Apply(sceneName); }

        internal static void Apply(string sceneName) {
            foreach (var g in Engine.objects.ToArray()) if (!g.destroyed && g.transform.parentT == null && !g.dontDestroy) Engine.DestroyNow(g);
            Engine.pendingDestroy.RemoveAll(p => p.obj.destroyed);
            active = sceneName;
            var s = GetActiveScene();
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> h in sceneLoaded.GetInvocationList())
                    try { h(s, LoadSceneMode.Single); } catch (System.Exception e) { Engine.Report(e); }
        }

        internal static void Reset() { active = ""; sceneLoaded = null; }
    }
}
