// Stand-in for UnityEngine.AI NavMeshAgent, NavMeshObstacle, NavMesh, NavMeshHit (Unity engine): the whole world is walkable; agents walk straight to their destination.
using System;

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float angularSpeed = 120;
        public float stoppingDistance;
        public float radius = 0.5f;
        public bool isStopped;
        Vector3 _destination;
        public bool hasPath { get; private set; }
        public bool pathPending => false;
        public bool isOnNavMesh => isActiveAndEnabled;
        public Vector3 velocity { get; private set; }
        public Vector3 desiredVelocity { get; private set; }
        public float remainingDistance => hasPath ? Vector3.Distance(transform.position, _destination) : 0;

        public Vector3 destination { get => hasPath ? _destination : transform.position; set => SetDestination(value); }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled) return false;
            _destination = target;
            hasPath = true;
            return true;
        }

        public void ResetPath() { hasPath = false; velocity = desiredVelocity = Vector3.zero; }

        public bool Warp(Vector3 newPosition) { transform.position = newPosition; ResetPath(); return true; }

        void OnDisable() => ResetPath();

        /// <summary>
        /// The agent reaches full speed from the first frame and turns instantly. Unity's agent
        /// accelerates, turns at angularSpeed and keeps its radius from others.
        /// </summary>
        void Update()
        {
            velocity = desiredVelocity = Vector3.zero;
            if (!hasPath || isStopped) return;
            var p = transform.position;
            var to = _destination - p;
            float d = to.magnitude, dt = Time.deltaTime;
            if (d <= Math.Max(stoppingDistance, 1e-4f)) return;
            var dir = to / d;
            float step = Math.Min(speed * dt, d);
            transform.position = p + dir * step;
            desiredVelocity = dir * speed;
            if (dt > 0) velocity = dir * (step / dt);
            var flat = new Vector3(dir.x, 0, dir.z);
            if (flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }

    public class NavMeshObstacle : Behaviour { }

    public struct NavMeshHit
    {
        public Vector3 position;
    }

    public static class NavMesh
    {
        /// <summary>
        /// This always succeeds and returns the sample point itself, whereas Unity returns false
        /// when no mesh lies within maxDistance.
        /// </summary>
        public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
        {
            hit = new NavMeshHit { position = sourcePosition };
            return true;
        }
    }
}
