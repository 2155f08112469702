// Stand-in for Unity's coroutines and yield instructions: null (next frame), WaitForSeconds (scaled time),
// WaitForSecondsRealtime, WaitForEndOfFrame, WaitForFixedUpdate, WaitUntil/WaitWhile, nested IEnumerators,
// other Coroutines and AsyncOperations. The first step runs at once, as StartCoroutine does in Unity.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; stack.Clear(); }

        internal bool ReadyIn(Player.Phase phase)
        {
            switch (waitingOn)
            {
                case null: return phase == Player.Phase.Update;
                case WaitForEndOfFrame _: return phase == Player.Phase.EndOfFrame;
                case WaitForFixedUpdate _: return phase == Player.Phase.FixedUpdate;
                case WaitForSeconds _: return phase == Player.Phase.Update && Time.time >= resumeAt - 1e-5f;
                case Coroutine other: return phase == Player.Phase.Update && other.done;
                case AsyncOperation op: return phase == Player.Phase.Update && op.isDone;
                case CustomYieldInstruction custom: return phase == Player.Phase.Update && !custom.keepWaiting;
                default: return phase == Player.Phase.Update;
            }
        }

        internal void Step()
        {
            waitingOn = null;
            while (!done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Player.Report(e);
                    Stop();
                    return;
                }
                if (!moved)
                {
                    stack.Pop();
                    continue;
                }
                object current = top.Current;
                switch (current)
                {
                    case CustomYieldInstruction custom:
                        if (!custom.keepWaiting) continue;
                        waitingOn = custom;
                        return;
                    case IEnumerator nested:
                        stack.Push(nested);
                        continue;
                    case WaitForSeconds w:
                        resumeAt = Time.time + w.seconds;
                        waitingOn = w;
                        return;
                    case Coroutine other:
                        if (other.done) continue;
                        waitingOn = other;
                        return;
                    default:
                        waitingOn = current;
                        return;
                }
            }
            done = true;
        }
    }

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
        public void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        public float waitTime { get; set; }
        float? until;
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until == null) until = Time.realtimeSinceStartup + waitTime;
                if (Time.realtimeSinceStartup < until - 1e-5f) return true;
                until = null;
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
        bool finished;
        public bool isDone => finished;
        /// <summary>
        /// progress is only 0 or 1 here, flipping when Finish runs; Unity reports values in
        /// between, with a scene load holding at 0.9 while scene activation is held back.
        /// </summary>
        public float progress => finished ? 1f : 0f;
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;

        internal void Finish()
        {
            if (finished) return;
            finished = true;
            completed?.Invoke(this);
        }
    }
}
