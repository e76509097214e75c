// Stand-in of the Unity engine, host/player part: the frame loop the Player (or a test) drives. Not a Unity API.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Runs frames the way the Unity player does: pending Start, FixedUpdate, Update, Invoke, coroutines,
    /// pending Start, LateUpdate, end-of-frame yields, then deferred Destroy. Single-threaded: call from one thread only.
    /// </summary>
    public static class PlayerLoop
    {
        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<Object> s_destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<float, Object>> s_timedDestroy = new List<KeyValuePair<float, Object>>();
        static readonly List<Action> s_nextFrame = new List<Action>();
        static float s_fixedAccum;

        /// <summary>Called once per frame, after the scripts' Update and before LateUpdate (e.g. for a tween system).</summary>
        public static event Action onUpdate;

        internal static void Register(GameObject go) { s_objects.Add(go); }
        internal static void Unregister(GameObject go) { s_objects.Remove(go); }
        internal static IEnumerable<GameObject> AllGameObjects() { return s_objects.Where(g => !g.m_destroyed).ToArray(); }
        internal static void QueueStart(MonoBehaviour mb) { s_startQueue.Add(mb); }
        internal static void QueueDestroy(Object o) { s_destroyQueue.Add(o); }
        internal static void DestroyLater(Object o, float t) { s_timedDestroy.Add(new KeyValuePair<float, Object>(Time.time + t, o)); }

        /// <summary>Every live root object (no parent).</summary>
        public static GameObject[] RootObjects() { return s_objects.Where(g => !g.m_destroyed && g.m_transform.m_parent == null).ToArray(); }

        /// <summary>Runs one frame of deltaSeconds of real time.</summary>
        public static void RunFrame(float deltaSeconds)
        {
            Time.Advance(deltaSeconds);

            Action[] posted;
            lock (s_nextFrame) { posted = s_nextFrame.ToArray(); s_nextFrame.Clear(); }
            foreach (Action a in posted)
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            SceneManager.ProcessPending();
            RunStarts();

            foreach (var kv in s_timedDestroy.ToArray())
                if (Time.time >= kv.Key) { s_timedDestroy.Remove(kv); Object.Destroy(kv.Value); }

            s_fixedAccum += Time.deltaTime;
            int steps = 0;
            while (s_fixedAccum >= Time.fixedDeltaTime && steps < 5)
            {
                s_fixedAccum -= Time.fixedDeltaTime; steps++;
                Call("FixedUpdate");
                Coroutines.Resume(Coroutine.Wait.Fixed);
            }
            if (steps == 5) s_fixedAccum = 0f;

            Call("Update");
            Invoker.Run();
            Coroutines.Resume(Coroutine.Wait.Frame);
            AI.NavMeshAgent.StepAll(Time.deltaTime);
            Animator.StepAll(Time.deltaTime);
            onUpdate?.Invoke();
            RunStarts();   // objects made during Update start before LateUpdate
            Call("LateUpdate");
            Coroutines.Resume(Coroutine.Wait.EndOfFrame);
            FlushDestroy();
        }

        internal static void RunStarts()
        {
            for (int guard = 0; guard < 100 && s_startQueue.Count > 0; guard++)
            {
                MonoBehaviour[] batch = s_startQueue.ToArray();
                bool any = false;
                foreach (MonoBehaviour mb in batch)
                {
                    if (mb.m_destroyed) { s_startQueue.Remove(mb); continue; }
                    if (!mb.isActiveAndEnabled || mb.m_started) { if (mb.m_started) s_startQueue.Remove(mb); continue; }
                    s_startQueue.Remove(mb);
                    mb.m_started = true; mb.m_startQueued = false; any = true;
                    object r = Lifecycle.Message(mb, "Start");
                    if (r is System.Collections.IEnumerator e && !mb.m_destroyed && mb.isActiveAndEnabled) Coroutines.Start(mb, e, "Start");
                }
                if (!any) break;
            }
        }

        static void Call(string message)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.m_destroyed || !go.m_activeInHierarchy) continue;
                foreach (Component c in go.m_components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || !mb.m_started || !mb.m_enabled || mb.m_destroyed) continue;
                    if (!go.m_activeInHierarchy) break;
                    Lifecycle.Message(mb, message);
                }
            }
        }

        internal static void FlushDestroy()
        {
            while (s_destroyQueue.Count > 0)
            {
                Object[] batch = s_destroyQueue.ToArray();
                s_destroyQueue.Clear();
                foreach (Object o in batch) if (!o.m_destroyed) o.DestroyNow();
            }
        }

        /// <summary>Destroys every object not kept with DontDestroyOnLoad (scene change).</summary>
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in RootObjects())
                if (!go.m_dontDestroy) go.DestroyNow();
        }

        /// <summary>Sends OnApplicationQuit to every script, then destroys every object (OnDisable, OnDestroy), the scene's before the kept ones, as the player does on exit (Application.Quit / host exit).</summary>
        public static void Quit()
        {
            foreach (GameObject go in AllGameObjects())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_destroyed) Lifecycle.Message(mb, "OnApplicationQuit");
            // the scene's objects first, those kept across scenes (the managers) last
            foreach (GameObject go in RootObjects().OrderBy(g => g.m_dontDestroy)) if (!go.m_destroyed) go.DestroyNow();
            FlushDestroy();
        }

        /// <summary>Sends OnApplicationPause(paused) and OnApplicationFocus(!paused) to every active script (the app goes to / comes from the background).</summary>
        public static void Pause(bool paused)
        {
            foreach (GameObject go in AllGameObjects())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.isActiveAndEnabled)
                    {
                        Lifecycle.Call(mb, "OnApplicationPause", paused, false);
                        Lifecycle.Call(mb, "OnApplicationFocus", !paused, false);
                    }
        }

        /// <summary>Clears every object, queue, timer and clock (between tests).</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects.ToArray()) { go.m_destroyed = true; foreach (Component c in go.m_components) c.m_destroyed = true; }
            s_objects.Clear();
            s_startQueue.Clear();
            s_destroyQueue.Clear();
            s_timedDestroy.Clear();
            lock (s_nextFrame) s_nextFrame.Clear();
            s_fixedAccum = 0f;
            onUpdate = null;
            Coroutines.Clear();
            Invoker.Clear();
            AI.NavMeshAgent.Clear();
            Animator.Clear();
            Resources.Clear();
            Time.ResetClock();
            SceneManager.ResetState();
            Camera.s_main = null;
        }
    }
}
