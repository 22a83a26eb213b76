// Stand-in for UnityEngine.Events (Unity engine): UnityEvent listener lists for running the game's scripts off-engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public abstract class UnityEventBase
    {
        readonly List<Delegate> calls = new List<Delegate>();
        protected void Add(Delegate call) { if (call != null) calls.Add(call); }
        protected void Remove(Delegate call) => calls.RemoveAll(c => c.Equals(call));
        protected Delegate[] Calls => calls.ToArray();

        // Listeners act as persistent ones: a clone's listeners call the same method on the remapped target.
        internal UnityEventBase CloneWithRemap(Func<object, object> remap)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (var d in calls)
            {
                var t = d.Target == null ? null : remap(d.Target);
                e.calls.Add(t == null || ReferenceEquals(t, d.Target) ? d : Delegate.CreateDelegate(d.GetType(), t, d.Method));
            }
            return e;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => Add(call);
        public void RemoveListener(UnityAction call) => Remove(call);
        public void Invoke() { foreach (UnityAction a in Calls) a(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => Add(call);
        public void RemoveListener(UnityAction<T0> call) => Remove(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in Calls) a(arg0); }
    }
}
