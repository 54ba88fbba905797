// Stand-in for UnityEngine.AI.NavMeshAgent: walks in a straight line at speed toward its
// destination, one step each physics step. Not Unity (no navmesh, no avoidance).
namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        Vector3 target;

        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool hasPath { get; private set; }
        public Vector3 velocity { get; private set; }

        public Vector3 destination
        {
            get { return target; }
            set
            {
                target = value;
                hasPath = remainingDistance > stoppingDistance;
                if (!hasPath)
                    velocity = Vector3.zero;
            }
        }

        /// <summary>
        /// Always returns true here; Unity returns false when the destination request fails.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public float remainingDistance { get { return Vector3.Distance(transform.position, target); } }

        internal void Step(float dt)
        {
            if (!hasPath)
                return;
            Vector3 to = target - transform.position;
            float distance = to.magnitude;
            float step = speed * dt;
            if (distance - step <= stoppingDistance)
            {
                transform.position += to.normalized * (distance - stoppingDistance);
                hasPath = false;
                velocity = Vector3.zero;
                return;
            }
            // Velocity is full speed at once; Unity's agent ramps up by its acceleration setting.
            velocity = to / distance * speed;
            transform.position += velocity * dt;
        }
    }
}
