// Stand-in for Unity's coroutines (engine code): yield instructions and the scheduler the PlayerLoop stand-in drives.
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
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double end = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (end < 0) end = Time.unscaledTimeD + waitTime;
                if (Time.unscaledTimeD + 1e-9 < end) return true;
                end = -1;
                return false;
            }
        }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => !predicate();
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> predicate;
        public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
        public override bool keepWaiting => predicate();
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
        /// <summary>
        /// In this stub a handler added after Complete has run is never called, while Unity calls a
        /// handler added to an already completed operation at once.
        /// </summary>
        public event Action<AsyncOperation> completed;

        /// <summary>
        /// Complete does not look at allowSceneActivation. In Unity a scene load with it set to
        /// false stays at progress 0.9 and is not done until it is set back to true.
        /// </summary>
        internal void Complete()
        {
            isDone = true;
            progress = 1F;
            completed?.Invoke(this);
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        enum Wait { Frame, Seconds, EndOfFrame, FixedUpdate, Condition, Routine, Operation }

        static readonly List<Coroutine> running = new List<Coroutine>();
        static int fixedSteps;

        internal readonly MonoBehaviour owner;
        readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        Wait wait;
        int yieldFrame, yieldFixedStep;
        double until;
        object waitingOn;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        // The first step runs now, inside StartCoroutine.
        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            running.Add(c);
            c.Step();
            return c;
        }

        internal void Stop() => done = true;
        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (var c in running) if (c.owner == owner && c.root == routine) c.done = true;
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in running) if (ReferenceEquals(c.owner, owner)) c.done = true;
        }

        void Step()
        {
            while (!done)
            {
                var top = stack.Peek();
                try
                {
                    if (!top.MoveNext())
                    {
                        stack.Pop();
                        if (stack.Count == 0) done = true;
                        continue;
                    }
                }
                catch (Exception e)
                {
                    Debug.LogException(e, owner);
                    done = true;
                    return;
                }
                yieldFrame = Time.frameCount;
                yieldFixedStep = fixedSteps;
                waitingOn = top.Current;
                switch (top.Current)
                {
                    case WaitForSeconds w: wait = Wait.Seconds; until = Time.timeD + w.seconds; return;
                    case WaitForEndOfFrame _: wait = Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: wait = Wait.FixedUpdate; return;
                    case CustomYieldInstruction _: wait = Wait.Condition; return;
                    case Coroutine _: wait = Wait.Routine; return;
                    case AsyncOperation _: wait = Wait.Operation; return;
                    case IEnumerator nested: stack.Push(nested); continue;
                    default: wait = Wait.Frame; return;
                }
            }
        }

        bool Ready()
        {
            bool later = Time.frameCount > yieldFrame;
            switch (wait)
            {
                case Wait.Frame: return later;
                case Wait.Seconds: return later && Time.timeD + 1e-9 >= until;
                case Wait.Routine: return ((Coroutine)waitingOn).done;
                case Wait.Operation: return ((AsyncOperation)waitingOn).isDone;
                case Wait.Condition:
                    if (!later) return false;
                    try { return !((CustomYieldInstruction)waitingOn).keepWaiting; }
                    catch (Exception e) { Debug.LogException(e, owner); done = true; return false; }
                default: return false;
            }
        }

        static void Resume(Func<Coroutine, bool> ready)
        {
            foreach (var c in running.ToArray())
            {
                if (c.done) continue;
                if (Object.IsNull(c.owner) || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                if (ready(c)) c.Step();
            }
            running.RemoveAll(c => c.done);
        }

        internal static void ResumeAfterUpdate() => Resume(c => c.Ready());
        internal static void ResumeEndOfFrame() => Resume(c => c.wait == Wait.EndOfFrame);
        internal static void ResumeAfterFixedUpdate()
        {
            fixedSteps++;
            Resume(c => c.wait == Wait.FixedUpdate && fixedSteps > c.yieldFixedStep);
        }
    }
}
