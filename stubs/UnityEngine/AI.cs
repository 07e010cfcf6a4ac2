// Stand-in for Unity's navigation (UnityEngine.AI): the ground is flat and open, so agents walk in straight lines.
namespace UnityEngine.AI
{
    /// <summary>Walks its transform straight toward the destination at speed, while enabled and not stopped.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public bool isStopped;
        internal Vector3 target;
        internal bool hasPath;

        public Vector3 destination
        {
            get { return hasPath ? target : transform.position; }
            set { SetDestination(value); }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            this.target = target;
            hasPath = true;
            return true;
        }

        void Update()
        {
            if (!hasPath || isStopped) return;
            transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        }
    }

    /// <summary>An obstacle for agents; only its box is kept.</summary>
    public class NavMeshObstacle : Behaviour
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }

    /// <summary>Where a navigation query landed.</summary>
    public struct NavMeshHit
    {
        public Vector3 position;
    }

    /// <summary>Navigation queries on flat, open ground.</summary>
    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>The mesh is the flat ground y = 0: the sample is the point itself, on the ground, within maxDistance.</summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = new Vector3(sourcePosition.x, 0, sourcePosition.z) };
            return Mathf.Abs(sourcePosition.y) <= maxDistance;
        }
    }
}
