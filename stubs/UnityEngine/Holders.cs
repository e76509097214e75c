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

    /// <summary>Holds its parameters and the state last played, by hash.</summary>
    public class Animator : Behaviour
    {
        readonly Dictionary<int, float> m_floats = new Dictionary<int, float>();
        readonly HashSet<int> m_triggers = new HashSet<int>();
        int m_state;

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
        public void SetTrigger(string name) { m_triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { m_triggers.Add(id); }
        public void Play(string stateName) { m_state = StringToHash(stateName); }
        public void Play(int stateNameHash) { m_state = stateNameHash; }
        public void StopPlayback() { }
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
