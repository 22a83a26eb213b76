// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes built by host-registered code, loaded at the start of the next frame.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    internal sealed class SceneData
    {
        internal string name, path;
        internal int buildIndex = -1;
        internal bool isLoaded;
        internal Action build;
    }

    public struct Scene
    {
        internal readonly SceneData d;
        internal Scene(SceneData d) { this.d = d; }
        public string name => d?.name;
        public string path => d?.path;
        public int buildIndex => d?.buildIndex ?? -1;
        public bool isLoaded => d != null && d.isLoaded;
        public static bool operator ==(Scene a, Scene b) => a.d == b.d;
        public static bool operator !=(Scene a, Scene b) => a.d != b.d;
        public override bool Equals(object o) => o is Scene s && s.d == d;
        public override int GetHashCode() => d?.GetHashCode() ?? 0;
    }

    public static class SceneManager
    {
        internal static readonly List<SceneData> registry = new List<SceneData>();
        static readonly List<(SceneData s, AsyncOperation op)> pending = new List<(SceneData, AsyncOperation)>();
        public static event Action<Scene, Scene> activeSceneChanged;

        internal static void Clear() { registry.Clear(); pending.Clear(); activeSceneChanged = null; }

        public static Scene GetActiveScene() => new Scene(Engine.active);
        public static void LoadScene(int sceneBuildIndex) => Queue(Find(sceneBuildIndex), null);
        public static void LoadScene(string sceneName) => Queue(Find(sceneName, true), null);
        /// <summary>
        /// Unity spreads an async load over frames; here it is built in one go at the next frame
        /// start, as LoadScene is.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Queue(Find(sceneBuildIndex), new AsyncOperation());
        public static AsyncOperation LoadSceneAsync(string sceneName) => Queue(Find(sceneName, true), new AsyncOperation());

        static AsyncOperation Queue(SceneData s, AsyncOperation op)
        {
            if (s == null) return null;
            pending.Add((s, op));
            return op;
        }

        static SceneData Find(int i)
        {
            var s = registry.Find(r => r.buildIndex == i && i >= 0);
            if (s == null) Debug.LogError("Scene with build index: " + i + " couldn't be loaded because it has not been added to the build settings.");
            return s;
        }

        internal static SceneData Find(string n, bool needBundle)
        {
            var s = registry.Find(r => r.path == n || r.name == n);
            if (s != null && s.buildIndex < 0 && needBundle && !AssetBundle.HasScene(s)) s = null;
            if (s == null) Debug.LogError("Scene '" + n + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return s;
        }

        internal static void ApplyPending()
        {
            foreach (var p in pending.ToList())
            {
                pending.Remove(p);
                Load(p.s);
                p.op?.SetDone();
            }
        }

        internal static void Load(SceneData reg)
        {
            var old = Engine.active;
            foreach (var g in Engine.gos.ToList())
                if (g.sceneData == old && g.transform.parent == null) Engine.Kill(g);
            old.isLoaded = false;
            var s = new SceneData { name = reg.name, path = reg.path, buildIndex = reg.buildIndex, isLoaded = true };
            // As in Unity's single-mode load, the new scene is already the active one during its Awake/OnEnable.
            Engine.loading = Engine.active = s;
            try { Engine.Build(s, reg.build ?? (() => { })); }
            finally { Engine.loading = null; }
            Time.timeSinceLevelLoad = 0;
            Raise(activeSceneChanged, new object[] { new Scene(old), new Scene(s) });
        }

        static void Raise(Delegate d, object[] args)
        {
            if (d == null) return;
            foreach (var h in d.GetInvocationList())
                try { h.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}
