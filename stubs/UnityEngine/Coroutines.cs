// Stand-in of the Unity engine: coroutines, yield instructions and Invoke timers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Routine, Async }
        internal MonoBehaviour m_owner;
        internal readonly Stack<IEnumerator> m_stack = new Stack<IEnumerator>();
        internal IEnumerator m_root;
        internal string m_name;
        internal bool m_done;
        internal Wait m_wait;
        internal float m_until;
        internal object m_on;
        internal int m_stepFrame = -1;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>A yield that waits while keepWaiting is true (checked once a frame).</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitUntil(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return !m_predicate(); } }
    }
    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_predicate;
        public WaitWhile(Func<bool> predicate) { m_predicate = predicate; }
        public override bool keepWaiting { get { return m_predicate(); } }
    }

    /// <summary>Loading operation; done when its work completed.</summary>
    public class AsyncOperation : YieldInstruction
    {
        internal bool m_done;
        public bool isDone { get { return m_done; } }
        /// <summary>
        /// The flag is only stored, and isDone does not depend on it. With it false, Unity holds a
        /// scene load at 0.9 progress with isDone false, but here isDone becomes true whenever
        /// Complete runs.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// A handler added after Complete has run is never called here, whereas Unity calls such a
        /// handler at once when it is registered.
        /// </summary>
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            if (m_done) return;
            m_done = true;
            completed?.Invoke(this);
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> s_all = new List<Coroutine>();

        internal static void Clear() { s_all.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_destroyed || !owner.m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine { m_owner = owner, m_root = routine, m_name = name };
            co.m_stack.Push(routine);
            s_all.Add(co);
            Step(co);
            return co;
        }

        /// <summary>Runs the coroutine until it yields something to wait on.</summary>
        static void Step(Coroutine co)
        {
            co.m_stepFrame = Time.frameCount;
            while (!co.m_done)
            {
                if (co.m_owner.m_destroyed) { Finish(co); return; }
                IEnumerator top = co.m_stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Finish(co); return; }
                if (co.m_done) return;   // stopped from inside
                if (!moved)
                {
                    co.m_stack.Pop();
                    if (co.m_stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object y = top.Current;
                if (top is CustomYieldInstruction) { co.m_wait = Coroutine.Wait.Frame; return; }
                switch (y)
                {
                    case IEnumerator e: co.m_stack.Push(e); continue;
                    case Coroutine c:
                        if (c.m_done) continue;
                        co.m_wait = Coroutine.Wait.Routine; co.m_on = c; return;
                    case WaitForSeconds w: co.m_wait = Coroutine.Wait.Seconds; co.m_until = Time.time + w.m_Seconds; return;
                    case WaitForEndOfFrame _: co.m_wait = Coroutine.Wait.EndOfFrame; return;
                    case WaitForFixedUpdate _: co.m_wait = Coroutine.Wait.Fixed; return;
                    case AsyncOperation a:
                        if (a.isDone) { co.m_wait = Coroutine.Wait.Frame; return; }
                        co.m_wait = Coroutine.Wait.Async; co.m_on = a; return;
                    default: co.m_wait = Coroutine.Wait.Frame; return;
                }
            }
        }

        static void Finish(Coroutine co)
        {
            co.m_done = true;
            co.m_stack.Clear();
            s_all.Remove(co);
        }

        /// <summary>Resumes the coroutines whose wait ended, for one phase of the frame.</summary>
        internal static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine co in s_all.ToArray())
            {
                if (co.m_done) continue;
                if (co.m_owner.m_destroyed) { Finish(co); continue; }
                bool ready;
                if (phase == Coroutine.Wait.EndOfFrame || phase == Coroutine.Wait.Fixed) ready = co.m_wait == phase;
                else
                {
                    if (co.m_stepFrame == Time.frameCount && co.m_wait != Coroutine.Wait.Routine) continue;
                    switch (co.m_wait)
                    {
                        case Coroutine.Wait.Frame: ready = true; break;
                        case Coroutine.Wait.Seconds: ready = Time.time >= co.m_until; break;
                        case Coroutine.Wait.Routine: ready = ((Coroutine)co.m_on).m_done; break;
                        case Coroutine.Wait.Async: ready = ((AsyncOperation)co.m_on).isDone; break;
                        default: ready = false; break;
                    }
                }
                if (ready) { co.m_on = null; Step(co); }
            }
        }

        internal static void Stop(MonoBehaviour owner, IEnumerator routine)
        {
            foreach (Coroutine co in s_all.ToArray()) if (co.m_owner == (object)owner && co.m_root == routine) Finish(co);
        }
        internal static void Stop(MonoBehaviour owner, Coroutine routine)
        {
            if (routine != null && routine.m_owner == (object)owner) Finish(routine);
        }
        internal static void StopByName(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in s_all.ToArray()) if (co.m_owner == (object)owner && co.m_name == name) Finish(co);
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_all.ToArray()) if (co.m_owner == (object)owner) Finish(co);
        }
    }

    internal static class Invoker
    {
        sealed class Entry { public MonoBehaviour owner; public string method; public float at; public float rate; }
        static readonly List<Entry> s_entries = new List<Entry>();

        internal static void Clear() { s_entries.Clear(); }

        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
        {
            s_entries.Add(new Entry { owner = owner, method = method, at = Time.time + Math.Max(0f, delay), rate = rate });
        }
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            s_entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method));
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
        {
            return s_entries.Exists(e => e.owner == (object)owner && (method == null || e.method == method));
        }

        internal static void Run()
        {
            foreach (Entry e in s_entries.ToArray())
            {
                if (!s_entries.Contains(e)) continue;
                if (e.owner.m_destroyed) { s_entries.Remove(e); continue; }
                if (Time.time < e.at) continue;
                if (e.rate > 0f) e.at += e.rate; else s_entries.Remove(e);
                Lifecycle.Call(e.owner, e.method, null, false);
            }
        }
    }
}
