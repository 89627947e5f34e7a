// Stand-in for the game engine's navigation (UnityEngine.AI): no nav mesh is baked; an agent moves
// straight toward its destination at its speed each frame, obstacles keep their settings.
using System;

namespace UnityEngine.AI
{
    public enum NavMeshObstacleShape { Capsule = 0, Box = 1 }
    public enum ObstacleAvoidanceType { }
    public enum NavMeshPathStatus { PathComplete = 0, PathInvalid = 2 }

    public struct NavMeshHit
    {
        public Vector3 position { get; set; }
        public float distance { get; set; }
        public int mask { get; set; }
        public bool hit { get; set; }
    }

    public sealed class NavMeshPath
    {
        public Vector3[] corners { get; internal set; } = new Vector3[0];
        public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.corners = new[] { sourcePosition, targetPosition };
            path.status = NavMeshPathStatus.PathComplete;
            return true;
        }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        Vector3 m_destination;
        bool m_hasPath;
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; set; }
        public int areaMask { get; set; } = NavMesh.AllAreas;
        public Vector3 velocity { get; set; }
        public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; EnsureMover(); return true; }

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
        }
    }

    public sealed class NavMeshObstacle : Behaviour
    {
        public NavMeshObstacleShape shape { get; set; } = NavMeshObstacleShape.Box;
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public bool carving { get; set; }
    }
}
