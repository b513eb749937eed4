// Stand-in for Unity's coroutines and yield instructions: Coroutine, WaitForSeconds, WaitForEndOfFrame, CustomYieldInstruction, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    /// <summary>
    /// This has only isDone, whereas Unity's AsyncOperation also has progress, priority,
    /// allowSceneActivation and a completed event.
    /// </summary>
    public class AsyncOperation
    {
        internal bool done;
        public bool isDone { get { return done; } }
        internal void Complete() { done = true; }
    }

    public sealed class Coroutine
    {
        enum Wait { Frame, Seconds, EndOfFrame, Routine, Operation }

        internal static readonly List<Coroutine> all = new List<Coroutine>();
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        readonly MonoBehaviour owner;
        internal bool done;
        Wait wait;
        int readyFrame;
        double readyTime;
        Coroutine waitOn;
        AsyncOperation operation;

        Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine(owner, routine);
            all.Add(c);
            c.Step();
            return c;
        }

        internal void Stop() { done = true; stack.Clear(); }
        internal static void StopAll(MonoBehaviour owner) { foreach (Coroutine c in all) if (c.owner == (object)owner) c.Stop(); }

        bool OwnerAlive { get { return !owner.destroyed && owner.go != null && owner.go.activeInHierarchy; } }

        void Step()
        {
            while (!done)
            {
                if (!OwnerAlive) { Stop(); return; }
                IEnumerator top = stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (done) return;
                if (!moved)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object y = top.Current;
                switch (y)
                {
                    case null:
                        wait = Wait.Frame; readyFrame = Time.frameCount + 1; return;
                    case WaitForSeconds w:
                        wait = Wait.Seconds; readyTime = Time.timeD + w.m_Seconds; readyFrame = Time.frameCount + 1; return;
                    case WaitForEndOfFrame _:
                        wait = Wait.EndOfFrame; readyFrame = Loop.inFrame && !Loop.endOfFrame ? Time.frameCount : Time.frameCount + 1; return;
                    case Coroutine c:
                        if (c.done) continue;
                        wait = Wait.Routine; waitOn = c; return;
                    case AsyncOperation op:
                        if (op.isDone) continue;
                        wait = Wait.Operation; operation = op; return;
                    case IEnumerator e:
                        stack.Push(e); continue;
                    default:
                        wait = Wait.Frame; readyFrame = Time.frameCount + 1; return;
                }
            }
        }

        bool Ready(bool endOfFrame)
        {
            if (endOfFrame) return wait == Wait.EndOfFrame && Time.frameCount >= readyFrame;
            switch (wait)
            {
                case Wait.Frame: return Time.frameCount >= readyFrame;
                case Wait.Seconds: return Time.frameCount >= readyFrame && Time.timeD + 1e-6 >= readyTime;
                case Wait.Routine: return waitOn.done;
                case Wait.Operation: return operation.isDone;
                default: return false;
            }
        }

        internal static void RunPhase(bool endOfFrame)
        {
            foreach (Coroutine c in all.ToArray())
            {
                if (c.done) continue;
                if (!c.OwnerAlive) { c.Stop(); continue; }
                if (c.Ready(endOfFrame)) c.Step();
            }
            all.RemoveAll(c => c.done);
        }
    }
}
