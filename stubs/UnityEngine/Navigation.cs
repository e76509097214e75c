// Stand-in of the Unity engine: UnityEngine.AI (no navigation mesh: an agent walks straight toward its destination).
using System;
using System.Collections.Generic;

namespace UnityEngine.AI
{
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, HighQualityObstacleAvoidance = 4 }
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }

    /// <summary>Moves its transform straight toward the destination at <see cref="speed"/> each frame.</summary>
    public class NavMeshAgent : Behaviour
    {
        static readonly List<NavMeshAgent> s_agents = new List<NavMeshAgent>();
        Vector3 m_destination;
        bool m_hasPath;
        public NavMeshAgent() { s_agents.Add(this); }

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float baseOffset { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public bool isStopped { get; set; }
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Here this is true whenever the agent is active and enabled, while Unity checks for an
        /// actual navigation mesh under the agent.
        /// </summary>
        public bool isOnNavMesh { get { return isActiveAndEnabled; } }
        public bool hasPath { get { return m_hasPath; } }
        public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }

        public bool SetDestination(Vector3 target)
        {
            if (!isOnNavMesh) return false;
            m_destination = target;
            m_hasPath = true;
            return true;
        }
        public void ResetPath() { m_hasPath = false; velocity = Vector3.zero; }
        /// <summary>
        /// Always returns true here, while Unity returns false when warping fails.
        /// </summary>
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_hasPath = false; velocity = Vector3.zero; return true; }

        /// <summary>
        /// The agent walks straight at full speed and ignores acceleration, angularSpeed,
        /// baseOffset and avoidance, while Unity's agent follows a mesh path and accelerates.
        /// </summary>
        void Step(float dt)
        {
            if (!m_hasPath || isStopped || !isActiveAndEnabled) { if (!m_hasPath || isStopped) velocity = Vector3.zero; return; }
            Vector3 pos = transform.position;
            Vector3 to = m_destination - pos; to.y = 0f;
            float dist = to.magnitude;
            if (dist <= Math.Max(stoppingDistance, 1e-4f)) { velocity = Vector3.zero; if (stoppingDistance <= 0f) m_hasPath = false; return; }
            float stepLen = Math.Min(dist, speed * dt);
            Vector3 dir = to / dist;
            if (updatePosition) transform.position = new Vector3(pos.x + dir.x * stepLen, pos.y, pos.z + dir.z * stepLen);
            velocity = dir * speed;
            if (updateRotation) transform.rotation = Quaternion.LookRotation(dir);
            if (stepLen >= dist) { velocity = Vector3.zero; m_hasPath = false; }
        }

        internal static void StepAll(float dt)
        {
            s_agents.RemoveAll(a => a.m_destroyed);
            foreach (NavMeshAgent a in s_agents.ToArray()) a.Step(dt);
        }
        internal static void Clear() { s_agents.Clear(); }
    }

    public class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Capsule;
        public Vector3 size { get; set; } = Vector3.one;
        public bool carving { get; set; }
        public float carvingMoveThreshold { get; set; } = 0.1f;
        public bool carveOnlyStationary { get; set; } = true;
    }
}
