// Engine stand-in: coroutines and their yield instructions. A coroutine runs at once to its first
// yield, then resumes after Update each frame as its instruction allows: null or a number (next frame),
// WaitForSeconds, WaitUntil and other CustomYieldInstructions (WWW), WaitForEndOfFrame, a Coroutine
// (when it ends), an AsyncOperation (when done), or a nested IEnumerator (run in place).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        private readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting { get { return !predicate(); } }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
        internal float _progress;
        public bool isDone { get { return IsDoneNow(); } }
        public float progress { get { return isDone ? 1f : _progress; } }
        public bool allowSceneActivation { get; set; } = true;
        internal virtual bool IsDoneNow() { return done; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }
    }

    internal static class Coroutines
    {
        private static List<Coroutine> running = new List<Coroutine>();

        internal static void Reset() { running = new List<Coroutine>(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine(owner, routine);
            running.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(Coroutine c) { c.done = true; running.Remove(c); }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine c in running.ToArray())
                if (ReferenceEquals(c.owner, owner)) Stop(c);
        }

        /// <summary>Resumes each coroutine whose instruction allows it; endOfFrame picks the
        /// WaitForEndOfFrame ones.</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine c in running.ToArray())
            {
                if (c.done) continue;
                if (!c.owner.IsAlive || !c.owner.gameObject.activeInHierarchy) { Stop(c); continue; }
                if ((c.waitingOn is WaitForEndOfFrame) != endOfFrame) continue;
                if (Ready(c)) Advance(c);
            }
        }

        private static bool Ready(Coroutine c)
        {
            object w = c.waitingOn;
            if (w is WaitForSeconds) return Time.time >= c.resumeAt;
            if (w is CustomYieldInstruction y) return !y.keepWaiting;
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return true;
        }

        private static void Advance(Coroutine c)
        {
            while (c.stack.Count > 0)
            {
                IEnumerator top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(c);
                    return;
                }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.stack.Push(nested); continue; }
                c.waitingOn = y;
                // Time.time grows by Time.Step each frame (EngineHost.Step), not by real time, so
                // the wait ends on the first frame whose Time.time reaches resumeAt.
                if (y is WaitForSeconds s) c.resumeAt = Time.time + s.seconds;
                return;
            }
            c.done = true;
            running.Remove(c);
        }
    }
}
