// Stand-in for the game engine's navigation (UnityEngine.AI): no nav mesh is baked; an agent moves
// straight toward its destination at its speed each frame, obstacles keep their settings.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }
    public enum ObstacleAvoidanceType { NoObstacleAvoidance = 0, LowQualityObstacleAvoidance = 1, MedQualityObstacleAvoidance = 2, GoodQualityObstacleAvoidance = 3, HighQualityObstacleAvoidance = 4 }
    public enum NavMeshPathStatus { PathComplete = 0, PathPartial = 1, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
        public void ClearCorners() { corners = new Vector3[0]; }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        /// <summary>Open ground everywhere: a point samples to itself, a path is the straight line.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition, hit = true, mask = areaMask };
            return true;
        }
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit { position = targetPosition, distance = Vector3.Distance(sourcePosition, targetPosition) };
            return false;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_destination;
        bool m_hasPath;
        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public int avoidancePriority { get; set; } = 50;
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; }
        public bool isOnNavMesh { get { return true; } }
        public bool pathPending { get { return false; } }
        public bool hasPath { get { return m_hasPath; } }
        public Vector3 velocity { get; set; }
        public Vector3 nextPosition { get { return transform.position; } set { transform.position = value; } }
        public Vector3 destination { get { return m_destination; } set { SetDestination(value); } }
        public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }
        public NavMeshPathStatus pathStatus { get { return NavMeshPathStatus.PathComplete; } }
        public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; EnsureMover(); return true; }
        public void ResetPath() { m_hasPath = false; velocity = Vector3.zero; }
        public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_hasPath = false; return true; }
        public void Move(Vector3 offset) { transform.position += offset; }
        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }
        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(transform.position, targetPosition, areaMask, path); }

        void EnsureMover() { if (gameObject.GetComponent<Mover>() == null) gameObject.AddComponent<Mover>().agent = this; }

        internal void Step()
        {
            if (!m_hasPath || isStopped || !enabled || !updatePosition) { velocity = Vector3.zero; return; }
            var to = m_destination - transform.position;
            float d = to.magnitude, step = speed * Time.deltaTime;
            if (d <= Math.Max(stoppingDistance, 1e-4f)) { m_hasPath = stoppingDistance > 0f; velocity = Vector3.zero; if (!m_hasPath) transform.position = m_destination; return; }
            var move = to / d * Math.Min(step, d - stoppingDistance);
            velocity = Time.deltaTime > 0f ? move / Time.deltaTime : Vector3.zero;
            transform.position += move;
            if (updateRotation && new Vector3(to.x, 0f, to.z).sqrMagnitude > 1e-8f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
            if (Vector3.Distance(transform.position, m_destination) < 1e-4f) m_hasPath = false;
        }

        /// <summary>Moves the agent each frame (the engine's navigation update).</summary>
        sealed class Mover : MonoBehaviour
        {
            internal NavMeshAgent agent;
            void Update() { if (agent != null) agent.Step(); }
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool carving { get; set; }
        public bool carveOnlyStationary { get; set; } = true;
        public float carvingMoveThreshold { get; set; } = 0.1f;
        public float carvingTimeToStationary { get; set; } = 0.5f;
        public Vector3 velocity { get; set; }
    }
}
