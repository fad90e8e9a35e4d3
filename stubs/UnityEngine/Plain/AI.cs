// Stand-in for UnityEngine.AI (Unity engine): NavMesh and NavMeshAgent. There is no baked navigation mesh: every point
// counts as on the mesh, paths are straight lines, and an agent keeps its destination and settings (it is moved by no one).

namespace UnityEngine.AI
{
    public enum NavMeshPathStatus
    {
        PathComplete = 0,
        PathPartial = 1,
        PathInvalid = 2
    }

    public enum ObstacleAvoidanceType
    {
        NoObstacleAvoidance = 0,
        LowQualityObstacleAvoidance = 1,
        MedQualityObstacleAvoidance = 2,
        GoodQualityObstacleAvoidance = 3,
        HighQualityObstacleAvoidance = 4
    }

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
        private Vector3[] m_Corners = new Vector3[0];

        public NavMeshPathStatus status { get; set; } = NavMeshPathStatus.PathInvalid;

        public Vector3[] corners
        {
            get { return (Vector3[])m_Corners.Clone(); }
        }

        public int GetCornersNonAlloc(Vector3[] results)
        {
            int n = System.Math.Min(results.Length, m_Corners.Length);
            System.Array.Copy(m_Corners, results, n);
            return n;
        }

        public void ClearCorners()
        {
            m_Corners = new Vector3[0];
            status = NavMeshPathStatus.PathInvalid;
        }

        public void SetStraight(Vector3 from, Vector3 to)
        {
            m_Corners = new Vector3[] { from, to };
            status = NavMeshPathStatus.PathComplete;
        }
    }

    public sealed class NavMesh
    {
        public const int AllAreas = -1;

        // Every point is on the mesh: the sample is the point itself.
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit();
            hit.position = sourcePosition;
            hit.normal = Vector3.up;
            hit.distance = 0f;
            hit.mask = 1;
            hit.hit = true;
            return true;
        }

        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            if (path == null) return false;
            path.SetStraight(sourcePosition, targetPosition);
            return true;
        }

        /// <summary>
        /// Nothing blocks the line here: it returns false with hit.position at the target and
        /// hit.hit false, where Unity returns true and ends the hit at the first navigation-mesh
        /// boundary on the way.
        /// </summary>
        public static bool Raycast(Vector3 sourcePosition, Vector3 targetPosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit();
            hit.position = targetPosition;
            hit.distance = Vector3.Distance(sourcePosition, targetPosition);
            return false;
        }

        /// <summary>
        /// Always false with the hit at the source, where Unity returns true with the nearest edge
        /// of the mesh.
        /// </summary>
        public static bool FindClosestEdge(Vector3 sourcePosition, out NavMeshHit hit, int areaMask)
        {
            hit = new NavMeshHit();
            hit.position = sourcePosition;
            return false;
        }

        public static int GetAreaFromName(string areaName) { return areaName == "Walkable" ? 0 : areaName == "Not Walkable" ? 1 : areaName == "Jump" ? 2 : -1; }
    }

    public sealed class NavMeshAgent : Behaviour
    {
        private Vector3 m_Destination;
        private NavMeshPath m_Path = new NavMeshPath();

        public float speed { get; set; } = 3.5f;
        public float angularSpeed { get; set; } = 120f;
        public float acceleration { get; set; } = 8f;
        public float stoppingDistance { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public float baseOffset { get; set; }
        public bool autoBraking { get; set; } = true;
        public bool autoRepath { get; set; } = true;
        public bool autoTraverseOffMeshLink { get; set; } = true;
        public bool updatePosition { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        public bool updateUpAxis { get; set; } = true;
        public bool isStopped { get; set; }
        public int avoidancePriority { get; set; } = 50;
        public int areaMask { get; set; } = -1;
        public int agentTypeID { get; set; }
        public ObstacleAvoidanceType obstacleAvoidanceType { get; set; } = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
        public Vector3 velocity { get; set; }
        /// <summary>
        /// Always zero, where Unity gives the velocity the agent's steering asks for.
        /// </summary>
        public Vector3 desiredVelocity { get { return Vector3.zero; } }
        public bool hasPath { get; private set; }
        public bool pathPending { get { return false; } }
        public bool isOnNavMesh { get { return enabled && gameObject != null && gameObject.activeInHierarchy; } }
        public bool isOnOffMeshLink { get { return false; } }
        public bool isPathStale { get { return false; } }
        public NavMeshPathStatus pathStatus { get { return m_Path.status; } }

        public Vector3 nextPosition
        {
            get { return transform != null ? transform.position : Vector3.zero; }
            // Writes are ignored, where Unity moves the agent's simulated position.
            set { }
        }

        public Vector3 steeringTarget { get { return hasPath ? m_Destination : nextPosition; } }

        public float remainingDistance
        {
            get { return hasPath ? Vector3.Distance(nextPosition, m_Destination) : 0f; }
        }

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        public NavMeshPath path
        {
            get { return m_Path; }
            set { SetPath(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            m_Destination = target;
            m_Path.SetStraight(nextPosition, target);
            hasPath = true;
            return true;
        }

        public bool SetPath(NavMeshPath path)
        {
            if (path == null) return false;
            m_Path = path;
            Vector3[] c = path.corners;
            hasPath = c.Length > 0;
            if (hasPath) m_Destination = c[c.Length - 1];
            return true;
        }

        public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { return NavMesh.CalculatePath(nextPosition, targetPosition, areaMask, path); }

        public void ResetPath()
        {
            hasPath = false;
            m_Path.ClearCorners();
        }

        public void Stop() { isStopped = true; }
        public void Resume() { isStopped = false; }

        public bool Warp(Vector3 newPosition)
        {
            if (transform != null) transform.position = newPosition;
            ResetPath();
            return true;
        }

        public void Move(Vector3 offset)
        {
            if (transform != null) transform.position += offset;
        }

        /// <summary>
        /// Samples the agent's current position and returns true, where Unity walks the current
        /// path up to maxDistance ahead and returns true only if it stops before reaching that
        /// distance.
        /// </summary>
        public bool SamplePathPosition(int areaMask, float maxDistance, out NavMeshHit hit)
        {
            return NavMesh.SamplePosition(nextPosition, out hit, maxDistance, areaMask);
        }

        public bool FindClosestEdge(out NavMeshHit hit) { return NavMesh.FindClosestEdge(nextPosition, out hit, areaMask); }
    }
}
