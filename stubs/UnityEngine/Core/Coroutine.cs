// Plain stand-in for Unity's engine part: coroutines and their yield instructions.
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

    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        public bool isDone { get { return done; } internal set { done = value; } }
    }

    public sealed class Coroutine : YieldInstruction
    {
        static readonly List<Coroutine> all = new List<Coroutine>();
        readonly MonoBehaviour owner;
        readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        float waitUntil;
        int steppedFrame;
        internal bool done;

        Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.destroyed || !owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine);
            all.Add(co);
            co.Advance();
            return co;
        }

        internal void Stop()
        {
            done = true;
            all.Remove(this);
        }

        internal static void StopAll(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.owner == (object)owner && (routine == null || co.root == routine)) co.Stop();
            }
        }

        internal static void Clear() { all.Clear(); }

        bool Ready()
        {
            if (steppedFrame == Time.frameCount) return false;
            if (wait is WaitForSeconds) return Time.time >= waitUntil;
            if (wait is AsyncOperation op) return op.isDone;
            if (wait is Coroutine c) return c.done;
            // Any other yielded object resumes on the next frame, like null; Unity gives
            // WaitForEndOfFrame and WaitForFixedUpdate their own timing.
            return true;
        }

        internal static void RunAll()
        {
            foreach (Coroutine co in all.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.Stop(); continue; }
                if (co.Ready()) co.Advance();
            }
        }

        void Advance()
        {
            steppedFrame = Time.frameCount;
            wait = null;
            while (!done)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) Stop();
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
        }
    }
}
