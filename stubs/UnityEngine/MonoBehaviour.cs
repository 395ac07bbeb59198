// Stand-in for Unity's UnityEngine.MonoBehaviour, coroutines and yield instructions (run by StandIn.Frame).
using System;
using System.Collections;
using System.Collections.Generic;
namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, onEnableSent, started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (go == null || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = this, root = routine };
            co.stack.Push(routine);
            StandIn.coroutines.Add(co);
            co.Step();
            return co;
        }
        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in StandIn.coroutines) if (c.owner == this && c.root == routine) c.done = true;
        }

        public void Invoke(string methodName, float time) => StandIn.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => StandIn.AddInvoke(this, methodName, time, repeatRate);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal float resumeAt = -1f;
        internal object waitFor;
        internal bool endOfFrame, done;
        internal int steppedFrame = -1;

        internal bool Ready => !done && Time.time + 1e-4f >= resumeAt
            && !(waitFor is Coroutine c && !c.done) && !(waitFor is AsyncOperation op && !op.isDone);

        internal void Step()
        {
            steppedFrame = StandIn.frame;
            resumeAt = -1f; waitFor = null; endOfFrame = false;
            while (!done)
            {
                if (owner == null || stack.Count == 0) { done = true; return; }
                var e = stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception ex) { StandIn.Report(ex, "coroutine of " + owner.GetType().Name); done = true; return; }
                if (!moved) { stack.Pop(); continue; }
                switch (e.Current)
                {
                    case WaitForSeconds w: resumeAt = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: resumeAt = Time.time + w.waitTime; return;
                    case WaitForEndOfFrame _: endOfFrame = true; return;
                    case Coroutine c: waitFor = c; return;
                    case AsyncOperation op: waitFor = op; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: return;
                }
            }
        }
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

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        /// <summary>
        /// Always false, so it never waits when enumerated on its own; the wait only happens
        /// through Coroutine.Step, which reads waitTime, while Unity's version keeps waiting until
        /// that much real time has passed.
        /// </summary>
        public override bool keepWaiting => false;
    }

    public class AsyncOperation : YieldInstruction
    {
        public virtual bool isDone => true;
        public event Action<AsyncOperation> completed;
        protected void InvokeCompleted() => completed?.Invoke(this);
    }

    // Stand-in for Unity's obsolete WWW: there is no network, so every download fails at once.
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public string url { get; }
        public WWW(string url) { this.url = url; }
        public bool isDone => true;
        public string error => "no network in the stand-in";
        public Texture2D texture => new Texture2D(2, 2);
        public override bool keepWaiting => false;
        public void Dispose() { }
    }
}
