// Stand-in for Unity's physics and navigation (Collider, SphereCollider, CharacterController, Rigidbody, Physics.Raycast,
// NavMeshAgent); not the engine. Colliders are spheres; an agent walks straight to its destination.
using System;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A plain Collider acts as a sphere of radius 0.5 at the object's position here, while Unity's
    /// collider types each have their own shape.
    /// </summary>
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        internal virtual Vector3 Center => transform.position;
        internal virtual float Radius => 0.5f;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Vector3 Center => transform.position + transform.rotation * center;
        internal override float Radius => radius;
    }

    public class CharacterController : Collider
    {
        public float radius { get; set; } = 0.5f;
        internal override float Radius => radius;

        /// <summary>Moves by speed (y ignored) times the frame's deltaTime.</summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public enum ForceMode { Force = 0, Impulse = 1 }

    public class Rigidbody : Component
    {
        public bool useGravity { get; set; } = true;
        public Vector3 velocity { get; set; }

        /// <summary>On a body of mass 1: an impulse changes the velocity at once, a force over the frame.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
            velocity += mode == ForceMode.Impulse ? force : force * Time.deltaTime;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The nearest enabled, non-trigger collider of an active object that the ray enters within maxDistance.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = direction.normalized;
            float best = float.MaxValue;
            foreach (Collider c in Engine.Active<Collider>())
            {
                if (!c.enabled || c.isTrigger) continue;
                Vector3 oc = origin - c.Center;
                float b = Vector3.Dot(oc, d), outside = oc.sqrMagnitude - c.Radius * c.Radius;
                if (outside <= 0 || b * b - outside < 0) continue;
                float t = -b - (float)Math.Sqrt(b * b - outside);
                if (t < 0 || t > maxDistance || t >= best) continue;
                best = t;
                hitInfo = new RaycastHit { collider = c, point = origin + d * t, distance = t };
            }
            return best < float.MaxValue;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
    }

    public class NavMeshAgent : Behaviour
    {
        bool hasDestination;
        public Vector3 destination { get; private set; }
        public float speed { get; set; } = 3.5f;
        public float stoppingDistance { get; set; }
        public bool updateRotation { get; set; } = true;
        public bool isStopped { get; private set; }

        /// <summary>
        /// This always returns true with no path search. The destination property can only be set
        /// through this method, while Unity's is publicly settable.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            hasDestination = true;
            return true;
        }

        public void Stop() => isStopped = true;
        public void Resume() => isStopped = false;

        /// <summary>Each frame: a step straight toward the destination at speed, until it is within stoppingDistance.</summary>
        internal void Tick()
        {
            if (!enabled || isStopped || !hasDestination) return;
            Vector3 to = destination - transform.position;
            float distance = to.magnitude;
            if (distance <= stoppingDistance) return;
            transform.position += to / distance * Math.Min(speed * Time.deltaTime, distance);
            var flat = new Vector3(to.x, 0, to.z);
            if (updateRotation && flat.sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(flat);
        }
    }
}
