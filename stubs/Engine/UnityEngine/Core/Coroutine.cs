// Stand-in for UnityEngine's coroutine and yield types (Unity engine): Coroutine, WaitForSeconds, WaitUntil, AsyncOperation and kin.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal string method;
        internal readonly List<IEnumerator> stack = new List<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> f;
        public WaitUntil(Func<bool> predicate) { f = predicate; }
        public override bool keepWaiting => !f();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> f;
        public WaitWhile(Func<bool> predicate) { f = predicate; }
        public override bool keepWaiting => f();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; protected internal set; }
        public float progress { get; protected internal set; }
        /// <summary>
        /// A handler added after SetDone is never called in this stub, whereas Unity calls it at
        /// once when the operation is already done.
        /// </summary>
        public event Action<AsyncOperation> completed;
        protected internal void SetDone()
        {
            isDone = true; progress = 1;
            completed?.Invoke(this);
        }
    }
}
