/*
 * Exercises shared extension and helper methods. It covers byte-size text, classifying scenes by
 * name, recursive child lookup and clearing, and the random and average vector helpers. It also
 * covers shuffling, reflection-based subclass discovery, background texture creation, string
 * normalisation, and copying a serializable dictionary with Instantiate.
 */
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
namespace Game.Tests
{
    public class Dict : MonoBehaviour { public SerializableDictionary<string, int> d = new SerializableDictionary<string, int>(); }

    public class UtilityTests : GameTest
    {
        /// <summary>
        /// Registers an empty scene under the name, loads it and steps one frame so it becomes the
        /// active scene.
        /// </summary>
        static Scene S(string name) { Host.RegisterScene(name, () => { }); Host.LoadScene(name); Host.Step(); return SceneManager.GetActiveScene(); }

        [Fact]
        public void J34_Utilities()
        {
            // Worked values: 1536 bytes gives 1.5 KB, 3145728 gives exactly 3 MB with no decimal,
            // and -2048 keeps its sign as -2 KB.
            Assert.Equal(new[] { "512 B", "1.5 KB", "3 MB", "2.5 GB", "-2 KB" }, new long[] { 512, 1536, 3145728, 2684354560, -2048 }.Select(b => b.GetBytesReadable()));
            // A path with a .unity suffix still yields episode 12; a name with no episode number,
            // such as Login, gives 0.
            var e12 = S("Assets/T4E12.unity");
            Assert.Equal(12, e12.EpisodeID());
            Assert.True(e12.isEpisode());
            Assert.Equal(7, S("T4E7").EpisodeID());
            Assert.Equal(0, S("Login").EpisodeID());
            Assert.True(SceneManager.GetActiveScene().isLogin());
            Assert.False(SceneManager.GetActiveScene().isEpisode());
            Assert.True(S("Map").isMap());
            Assert.True(S("T4_Intro").isIntro());

            GameObject root = null, deep = null;
            Host.Build(() =>
            {
                root = Build.Go("root");
                Build.Go("a", root.transform);
                var b = Build.Go("b", root.transform);
                deep = Build.Go("x", Build.Go("c", b.transform).transform);
                Build.Go("x", root.transform);
            });
            // Starting at b, the search finds the x nested under c.
            Assert.Same(deep.transform, root.transform.GetChild(1).FindRecursively("x"));
            // From root, the nested x under b wins over the direct child x added later, so the
            // search goes depth-first in child order; matching is case-sensitive.
            Assert.Same(root.transform.GetChild(1).GetChild(0).GetChild(0), root.transform.FindRecursively("x"));
            Assert.Null(root.transform.FindRecursively("X"));
            // Clear returns the same transform for chaining. The children disappear only after the
            // next frame, because Unity defers object destruction.
            Assert.Same(root.transform, root.transform.Clear());
            Host.Step();
            Assert.Equal(0, root.transform.childCount);
            var arr = new Object[] { new GameObject("g"), null };
            // ClearArray returns null, accepts a null slot, and leaves the former GameObject entry
            // comparing equal to null.
            Assert.Null(arr.ClearArray());
            Assert.True(arr[0] == null);

            var v = Helper.Vector3Random(new Vector3(1, 2, 3), new Vector3(2, 4, 6));
            Assert.InRange(v.x, 1, 2); Assert.InRange(v.y, 2, 4); Assert.InRange(v.z, 3, 6);
            Assert.Equal(new Vector3(1.5f, 3, 4.5f), Helper.Vector3Average(new Vector3(1, 2, 3), new Vector3(2, 4, 6)));
            var list = Enumerable.Range(0, 50).ToList();
            Assert.Contains(list.GetRandom(), list);
            // Sorting the shuffled list gives back the original, so a shuffle keeps each element
            // exactly once.
            Assert.Equal(list, Helper.Shuffle(list).OrderBy(i => i));
            Assert.Contains(typeof(Flix), typeof(InteractableBase).GetAllSubClasses());
            // Subclass discovery leaves out the base type itself and also finds the types that
            // implement an interface.
            Assert.DoesNotContain(typeof(InteractableBase), typeof(InteractableBase).GetAllSubClasses());
            Assert.Equal(new[] { "LeverState", "StateMachineInteractable", "StateResolverWrapper" }, typeof(Teldavia.Challenge.IStateResolver).GetAllSubClasses().Select(t => t.Name).OrderBy(n => n));
            var tex = Helper.MakeBGTex(Color.red);
            Assert.Equal((2, 2), (tex.width, tex.height));
            Assert.Equal(Color.red, tex.GetPixel(1, 1));

            Assert.Equal("OLA MUNDO", "  olá,  mundo! ".Process(true, true, true, true));
            // The two spaces left around the removed comma are kept.
            Assert.Equal("A  B", "a , b".Process(true, true, true, false));
            // With all four flags off, the input comes back unchanged.
            Assert.Equal("  olá,  mundo! ", "  olá,  mundo! ".Process(false, false, false, false));
            // With only the second flag, outer spaces are trimmed and inner runs collapse to one,
            // while the accent and punctuation stay.
            Assert.Equal("olá mundo!", "  olá   mundo! ".Process(false, true, false, false));

            Dict dict = null;
            Host.Build(() => dict = Build.Add<Dict>("dict"));
            dict.d["um"] = 1; dict.d["dois"] = 2;
            // Instantiate clones serialized fields, so this checks that the entries come through
            // into a separate dictionary.
            var copy = Object.Instantiate(dict);
            Assert.Equal(dict.d.OrderBy(p => p.Key), copy.d.OrderBy(p => p.Key));
            Assert.NotSame(dict.d, copy.d);
        }
    }
}
