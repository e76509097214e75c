/*
 * Shakes the main camera by adding two decaying noise signals to its local position, one on x and
 * one on z. SetCameraShake starts both Shake instances together and records the camera's current
 * position as the base. Update then adds each shake's value to that base every frame. In game
 * mode, Awake subscribes to the game's camera-moved event so the base follows camera moves made
 * elsewhere. Each Shake fills a list of random samples at 60 per second, interpolates between them
 * and fades them out linearly.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class BattleCamera : MonoBehaviour
{
    public enum SkillCameraShake
    {
        ValueX,
        ValueZ,
        Duration,
        Vibrate,
        Max,
    };

    Shake m_ShakeX = new Shake();
    Shake m_ShakeZ = new Shake();
    Vector3 m_AppliedCamPos = Vector3.zero;

    void Awake()
    {
        if (GameMgr.IsGameMode())
            GameMgr.ProcGame.m_OnCameraMoved += new ProcGame.OnCameraMoved(OnCameraMoved);
    }

    void OnCameraMoved(Vector3 p)
    {
        // Keeps the base in step with reported camera moves, so an ongoing shake offsets from the
        // new position instead of pulling the camera back.
        m_AppliedCamPos = p;
    }

    public void SetCameraShake(float amplitudeX = 1.0f, float amplitudeZ = 1.0f, float duration = 0.5f)
    {
        // A request made while a shake is running is ignored, so shakes neither restart nor stack.
        if (!m_ShakeX.IsShaking() && !m_ShakeZ.IsShaking())
        {
            m_ShakeX.Start(amplitudeX, duration);
            m_ShakeZ.Start(amplitudeZ, duration);
            m_AppliedCamPos = UnityEngine.Camera.main.transform.localPosition;
        }
    }

    void Update()
    {
        if (!GameMgr.ProcGame) return;

        // Both shakes share one duration and are advanced together. On the frame they pass it,
        // each Update returns 0, so the last write puts the camera back on its base.
        if (!m_ShakeX.IsShaking() || !m_ShakeZ.IsShaking())
            return;

        float fov = UnityEngine.Camera.main.fieldOfView;
        float[] gameRange = GameMgr.ProcGame.RangeFOV;
        // The offset follows the zoom: with fov 30 and RangeFOV[1] of 60, the scale is 0.5 and the
        // shake is halved.
        float scale = fov / gameRange[1];

        float x = m_ShakeX.Update() * scale;
        float z = m_ShakeZ.Update() * scale;
        UnityEngine.Camera.main.transform.localPosition = new Vector3(m_AppliedCamPos.x + x, m_AppliedCamPos.y, m_AppliedCamPos.z + z);
    }

    class Shake
    {
        private float m_Time;
        private float m_Duration = 1f;
        private int m_Frequency = 60;
        private float m_Amplitude = 1f;
        private bool m_IsShaking;
        private List<float> m_NoiseSamples = new List<float>();

        public Shake()
        {
        }

        public void Start(float amplitude, float duration)
        {
            var count = m_NoiseSamples.Count;
            // A 0.5 s shake needs 30 samples. The list is rebuilt only when the count differs, so
            // shakes of equal duration reuse the same noise.
            var expected = (int)(duration * m_Frequency);
            if (count != expected)
            {
                m_NoiseSamples.Clear();
                for (int i = 0; i < expected; i++)
                {
                    m_NoiseSamples.Add(UnityEngine.Random.Range(-1.0f, 1.0f));
                }
            }

            m_Amplitude = amplitude;
            m_Duration = duration;
            m_Time = 0.0f;
            m_IsShaking = true;
        }

        public void Quit()
        {
            m_Amplitude = 0;
            m_Duration = 0;
            m_Time = 0;
            m_IsShaking = false;
        }

        public bool IsShaking()
        {
            return m_IsShaking;
        }

        public float Update()
        {
            m_Time += UnityEngine.Time.smoothDeltaTime;

            if (m_Time > m_Duration)
            {
                m_IsShaking = false;
            }

            return Amplitude() * m_Amplitude;
        }

        internal float Amplitude()
        {
            if (!m_IsShaking)
            {
                return 0.0f;
            }

            // At m_Time 0.105, f is 6.3, so the result lies 30% of the way from sample 6 to sample
            // 7. Indices past the list read as 0.
            var f = m_Time * m_Frequency;
            var fromIndex = Mathf.FloorToInt(f);
            var toIndex = fromIndex + 1;

            return (Noise(fromIndex) + (f - fromIndex) * (Noise(toIndex) - Noise(fromIndex))) * Decay();
        }

        internal float Noise(int step)
        {
            return step >= m_NoiseSamples.Count ? 0.0f : m_NoiseSamples[step];
        }

        internal float Decay()
        {
            // The fade is linear from 1 to 0. With duration 0.5 and time 0.125 it gives 0.75.
            return m_Time < m_Duration ? (m_Duration - m_Time) / m_Duration : 0.0f;
        }
    };
}
