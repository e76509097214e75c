// The game's math helpers: timers, chance rolls and 2D intersections on the ground plane.
using UnityEngine;

public static class MathUtil
{
    /// <summary>
    /// A timer advanced by Update with the frame time. Start(duration) arms it; CheckTimer tells
    /// when the duration has passed. By type:
    /// Forward (default) fires, then re-arms itself with the interval given to the constructor;
    /// LocalTime fires every interval the same way but its current time keeps counting from Start;
    /// OneWay stays fired until Stop; Backward counts down, so its current time is the time left.
    /// </summary>
    public class SimpleTimer
    {
        public enum Type
        {
            Forward = 0,
            OneWay,
            Backward,
            LocalTime,
        }

        Type m_Type = Type.Forward;
        float m_fInterval;
        float m_fDuration;
        float m_fElapsed;
        float m_fNextFire;
        bool m_bStart;

        public SimpleTimer()
        {
        }

        public SimpleTimer(float interval)
        {
            m_fInterval = interval;
            m_fDuration = interval;
        }

        public float Duration
        {
            get { return m_fDuration; }
        }

        public void SetType(Type type)
        {
            m_Type = type;
        }

        public void Start(float duration)
        {
            m_fDuration = duration;
            m_fElapsed = 0f;
            m_fNextFire = duration;
            m_bStart = true;
        }

        public void Stop()
        {
            m_bStart = false;
            m_fElapsed = 0f;
        }

        public bool IsStart()
        {
            return m_bStart;
        }

        public void Update()
        {
            if (m_bStart)
            {
                m_fElapsed += Time.deltaTime;
            }
        }

        /// <summary>True once the armed time has passed; a stopped timer never fires.</summary>
        public bool CheckTimer()
        {
            if (!m_bStart)
            {
                return false;
            }

            switch (m_Type)
            {
                case Type.OneWay:
                case Type.Backward:
                    return m_fElapsed >= m_fDuration;

                case Type.LocalTime:
                    if (m_fElapsed < m_fNextFire)
                    {
                        return false;
                    }
                    m_fNextFire = m_fElapsed + m_fInterval;
                    return true;

                default:
                    if (m_fElapsed < m_fDuration)
                    {
                        return false;
                    }
                    m_fElapsed = 0f;
                    m_fDuration = m_fInterval;
                    return true;
            }
        }

        /// <summary>
        /// Time since Start (the time left for Backward); reverse gives the other one. Both stay
        /// within 0..Duration.
        /// </summary>
        public float GetCurrentTime(bool reverse = false)
        {
            float elapsed = Mathf.Clamp(m_fElapsed, 0f, Mathf.Max(m_fDuration, 0f));
            float left = Mathf.Max(m_fDuration, 0f) - elapsed;
            bool backward = (m_Type == Type.Backward);
            return (backward != reverse) ? left : elapsed;
        }

        /// <summary>GetCurrentTime as a part of Duration, 0..1 (0 when Duration is 0).</summary>
        public float Normalize()
        {
            if (m_fDuration <= 0f)
            {
                return 0f;
            }
            return Mathf.Clamp01(GetCurrentTime() / m_fDuration);
        }
    }

    /// <summary>
    /// True with a chance of percent in 100. During a battle the roll comes from the battle's
    /// seeded random, so a replay rolls the same.
    /// </summary>
    public static bool Probability(int percent)
    {
        if (percent <= 0)
        {
            return false;
        }
        if (percent >= 100)
        {
            return true;
        }
        BattleMgr battle = GameMgr.Battle;
        if (battle != null && battle.m_BattleRandom != null)
        {
            return battle.m_BattleRandom.GetDamageRand() < percent;
        }
        return Random.Range(0, 100) < percent;
    }

    /// <summary>
    /// Where the segment from p0 to p1 first crosses the edges of the polygon rect (corners in
    /// order, closed); false when it crosses none.
    /// </summary>
    public static bool FindRect_LineSegPos(Vector2 p0, Vector2 p1, Vector2[] rect, ref Vector2 intersection)
    {
        bool found = false;
        float best = float.MaxValue;
        for (int i = 0; i < rect.Length; ++i)
        {
            Vector2 a = rect[i];
            Vector2 b = rect[(i + 1) % rect.Length];
            Vector2 hit;
            if (SegmentIntersection(p0, p1, a, b, out hit))
            {
                float dist = (hit - p0).sqrMagnitude;
                if (dist < best)
                {
                    best = dist;
                    intersection = hit;
                    found = true;
                }
            }
        }
        return found;
    }

    static bool SegmentIntersection(Vector2 p, Vector2 p2, Vector2 q, Vector2 q2, out Vector2 hit)
    {
        hit = Vector2.zero;
        Vector2 r = p2 - p;
        Vector2 s = q2 - q;
        float denom = r.x * s.y - r.y * s.x;
        if (Mathf.Abs(denom) < 1e-6f)
        {
            return false;
        }
        Vector2 qp = q - p;
        float t = (qp.x * s.y - qp.y * s.x) / denom;
        float u = (qp.x * r.y - qp.y * r.x) / denom;
        if (t < 0f || t > 1f || u < 0f || u > 1f)
        {
            return false;
        }
        hit = p + r * t;
        return true;
    }

    /// <summary>
    /// Of the points where the line through p0 and p1 meets the circle (cx, cy, radius), the one
    /// nearest p1; the circle's centre when the line misses it.
    /// </summary>
    public static Vector2 ClosestIntersection(float cx, float cy, float radius, Vector2 p0, Vector2 p1)
    {
        Vector2 center = new Vector2(cx, cy);
        Vector2 d = p1 - p0;
        float a = d.x * d.x + d.y * d.y;
        if (a < 1e-12f)
        {
            return center;
        }
        Vector2 f = p0 - center;
        float b = 2f * (f.x * d.x + f.y * d.y);
        float c = f.x * f.x + f.y * f.y - radius * radius;
        float disc = b * b - 4f * a * c;
        if (disc < 0f)
        {
            return center;
        }
        float sq = Mathf.Sqrt(disc);
        Vector2 i1 = p0 + d * ((-b - sq) / (2f * a));
        Vector2 i2 = p0 + d * ((-b + sq) / (2f * a));
        return ((i1 - p1).sqrMagnitude <= (i2 - p1).sqrMagnitude) ? i1 : i2;
    }
}
