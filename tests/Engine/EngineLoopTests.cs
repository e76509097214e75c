// Tests of the Unity engine stand-in rules the game scripts rely on (life cycle, coroutines, Destroy).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests.Engine
{
    /// <summary>Engine state is static: every test class driving the frame loop shares this collection.</summary>
    [CollectionDefinition("UnityEngine", DisableParallelization = true)]
    public class UnityEngineCollection { }

    /// <summary>
    /// Joining the shared collection keeps these tests from running at the same time as other
    /// classes that drive the static frame loop.
    /// </summary>
    [Collection("UnityEngine")]
    public class EngineLoopTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this resets the static engine state and
        /// the static Probe.Log before every test; without it, entries and objects from one test
        /// would leak into the next.
        /// </summary>
        public EngineLoopTests() { PlayerLoop.Reset(); Probe.Log.Clear(); }

        class Probe : MonoBehaviour
        {
            /// <summary>
            /// Static and shared by every Probe instance, so each test asserts on the whole
            /// sequence of calls in order.
            /// </summary>
            public static readonly List<string> Log = new List<string>();
            void Awake() { Log.Add("Awake"); }
            void OnEnable() { Log.Add("OnEnable"); }
            void Start() { Log.Add("Start"); }
            void Update() { Log.Add("Update"); }
            void LateUpdate() { Log.Add("LateUpdate"); }
            void OnDisable() { Log.Add("OnDisable"); }
            void OnDestroy() { Log.Add("OnDestroy"); }
        }

        class Runner : MonoBehaviour
        {
            public readonly List<string> Steps = new List<string>();
            /// <summary>
            /// Yields a WaitForSeconds and then a nested enumerator, so the test can check that
            /// Outer resumes only after Inner has run to its end.
            /// </summary>
            public IEnumerator Outer()
            {
                Steps.Add("begin");
                yield return new WaitForSeconds(1f);
                Steps.Add("after 1s");
                yield return Inner();
                Steps.Add("after inner");
            }
            IEnumerator Inner()
            {
                Steps.Add("inner");
                yield return null;
                Steps.Add("inner resumed");
            }
        }

        [Fact]
        public void AwakeAndOnEnableRunAtAddComponent_StartBeforeFirstUpdate_LateUpdateAfterUpdate()
        {
            var go = new GameObject("probe");
            go.AddComponent<Probe>();
            // Both entries are expected at once from AddComponent, before any frame has run.
            Assert.Equal(new[] { "Awake", "OnEnable" }, Probe.Log);

            PlayerLoop.RunFrame(0.1f);
            PlayerLoop.RunFrame(0.1f);
            // Start appears only in the first frame, before that frame's Update, and each
            // LateUpdate follows its Update.
            Assert.Equal(new[] { "Awake", "OnEnable", "Start", "Update", "LateUpdate", "Update", "LateUpdate" }, Probe.Log);
        }

        [Fact]
        public void InactiveObjectDefersAwakeUntilActivated()
        {
            var go = new GameObject("probe");
            go.SetActive(false);
            // Added while its object is inactive, so neither this call nor the frame below is
            // expected to log anything.
            go.AddComponent<Probe>();
            PlayerLoop.RunFrame(0.1f);
            Assert.Empty(Probe.Log);

            go.SetActive(true);
            Assert.Equal(new[] { "Awake", "OnEnable" }, Probe.Log);
            go.SetActive(false);
            // ^1 indexes from the end, so this checks that deactivating logs OnDisable as the
            // latest entry.
            Assert.Equal("OnDisable", Probe.Log[^1]);
        }

        [Fact]
        public void CoroutineResumesAfterWaitForSecondsAndRunsNestedEnumerator()
        {
            var r = new GameObject("runner").AddComponent<Runner>();
            r.StartCoroutine(r.Outer());
            // StartCoroutine is expected to run the routine at once up to its first yield.
            Assert.Equal(new[] { "begin" }, r.Steps);

            PlayerLoop.RunFrame(0.5f);
            Assert.Equal(new[] { "begin" }, r.Steps);          // 0.5 s < 1 s

            PlayerLoop.RunFrame(0.6f);                          // 1.1 s: resumes and enters the nested routine
            Assert.Equal(new[] { "begin", "after 1s", "inner" }, r.Steps);

            PlayerLoop.RunFrame(0.1f);                          // nested yield null, then back to the outer one
            // Both entries land in the same frame: Inner resumes after its yield null, and once it
            // ends Outer continues without waiting for another frame.
            Assert.Equal(new[] { "begin", "after 1s", "inner", "inner resumed", "after inner" }, r.Steps);
        }

        [Fact]
        public void DestroyedObjectEqualsNullOnlyAfterTheFrameEnds()
        {
            var go = new GameObject("victim");
            var child = new GameObject("child");
            child.transform.SetParent(go.transform);
            var probe = child.AddComponent<Probe>();

            UnityEngine.Object.Destroy(go);
            Assert.True(go != null);                            // still alive until the end of the frame

            PlayerLoop.RunFrame(0.1f);
            // Compares through UnityEngine.Object's == operator, which the test expects to report
            // a destroyed object as null, although the local reference still points at it.
            Assert.True(go == null);
            Assert.True(probe == null);                         // components and children go with it
            Assert.Contains("OnDestroy", Probe.Log);
            // The child was destroyed along with its parent, so a lookup by its name is expected
            // to find nothing.
            Assert.Null(GameObject.Find("child"));
        }
    }
}
