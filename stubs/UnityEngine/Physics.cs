// Stand-in for Unity's engine (UnityEngine.dll, UnityEngine.AI): colliders taken as world-space
// boxes, overlap and ray queries with layer masks, rigid bodies moved by their velocity up to the
// colliders of the layers they collide with, and the navigation agent, which walks straight to its
// destination.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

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
            // The height always runs along local Y; Unity's capsule has a direction setting that
            // picks the axis.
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

    /// <summary>
    /// Derives from Component rather than Collider, unlike Unity, and has no members, so it is not
    /// found by a body's collider lookup or by the queries.
    /// </summary>
    public sealed class CharacterController : Component { }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5,
    }

    /// <summary>
    /// Unlike Unity's, this body has no gravity, drag or rotation: velocity changes only through
    /// AddForce and Sleep, and a blocked move leaves the velocity as it was.
    /// </summary>
    public sealed class Rigidbody : Component, IFrameStep
    {
        public float mass = 1f;
        public Vector3 velocity;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                // Force and Acceleration scale by a fixed 0.02 s, Unity's default fixed step,
                // instead of the current fixed time step that Unity uses.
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

        /// <summary>Moves by the velocity, axis by axis, stopping short of the colliders of the layers that
        /// its own layer collides with; a collider it already overlaps it may leave, not enter further.</summary>
        void IFrameStep.Step(float dt)
        {
            if (velocity == Vector3.zero)
            {
                return;
            }
            Vector3 move = velocity * dt;
            Collider own = GetComponent<Collider>();
            if (own == null || !own.enabled)
            {
                transform.position += move;
                return;
            }
            const float eps = 1e-3f;
            own.WorldBounds(out Vector3 min, out Vector3 max);
            List<Collider> others = Physics.Live(Physics.s_Collisions[gameObject.layer]).FindAll(c => c.gameObject != gameObject);
            for (int i = 0; i < 3; i++)
            {
                float d = move[i];
                int j = (i + 1) % 3, k = (i + 2) % 3;
                foreach (Collider c in others)
                {
                    c.WorldBounds(out Vector3 cmin, out Vector3 cmax);
                    if (d == 0 || min[j] >= cmax[j] - eps || max[j] <= cmin[j] + eps || min[k] >= cmax[k] - eps || max[k] <= cmin[k] + eps)
                    {
                        continue;
                    }
                    if (max[i] <= cmin[i] + eps)
                    {
                        d = d > 0 ? Math.Min(d, Math.Max(0, cmin[i] - max[i])) : d;
                    }
                    else if (min[i] >= cmax[i] - eps)
                    {
                        d = d < 0 ? Math.Max(d, Math.Min(0, cmax[i] - min[i])) : d;
                    }
                    else if (d > 0 ? max[i] < cmax[i] && min[i] < cmin[i] : min[i] > cmin[i] && max[i] > cmax[i])
                    {
                        d = 0;
                    }
                }
                move[i] = d;
                min[i] += d;
                max[i] += d;
            }
            transform.position += move;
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

        /// <summary>Per layer, the mask of the layers it collides with (ProjectSettings/DynamicsManager.json).</summary>
        internal static readonly int[] s_Collisions = new int[32];

        internal static void LoadCollisions(string file)
        {
            // Layer pairs that the file does not list stay 0 and so never collide, whereas Unity's
            // collision matrix starts with every pair colliding.
            Array.Clear(s_Collisions, 0, s_Collisions.Length);
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
            {
                foreach (JsonProperty p in doc.RootElement.GetProperty("layerCollisions").EnumerateObject())
                {
                    foreach (JsonElement other in p.Value.EnumerateArray())
                    {
                        int a = LayerMask.NameToLayer(p.Name), b = LayerMask.NameToLayer(other.GetString());
                        s_Collisions[a] |= 1 << b;
                        s_Collisions[b] |= 1 << a;
                    }
                }
            }
        }

        internal static List<Collider> Live(int layerMask)
        {
            return Runtime.s_Colliders.FindAll(c => c.enabled && !c.m_Destroyed && c.gameObject.activeInHierarchy && (layerMask & (1 << c.gameObject.layer)) != 0);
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
            // Unity's RaycastAll promises no order, so code relying on this nearest-first sort may
            // behave differently there.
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
        /// <summary>
        /// acceleration, angularSpeed and radius are never read here: the agent moves at full speed
        /// at once and turns at once to face its heading.
        /// </summary>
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
            // Height stays as it is, where Unity's agent follows the surface of the NavMesh; there
            // is no stopping distance, only the 1e-4 cut-off.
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
