// Stand-in for the engine (UnityEngine.AI): navigation agents that walk straight to their destination, straight paths and navmesh build sources, for running the game's scripts outside the engine.
using System.Linq;

namespace UnityEngine.AI
{
    /// <summary>
    /// Walks straight toward its destination at its speed each frame unless stopped; never on an
    /// off-mesh link.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        private Vector3 m_destination;
        private bool m_hasDestination;

        public float speed { get; set; } = 3.5f;
        public bool isStopped { get; set; }
        public bool autoRepath { get; set; } = true;
        public bool updateRotation { get; set; } = true;
        /// <summary>
        /// Height of the transform above the agent's place on the mesh.
        /// </summary>
        public float baseOffset { get; set; }

        /// <summary>
        /// Always false: straight walking never meets a link.
        /// </summary>
        public bool isOnOffMeshLink { get { return false; } }

        public OffMeshLinkData currentOffMeshLinkData { get { return new OffMeshLinkData(); } }

        public OffMeshLinkData nextOffMeshLinkData { get { return new OffMeshLinkData(); } }

        /// <summary>
        /// Straight-line distance left to the destination; 0 with no destination.
        /// </summary>
        public float remainingDistance
        {
            get { return m_hasDestination ? Vector3.Distance(transform.position - Vector3.up * baseOffset, m_destination) : 0f; }
        }

        public bool SetDestination(Vector3 target)
        {
            m_destination = target;
            m_hasDestination = true;
            return true;
        }

        /// <summary>
        /// Puts the agent at the position; the destination is kept.
        /// </summary>
        public bool Warp(Vector3 newPosition)
        {
            transform.position = newPosition + Vector3.up * baseOffset;
            return true;
        }

        public void CompleteOffMeshLink()
        {
        }

        /// <summary>
        /// Moves every enabled, moving agent of an active object toward its destination, facing
        /// the way it walks when updateRotation is on.
        /// </summary>
        internal static void StepAll(float deltaTime)
        {
            foreach (GameObject gameObject in GameObject.AllActive().ToList())
            {
                foreach (NavMeshAgent agent in gameObject.GetComponents<NavMeshAgent>())
                {
                    if (agent.enabled && !agent.isStopped && agent.m_hasDestination)
                    {
                        agent.Step(deltaTime);
                    }
                }
            }
        }

        private void Step(float deltaTime)
        {
            Vector3 position = transform.position;
            Vector3 target = m_destination + Vector3.up * baseOffset;
            Vector3 flat = target - position;
            flat.y = 0f;
            if (updateRotation && flat != Vector3.zero)
            {
                transform.rotation = Quaternion.LookRotation(flat);
            }
            transform.position = Vector3.MoveTowards(position, target, speed * deltaTime);
        }
    }

    /// <summary>
    /// A link between two places of the mesh; agents here never use it.
    /// </summary>
    public class OffMeshLink : Behaviour
    {
        public bool activated { get; set; } = true;
        public Transform startTransform { get; set; }
        public Transform endTransform { get; set; }
    }

    public struct OffMeshLinkData
    {
        public OffMeshLink offMeshLink { get; }
        public Vector3 startPos { get; }
        public Vector3 endPos { get; }
    }

    public class NavMeshPath
    {
        internal Vector3[] m_corners = new Vector3[0];

        /// <summary>
        /// The path's points from start to end.
        /// </summary>
        public Vector3[] corners { get { return (Vector3[])m_corners.Clone(); } }
    }

    public static class NavMesh
    {
        public const int AllAreas = -1;

        /// <summary>
        /// The straight two-corner path from source to target.
        /// </summary>
        public static bool CalculatePath(Vector3 sourcePosition, Vector3 targetPosition, int areaMask, NavMeshPath path)
        {
            path.m_corners = new[] { sourcePosition, targetPosition };
            return true;
        }
    }

    public enum NavMeshBuildSourceShape
    {
        Mesh = 0,
        Terrain = 1
    }

    /// <summary>
    /// One input of a navmesh build: a mesh or terrain with its placement and area.
    /// </summary>
    public struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape { get; set; }
        public Object sourceObject { get; set; }
        public Matrix4x4 transform { get; set; }
        public int area { get; set; }
    }
}
