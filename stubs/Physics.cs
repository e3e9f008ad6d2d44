// A plain stand-in for the Unity engine's physics, not the engine: bodies move by gravity, forces
// and velocity (no collision response, no drag, mass 1); ray and sphere casts; trigger and
// collision messages. Written from the game's callers and Unity's public documentation.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal,
        Ignore,
        Collide
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public float mass = 1;
        Vector3 force;
        Vector3 torque;

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force: this.force += force / mass; break;
                case ForceMode.Acceleration: this.force += force; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(rotation * force, mode);
        }

        /// <summary>
        /// Torque here acts as if the inertia were one in every mode, unlike Unity, which scales
        /// Force and Impulse torque by the body's inertia tensor, so only the VelocityChange and
        /// Acceleration results match Unity's directly.
        /// </summary>
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse || mode == ForceMode.VelocityChange)
                angularVelocity += torque;
            else
                this.torque += torque;
        }

        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            AddTorque(rotation * torque, mode);
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                velocity += (force + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                angularVelocity += torque * dt;
                transform.position += velocity * dt;
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0)
                    rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * rotation;
            }
            force = Vector3.zero;
            torque = Vector3.zero;
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public abstract Vector3 ClosestPoint(Vector3 position);

        /// <summary>The distance along the ray to the surface, or -1; the normal there.</summary>
        internal abstract float Cast(Vector3 origin, Vector3 direction, float radius, out Vector3 normal);

        internal virtual bool Contains(Vector3 point)
        {
            return (ClosestPoint(point) - point).sqrMagnitude < 1e-10f;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 offset = position - WorldCenter;
            return offset.magnitude <= WorldRadius ? position : WorldCenter + offset.normalized * WorldRadius;
        }

        internal override float Cast(Vector3 origin, Vector3 direction, float radius, out Vector3 normal)
        {
            Vector3 c = WorldCenter;
            float r = WorldRadius + radius;
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, direction);
            float q = Vector3.Dot(m, m) - r * r;
            normal = Vector3.zero;
            float disc = b * b - q;
            if (q <= 0 || b > 0 || disc < 0)
                return -1;
            float t = -b - Mathf.Sqrt(disc);
            normal = (origin + direction * t - c).normalized;
            return t;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        Vector3 HalfSize { get { return Vector3.Scale(size, transform.lossyScale) / 2; } }

        Vector3 ToLocal(Vector3 point)
        {
            return Quaternion.Inverse(transform.rotation) * (point - transform.TransformPoint(center));
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 local = ToLocal(position);
            Vector3 h = HalfSize;
            Vector3 clamped = new Vector3(Mathf.Clamp(local.x, -h.x, h.x), Mathf.Clamp(local.y, -h.y, h.y), Mathf.Clamp(local.z, -h.z, h.z));
            return transform.TransformPoint(center) + transform.rotation * clamped;
        }

        internal override float Cast(Vector3 origin, Vector3 direction, float radius, out Vector3 normal)
        {
            Vector3 o = ToLocal(origin);
            Vector3 d = Quaternion.Inverse(transform.rotation) * direction;
            Vector3 h = HalfSize + Vector3.one * radius;
            normal = Vector3.zero;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
                float di = i == 0 ? d.x : i == 1 ? d.y : d.z;
                float hi = i == 0 ? h.x : i == 1 ? h.y : h.z;
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < -hi || oi > hi)
                        return -1;
                    continue;
                }
                float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                if (t1 > near)
                {
                    near = t1;
                    axis = i;
                }
                far = Mathf.Min(far, t2);
            }
            if (near > far || near <= 0 || axis < 0)
                return -1;
            Vector3 localNormal = axis == 0 ? new Vector3(-Mathf.Sign(d.x), 0, 0) : axis == 1 ? new Vector3(0, -Mathf.Sign(d.y), 0) : new Vector3(0, 0, -Mathf.Sign(d.z));
            normal = transform.rotation * localNormal;
            return near;
        }
    }

    /// <summary>Flat ground at its object's height.</summary>
    public class TerrainCollider : Collider
    {
        float Height { get { return transform.position.y; } }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            return position.y < Height ? position : new Vector3(position.x, Height, position.z);
        }

        internal override float Cast(Vector3 origin, Vector3 direction, float radius, out Vector3 normal)
        {
            normal = Vector3.up;
            float above = origin.y - Height - radius;
            if (above <= 0 || direction.y >= 0)
                return -1;
            return above / -direction.y;
        }
    }

    /// <summary>Only its convex flag is kept; rays and contacts pass it by.</summary>
    public class MeshCollider : Collider
    {
        public bool convex;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            return position;
        }

        internal override float Cast(Vector3 origin, Vector3 direction, float radius, out Vector3 normal)
        {
            normal = Vector3.zero;
            return -1;
        }

        internal override bool Contains(Vector3 point)
        {
            return false;
        }
    }

    /// <summary>A flat terrain: its height is the same everywhere.</summary>
    public class Terrain : Behaviour
    {
        /// <summary>The height at the position, relative to the terrain's own position.</summary>
        public float SampleHeight(Vector3 worldPosition)
        {
            return 0;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        public GameObject gameObject;
        public Collider collider;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static readonly HashSet<(int, int)> ignoredLayers = new HashSet<(int, int)>();

        /// <summary>The layer collision matrix of the project's physics settings.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (ignore)
            {
                ignoredLayers.Add((layer1, layer2));
                ignoredLayers.Add((layer2, layer1));
            }
            else
            {
                ignoredLayers.Remove((layer1, layer2));
                ignoredLayers.Remove((layer2, layer1));
            }
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, 0, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, 0, direction, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, radius, direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>The closest hit within the distance; colliders that hold the origin are passed by.</summary>
        static bool Cast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            hitInfo = new RaycastHit();
            if (direction.sqrMagnitude == 0)
                return false;
            direction = direction.normalized;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && triggers == QueryTriggerInteraction.Ignore))
                    continue;
                float t = c.Cast(origin, direction, radius, out Vector3 normal);
                if (t < 0 || t > maxDistance || (found && t >= hitInfo.distance))
                    continue;
                Vector3 center = origin + direction * t;
                hitInfo = new RaycastHit { distance = t, normal = normal, collider = c, point = radius > 0 ? c.ClosestPoint(center) : center };
                found = true;
            }
            return found;
        }

        static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Host.objects)
            {
                if (go.activeInHierarchy)
                    list.AddRange(go.components.OfType<Collider>().Where(c => c.enabled));
            }
            return list;
        }

        /// <summary>One physics step: the bodies move, then contacts send their messages.</summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Host.objects.ToArray())
            {
                if (go.activeInHierarchy && go.GetComponent<Rigidbody>() is Rigidbody body)
                    body.Step(dt);
            }
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider, Vector3)> messages = new List<(Collider, Collider, Vector3)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    // A pair counts when at least one side has a body, kinematic or not, and the
                    // sides have different bodies; Unity sends collision messages, as opposed to
                    // trigger ones, only when a non-kinematic body takes part, so a kinematic body
                    // touching a static collider gets OnCollisionEnter here but not in Unity.
                    if ((ra == null && rb == null) || ra == rb || ignoredLayers.Contains((a.gameObject.layer, b.gameObject.layer)) || !Overlap(a, b, out Vector3 normal))
                        continue;
                    now.Add((a, b));
                    messages.Add((a, b, normal));
                }
            }
            // This stub sends only OnTriggerEnter, OnTriggerStay and OnCollisionEnter; unlike
            // Unity, no OnTriggerExit, OnCollisionStay or OnCollisionExit is ever sent, and a pair
            // that stops overlapping simply drops out of touching.
            foreach ((Collider a, Collider b, Vector3 normal) in messages)
            {
                bool first = !touching.Contains((a, b));
                if (a.isTrigger || b.isTrigger)
                {
                    if (first)
                    {
                        Notify(a, "OnTriggerEnter", b);
                        Notify(b, "OnTriggerEnter", a);
                    }
                    Notify(a, "OnTriggerStay", b);
                    Notify(b, "OnTriggerStay", a);
                }
                else if (first)
                {
                    Notify(a, "OnCollisionEnter", MakeCollision(b, normal));
                    Notify(b, "OnCollisionEnter", MakeCollision(a, -normal));
                }
            }
            touching = now;
        }

        static Collision MakeCollision(Collider other, Vector3 normal)
        {
            // The single contact point is the other collider's closest point to its own position,
            // which for a sphere or box containing that position is the position itself; Unity
            // reports points where the two shapes touch, possibly several.
            return new Collision { gameObject = other.gameObject, collider = other, contacts = new[] { new ContactPoint { normal = normal, point = other.ClosestPoint(other.transform.position) } } };
        }

        /// <summary>Sends the message to the collider's object, and to its body's object where that is another.</summary>
        static void Notify(Collider c, string message, object argument)
        {
            if (c == null || !c.gameObject.activeInHierarchy)
                return;
            List<GameObject> targets = new List<GameObject> { c.gameObject };
            Rigidbody body = c.attachedRigidbody;
            if (body != null && body.gameObject != c.gameObject)
                targets.Add(body.gameObject);
            foreach (GameObject go in targets)
            {
                foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (b.awoken && !b.destroyed)
                        Host.Send(b, message, argument);
                }
            }
        }

        /// <summary>Whether the two overlap; the normal points from b toward a.</summary>
        static bool Overlap(Collider a, Collider b, out Vector3 normal)
        {
            normal = Vector3.zero;
            if (a is MeshCollider || b is MeshCollider)
                return false;
            if (b is SphereCollider && !(a is SphereCollider))
            {
                bool hit = Overlap(b, a, out normal);
                normal = -normal;
                return hit;
            }
            if (a is SphereCollider sphere)
            {
                Vector3 c = sphere.WorldCenter;
                Vector3 p = b.ClosestPoint(c);
                if ((p - c).magnitude > sphere.WorldRadius)
                    return false;
                normal = p == c ? (c - b.transform.position).normalized : (c - p).normalized;
                if (b is TerrainCollider)
                    normal = Vector3.up;
                return true;
            }
            if (a is TerrainCollider || b is TerrainCollider)
            {
                BoxCollider box = (a as BoxCollider) ?? (BoxCollider)b;
                Collider ground = a is TerrainCollider ? a : b;
                bool below = Corners(box).Any(v => v.y <= ground.transform.position.y);
                normal = a is TerrainCollider ? Vector3.down : Vector3.up;
                return below;
            }
            BoxCollider boxA = (BoxCollider)a, boxB = (BoxCollider)b;
            bool overlap = Corners(boxA).Any(boxB.Contains) || Corners(boxB).Any(boxA.Contains)
                || boxB.Contains(boxA.transform.TransformPoint(boxA.center)) || boxA.Contains(boxB.transform.TransformPoint(boxB.center));
            normal = (a.transform.position - b.ClosestPoint(a.transform.position)).normalized;
            return overlap;
        }

        static IEnumerable<Vector3> Corners(BoxCollider box)
        {
            for (int i = 0; i < 8; i++)
            {
                Vector3 local = box.center + Vector3.Scale(box.size / 2, new Vector3(i % 2 == 0 ? -1 : 1, (i / 2) % 2 == 0 ? -1 : 1, i / 4 == 0 ? -1 : 1));
                yield return box.transform.TransformPoint(local);
            }
        }

        internal static void Reset()
        {
            touching.Clear();
            ignoredLayers.Clear();
        }
    }
}
