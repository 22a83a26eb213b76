// Not part of Unity: the host API with which a program or test plays the engine's part (frame loop, scenes, assets, input, reset).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        static readonly List<Action> resetters = new List<Action>();
        public static bool Quiet { get; set; }
        public static bool QuitRequested { get; internal set; }
        public static readonly List<string> Errors = new List<string>();

        public static string DataPath
        {
            get => Application.persistentDataPath;
            set { Directory.CreateDirectory(value); Application.persistentDataPath = value; PlayerPrefs.Clear(); }
        }

        public static void AddTicker(Action<float> tick) => Engine.tickers.Add(tick);
        public static void AddResetter(Action reset) => resetters.Add(reset);

        public static void RegisterScene(string name, int buildIndex, Action build) =>
            SceneManager.registry.Add(new SceneData { name = name, path = "Assets/Scenes/" + name + ".unity", buildIndex = buildIndex, build = build });
        public static void RegisterScene(string path, Action build) =>
            SceneManager.registry.Add(new SceneData { name = Path.GetFileNameWithoutExtension(path), path = path, build = build });
        public static void LoadScene(string nameOrPath)
        {
            var s = SceneManager.Find(nameOrPath, false) ?? throw new ArgumentException("No scene registered as " + nameOrPath);
            SceneManager.Load(s);
        }
        public static void Build(Action build) => Engine.Build(Engine.Cur, build);
        public static GameObject Prefab(Func<GameObject> build)
        {
            GameObject g = null;
            Engine.Build(null, () => g = build());
            return g;
        }
        public static GameObject Prefab(string name, Action<GameObject> build = null) =>
            Prefab(() => { var g = new GameObject(name); build?.Invoke(g); return g; });
        public static void RegisterResource(string path, Object asset) => Resources.registered.Add((path, asset));

        public static void PressKey(KeyCode key) => Input.Press(key);
        public static void Step(float dt = 1 / 30f) => Engine.Frame(dt);
        public static void Run(float seconds, float dt = 1 / 30f)
        {
            for (float t = 0; t < seconds - 1e-4f && !QuitRequested; t += dt) Step(dt);
        }
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 10, float dt = 1 / 30f)
        {
            for (float t = 0; ; t += dt)
            {
                if (condition()) return true;
                if (t >= maxSeconds - 1e-4f || QuitRequested) return false;
                Step(dt);
            }
        }

        public static void Reset()
        {
            Engine.Clear(); SceneManager.Clear(); Resources.Clear(); AssetBundle.Clear();
            Time.Clear(); Input.Clear(); PlayerPrefs.Clear(); Screen.Clear(); QualitySettings.Clear();
            QuitRequested = false; Errors.Clear();
            foreach (var r in resetters) r();
        }
    }
}
