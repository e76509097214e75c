// Stand-in of the Unity engine: plain holders for audio, animation, particles, trails and lights (no output).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Holds its clip and settings; "plays" for the clip's length on the frame clock.</summary>
    public class AudioSource : Behaviour
    {
        float m_endTime = -1f;
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;
        public bool isPlaying { get { return m_endTime >= 0f && (loop || Time.unscaledTime < m_endTime); } }
        public void Play() { m_endTime = Time.unscaledTime + (clip == null ? 0f : clip.length); }
        /// <summary>
        /// Does nothing in this stub and leaves isPlaying unchanged, unlike Unity, which plays the
        /// given clip once on this source.
        /// </summary>
        public void PlayOneShot(AudioClip c) { }
        public void Stop() { m_endTime = -1f; }
    }
    public class AudioListener : Behaviour
    {
        public static bool pause { get; set; }
    }

    public struct AnimatorStateInfo
    {
        internal int m_name;
        internal float m_length;
        internal bool m_loop;
        public int shortNameHash { get { return m_name; } }
        public float length { get { return m_length; } }
        public bool loop { get { return m_loop; } }
    }

    /// <summary>At <see cref="time"/> seconds into its clip, the animator's GameObject gets SendMessage(functionName, floatParameter).</summary>
    public class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; }
        public float floatParameter { get; set; }
    }

    public class AnimationClip : Object
    {
        readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
        public float length { get; set; } = 1f;
        public AnimationEvent[] events { get { return m_events.ToArray(); } }
        public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
    }

    /// <summary>
    /// An animator's states: each plays its clip once (the state takes the clip's name), entered by Play or by the
    /// trigger parameter given with it. Host part: <see cref="AddState"/> builds what an AnimatorController asset holds.
    /// </summary>
    public class RuntimeAnimatorController : Object
    {
        internal readonly List<(int state, int trigger, AnimationClip clip)> m_states = new List<(int, int, AnimationClip)>();
        public void AddState(AnimationClip clip, string trigger)
        {
            m_states.Add((Animator.StringToHash(clip.name), trigger == null ? 0 : Animator.StringToHash(trigger), clip));
        }
    }

    /// <summary>Holds its parameters and the state last played, by hash; plays the state's clip from its controller (time times speed), sending the clip's events as they pass.</summary>
    public class Animator : Behaviour
    {
        static readonly List<Animator> s_animators = new List<Animator>();
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly HashSet<int> m_triggers = new HashSet<int>();
        int m_state;
        AnimationClip m_clip;
        float m_time;
        public Animator() { s_animators.Add(this); }

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        /// <summary>Stable hash of a state or parameter name (FNV-1a).</summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name ?? "") { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        public float speed { get; set; } = 1f;
        public void SetFloat(int id, float v) { m_floats[id] = v; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id)
        {
            var to = runtimeAnimatorController?.m_states.Find(st => st.trigger == id);
            if (to?.clip != null) Play(to.Value.state); else m_triggers.Add(id);
        }
        public void Play(string stateName) { Play(StringToHash(stateName)); }
        public void Play(int stateNameHash)
        {
            m_state = stateNameHash;
            m_clip = runtimeAnimatorController?.m_states.Find(st => st.state == stateNameHash).clip;
            m_time = 0f;
        }
        public void StopPlayback() { }

        void Step(float dt)
        {
            if (m_clip == null || !isActiveAndEnabled) return;
            AnimationClip clip = m_clip;
            float from = m_time;
            m_time += dt * speed;
            // Events are sent with DontRequireReceiver, so a missing handler goes unnoticed here,
            // whereas Unity logs an error that the AnimationEvent has no receiver.
            foreach (AnimationEvent e in clip.events)
                if (e.time >= from && e.time < m_time && m_clip == clip && !m_destroyed)
                    gameObject.SendMessage(e.functionName, e.floatParameter, SendMessageOptions.DontRequireReceiver);
            if (m_clip == clip && m_time >= clip.length) m_clip = null;
        }

        internal static void StepAll(float dt)
        {
            s_animators.RemoveAll(a => a.m_destroyed);
            foreach (Animator a in s_animators.ToArray()) a.Step(dt);
        }
        internal static void Clear() { s_animators.Clear(); }
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public struct ParticleSystemMinMaxCurve
    {
        public float constant { get; set; }
        public ParticleSystemMinMaxCurve(float constant) : this() { this.constant = constant; }
        public static implicit operator ParticleSystemMinMaxCurve(float constant) { return new ParticleSystemMinMaxCurve(constant); }
    }

    /// <summary>Holds its settings; Play marks it started (nothing is emitted).</summary>
    public class ParticleSystem : Component
    {
        float m_start = -1f;
        readonly MainModule m_main = new MainModule();

        public class MainModule
        {
            public float duration { get; set; } = 5f;
            public ParticleSystemMinMaxCurve startSpeed { get; set; } = 5f;
            public ParticleSystemMinMaxCurve startSize { get; set; } = 1f;
            public Color startColor { get; set; } = Color.white;
            public ParticleSystemMinMaxCurve gravityModifier { get; set; }
        }
        public MainModule main { get { return m_main; } }
        public float startSpeed { get { return m_main.startSpeed.constant; } set { m_main.startSpeed = value; } }
        public float startSize { get { return m_main.startSize.constant; } set { m_main.startSize = value; } }
        public Color startColor { get { return m_main.startColor; } set { m_main.startColor = value; } }
        public float gravityModifier { get { return m_main.gravityModifier.constant; } set { m_main.gravityModifier = value; } }

        IEnumerable<ParticleSystem> Children() { return GetComponentsInChildren<ParticleSystem>(true).Where(p => p != this); }
        public void Play() { Play(true); }
        public void Play(bool withChildren) { m_start = Time.time; if (withChildren) foreach (var p in Children()) p.m_start = Time.time; }
        /// <summary>
        /// Does nothing in this stub, unlike Unity, which advances the system by t seconds.
        /// </summary>
        public void Simulate(float t) { }
    }
    public class ParticleSystemRenderer : Renderer { }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float startWidth { get; set; } = 1f;
        public float endWidth { get; set; } = 1f;
    }

    public enum LightShadows { None = 0 }
    public class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }
}
