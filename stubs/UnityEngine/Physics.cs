// Stand-in for Unity's engine (UnityEngine.dll, UnityEngine.AI): colliders taken as world-space
// boxes, overlap and ray queries with layer masks, rigid bodies moved by their velocity, and the
// navigation agent, which walks straight to its destination.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;

        /// <summary>The local box (center, size) that the collider covers.</summary>
        internal abstract void LocalBox(out Vector3 center, out Vector3 size);

        internal void WorldBounds(out Vector3 min, out Vector3 max)
        {
            LocalBox(out Vector3 c, out Vector3 s);
            Matrix4x4 m = transform.localToWorldMatrix;
            min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
            max = -min;
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = c + new Vector3((i & 1) == 0 ? -s.x : s.x, (i & 2) == 0 ? -s.y : s.y, (i & 4) == 0 ? -s.z : s.z) * 0.5f;
                Vector3 p = m.MultiplyPoint(corner);
                min = Vector3.Min(min, p);
                max = Vector3.Max(max, p);
            }
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = size;
        }
    }

    public sealed class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = new Vector3(radius * 2, Math.Max(height, radius * 2), radius * 2);
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void LocalBox(out Vector3 c, out Vector3 s)
        {
            c = center;
            s = Vector3.one * radius * 2;
        }
    }

    public sealed class CharacterController : Component { }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    public sealed class Rigidbody : Component, IFrameStep
    {
        public float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * 0.02f; break;
                case ForceMode.Acceleration: velocity += force * 0.02f; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        public void Sleep()
        {
            velocity = Vector3.zero;
        }

        void IFrameStep.Step(float dt)
        {
            if (velocity != Vector3.zero)
            {
                transform.position += velocity * dt;
            }
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;

        public Transform transform
        {
            get { return collider != null ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        public const int AllLayers = ~0;
        public const int DefaultRaycastLayers = ~(1 << 2);

        static IEnumerable<Collider> Live(int layerMask)
        {
            foreach (Collider c in Runtime.s_Colliders.ToArray())
            {
                if (c.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0)
                {
                    yield return c;
                }
            }
        }

        /// <summary>Colliders whose bounds meet the box; the orientation is taken as none.</summary>
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers)
        {
            List<Collider> hits = new List<Collider>();
            Vector3 bmin = center - Abs(halfExtents), bmax = center + Abs(halfExtents);
            foreach (Collider c in Live(layerMask))
            {
                c.WorldBounds(out Vector3 min, out Vector3 max);
                if (min.x <= bmax.x && max.x >= bmin.x && min.y <= bmax.y && max.y >= bmin.y && min.z <= bmax.z && max.z >= bmin.z)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
        {
            return OverlapBox(center, halfExtents, orientation, AllLayers);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> hits = new List<Collider>();
            foreach (Collider c in Live(layerMask))
            {
                c.WorldBounds(out Vector3 min, out Vector3 max);
                Vector3 closest = Vector3.Max(min, Vector3.Min(max, position));
                if ((closest - position).sqrMagnitude <= radius * radius)
                {
                    hits.Add(c);
                }
            }
            return hits.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        static Vector3 Abs(Vector3 v)
        {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }

        /// <summary>Every hit along the ray, nearest first; a box the ray starts inside is not hit.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 o = ray.origin, d = ray.direction.normalized;
            foreach (Collider c in Live(layerMask))
            {
                c.WorldBounds(out Vector3 min, out Vector3 max);
                float tmin = 0, tmax = maxDistance;
                bool inside = true, miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    if (o[i] < min[i] || o[i] > max[i])
                    {
                        inside = false;
                    }
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        miss = o[i] < min[i] || o[i] > max[i];
                        continue;
                    }
                    float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                    tmin = Math.Max(tmin, Math.Min(t1, t2));
                    tmax = Math.Min(tmax, Math.Max(t1, t2));
                    miss = tmin > tmax;
                }
                if (!miss && !inside)
                {
                    hits.Add(new RaycastHit { collider = c, distance = tmin, point = o + d * tmin });
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }
    }
}

namespace UnityEngine.AI
{
    public sealed class NavMeshAgent : Behaviour, IFrameStep
    {
        public float speed = 3.5f;
        public float acceleration = 8f;
        public float angularSpeed = 120f;
        public float radius = 0.5f;
        public bool isStopped;
        bool m_HasPath;
        Vector3 m_Destination;

        public Vector3 destination
        {
            get { return m_Destination; }
            set { SetDestination(value); }
        }

        /// <summary>Distance left on the ground plane; 0 with no path.</summary>
        public float remainingDistance
        {
            get
            {
                if (!m_HasPath)
                {
                    return 0;
                }
                Vector3 d = m_Destination - transform.position;
                d.y = 0;
                return d.magnitude;
            }
        }

        public bool SetDestination(Vector3 target)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogError("\"SetDestination\" can only be called on an active agent that has been placed on a NavMesh.");
                return false;
            }
            m_Destination = target;
            m_HasPath = true;
            return true;
        }

        public void ResetPath()
        {
            m_HasPath = false;
        }

        void IFrameStep.Step(float dt)
        {
            if (!m_HasPath || isStopped)
            {
                return;
            }
            Vector3 d = m_Destination - transform.position;
            d.y = 0;
            float left = d.magnitude;
            if (left < 1e-4f)
            {
                return;
            }
            float step = Math.Min(left, speed * dt);
            transform.position += d / left * step;
            transform.rotation = Quaternion.LookRotation(d);
        }
    }

    public enum NavMeshBuildSourceShape
    {
        Mesh = 0,
        Terrain = 1,
        Box = 2,
        Sphere = 3,
        Capsule = 4,
        ModifierBox = 5,
    }

    public struct NavMeshBuildSource
    {
        public NavMeshBuildSourceShape shape;
        public Object sourceObject;
        public Matrix4x4 transform;
        public int area;
    }
}
