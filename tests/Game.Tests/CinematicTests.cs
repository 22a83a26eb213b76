using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Example;
using Teldavia;
using Teldavia.Challenge;
using UnityEngine;
using UnityEngine.Events;
using Xunit;
using Object = UnityEngine.Object;
namespace Game.Tests
{
    public class CountRound : RoundBase { public int n; public override void ValidateRound() => n++; }

    public class CinematicTests : GameTest
    {
        static T A<T>(bool wait = false, float delay = 0) where T : ActionBase
        {
            var a = ScriptableObject.CreateInstance<T>();
            (a.waitFinish, a.delayBeforeExecution) = (wait, delay);
            return a;
        }
        static ActivateAction On(GameObject g, bool wait, float delay) { var a = A<ActivateAction>(wait, delay); (a.targets, a.setActive) = (new List<GameObject> { g }, true); return a; }
        static Cinematic Cine(params ActionBase[] actions) { var c = ScriptableObject.CreateInstance<Cinematic>(); c.actions = actions; return c; }

        [Fact]
        public void J22_Cinematics()
        {
            GameObject a = null, b = null, c = null; CinematicBehaviour cb = null; int calls = 0;
            Host.Build(() =>
            {
                a = Build.Go("a"); b = Build.Go("b"); c = Build.Go("c");
                foreach (var g in new[] { a, b, c }) g.SetActive(false);
                cb = Build.Add<CinematicBehaviour>("cb");
                var ev = A<BehaviourAction>();
                ev.monoBehaviour = new UnityEvent();
                ev.monoBehaviour.AddListener(() => calls++);
                (cb.playOnEnable, cb.cinematic) = (true, Cine(On(a, true, 1), null, On(b, false, 0.5f), ev, On(c, true, 0.2f)));
            });
            Host.Run(0.9f);
            Assert.Equal((false, 0), (a.activeSelf, calls));
            Host.Run(0.2f);
            Assert.Equal((true, false, 1), (a.activeSelf, b.activeSelf, calls));
            var d = new GameObject("d");
            d.SetActive(false);
            bool done = false;
            var mute = On(d, true, 0);
            mute.mute = true;
            Cine(mute, On(d, true, 0.2f)).Execute(cb, () => done = d.activeSelf);
            Host.Run(0.1f);
            Assert.Equal((false, false), (d.activeSelf, done));
            Host.Run(0.2f);
            Assert.Equal((true, true, true, false), (c.activeSelf, d.activeSelf, done, b.activeSelf));
            Host.Run(0.3f);
            Assert.True(b.activeSelf);

            a.SetActive(false);
            cb.gameObject.SetActive(false);
            cb.gameObject.SetActive(true);
            Host.Run(1.1f);
            Assert.Equal((true, 2), (a.activeSelf, calls));
            cb.playOnEnable = false;
            a.SetActive(false);
            cb.gameObject.SetActive(false); cb.gameObject.SetActive(true);
            Host.Run(1.1f);
            Assert.False(a.activeSelf);
            cb.Play();
            Host.Run(1.1f);
            Assert.Equal((true, 3), (a.activeSelf, calls));
        }

        [Fact]
        public void J22_DeepCloneCopies()
        {
            var missing = new List<string>();
            foreach (var t in typeof(ActionBase).GetAllSubClasses())
            {
                var a = (ActionBase)ScriptableObject.CreateInstance(t);
                var fields = t.GetFields().Where(f => !f.IsStatic && f.Name != "mute").ToList();
                foreach (var f in fields)
                {
                    var ft = f.FieldType;
                    var go = new GameObject();
                    f.SetValue(a, ft == typeof(bool) ? !(bool)f.GetValue(a) : ft == typeof(float) ? 2.5f : ft == typeof(int) ? 3 : ft == typeof(string) ? "x"
                        : ft.IsEnum ? Enum.GetValues(ft).GetValue(1) : ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform
                        : ft == typeof(AudioClip) ? AudioClip.Create("c", 1, 1, 1, false) : typeof(Component).IsAssignableFrom(ft) ? go.AddComponent(ft.IsAbstract ? typeof(CountRound) : ft)
                        : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 1) : Activator.CreateInstance(ft));
                    if (f.GetValue(a) is IList l && !ft.IsArray) l.Add(null);
                }
                var c = a.DeepClone();
                Assert.IsType(t, c);
                foreach (var f in fields)
                    if (!(f.GetValue(a) is IList x ? f.GetValue(c) is IList y && x.Cast<object>().SequenceEqual(y.Cast<object>()) : Equals(f.GetValue(a), f.GetValue(c))))
                        missing.Add(t.Name + "." + f.Name);
            }
            Assert.Empty(missing);
            Assert.Equal(2, Cine(A<ActivateAction>(), A<SoundAction>()).DeepClone().actions.Length);
        }
    }
}
