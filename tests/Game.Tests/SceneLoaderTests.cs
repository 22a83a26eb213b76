/*
 * Checks the scene loader's move from the login scene to the map. A component writes its lifecycle
 * callbacks into one static list. The loader's pre-load event and Unity's active-scene event write
 * into the same list, so one assertion fixes the whole order. The test then checks that the loader
 * survives the change, that a throwing listener is reported, and that the music changes.
 */
using System.Collections.Generic;
using Teldavia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
namespace Game.Tests
{
    public class Recorder : MonoBehaviour
    {
        /// <summary>
        /// Static, so objects in both scenes write to one list; it is cleared before setup and
        /// again before the load.
        /// </summary>
        public static List<string> Log = new List<string>();
        void Awake() => Log.Add("Awake " + gameObject.scene.name);
        void OnDestroy() => Log.Add("OnDestroy " + name);
        void Start() => Log.Add("Start");
        /// <summary>
        /// Adds only one entry however many frames run, which keeps the expected sequence fixed.
        /// </summary>
        void Update() { if (!Log.Contains("Update")) Log.Add("Update"); }
    }

    public class SceneLoaderTests : GameTest
    {
        [Fact]
        public void SceneChange_LoadMap()
        {
            Recorder.Log.Clear();
            Rig.Scenes(() => new GameObject("LoginThing").AddComponent<Recorder>(), () => new GameObject("MapThing").AddComponent<Recorder>());
            var loader = Object.FindObjectOfType<SceneLoader>();
            Host.Run(1);
            var bgm = Rig.Src("_bgmAS");
            Assert.True(bgm.isPlaying);
            loader.BeforeLoadScene += () => Recorder.Log.Add("BeforeLoadScene " + SceneManager.GetActiveScene().name);
            SceneManager.activeSceneChanged += (a, b) => Recorder.Log.Add("activeSceneChanged " + b.name);
            // Registered after the logging listener; the full sequence still runs, and the
            // exception shows up in Host.Errors.
            loader.BeforeLoadScene += () => throw new System.Exception("listener");
            Recorder.Log.Clear();
            loader.LoadMap();
            Host.Run(0.4f);
            Assert.Equal(new[] { "BeforeLoadScene Login", "OnDestroy LoginThing", "Awake Map", "activeSceneChanged Map", "Start", "Update" }, Recorder.Log);
            Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
            // The loader found after the change is the same instance, so it survived the scene
            // switch.
            Assert.Same(loader, Object.FindObjectOfType<SceneLoader>());
            Host.Run(0.4f);
            Assert.Equal((Rig.Clip(SFX.TRACK_MAP), true), (bgm.clip, bgm.isPlaying));

            Assert.Contains(Host.Errors, e => e.Contains("listener"));
        }
    }
}
