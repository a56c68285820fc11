// Stand-in for UnityEngine's physics, in plain geometry: colliders as oriented boxes or spheres
// from their transforms, Raycast/Linecast/OverlapSphere with layer masks, and a physics step that
// moves free rigidbodies under gravity, stops them on solid colliders (their slide slowed by the
// default material's friction) and sends the trigger and collision messages. No dynamics solver.
using System;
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

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    internal struct Shape
    {
        public bool sphere;
        public Vector3 center;
        public Quaternion rotation;
        public Vector3 half;
        public float radius;
        public bool aligned;

        public Vector3 Min => center - Extent;
        public Vector3 Max => center + Extent;

        private Vector3 Extent
        {
            get
            {
                if (sphere)
                {
                    return new Vector3(radius, radius, radius);
                }
                Vector3 ax = rotation * new Vector3(half.x, 0, 0);
                Vector3 ay = rotation * new Vector3(0, half.y, 0);
                Vector3 az = rotation * new Vector3(0, 0, half.z);
                return new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x), Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            }
        }
    }

    public abstract class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                m_Enabled = value;
                Engine.Changed();
            }
        }

        public bool isTrigger
        {
            get => m_IsTrigger;
            set
            {
                m_IsTrigger = value;
                Engine.Changed();
            }
        }

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>(true);

        internal abstract Shape WorldShape();

        protected Vector3 AbsScale
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            }
        }

        private protected Shape Box(Vector3 center, Vector3 size)
        {
            Quaternion r = transform.rotation;
            Vector3 half = Vector3.Scale(size, AbsScale) * 0.5f;
            Vector3 x = r * Vector3.right;
            Vector3 y = r * Vector3.up;
            bool aligned = Mathf.Abs(y.y) > 0.99999f && (Mathf.Abs(x.x) > 0.99999f || Mathf.Abs(x.z) > 0.99999f);
            return new Shape { center = transform.TransformPoint(center), rotation = r, half = half, aligned = aligned };
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get => m_Center;
            set
            {
                m_Center = value;
                Engine.Changed();
            }
        }

        public Vector3 size
        {
            get => m_Size;
            set
            {
                m_Size = value;
                Engine.Changed();
            }
        }

        internal override Shape WorldShape() => Box(m_Center, m_Size);
    }

    public class SphereCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set
            {
                m_Radius = value;
                Engine.Changed();
            }
        }

        internal override Shape WorldShape()
        {
            Vector3 s = AbsScale;
            return new Shape { sphere = true, center = transform.TransformPoint(m_Center), rotation = transform.rotation, radius = m_Radius * Mathf.Max(s.x, Mathf.Max(s.y, s.z)) };
        }
    }

    public class CapsuleCollider : Collider
    {
        [SerializeField] private Vector3 m_Center;
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;
        [SerializeField] private int m_Direction = 1;

        /// <summary>
        /// In this stub a capsule is a box of its full height and diameter. Rays and overlaps
        /// therefore hit the rounded-off corners that a Unity capsule leaves out.
        /// </summary>
        internal override Shape WorldShape()
        {
            Vector3 size = new Vector3(m_Radius * 2f, m_Radius * 2f, m_Radius * 2f);
            size[m_Direction] = Mathf.Max(m_Height, m_Radius * 2f);
            return Box(m_Center, size);
        }
    }

    public class MeshCollider : Collider
    {
        [SerializeField] private Mesh m_Mesh;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                Engine.Changed();
            }
        }

        /// <summary>
        /// This stub collides with the mesh's bounds box, or a unit box when there is no mesh.
        /// Unity tests the mesh's triangles.
        /// </summary>
        internal override Shape WorldShape() => m_Mesh != null ? Box(m_Mesh.bounds.center, m_Mesh.bounds.size) : Box(Vector3.zero, Vector3.one);
    }

    public class CharacterController : Collider
    {
        [SerializeField] private Vector3 m_Center = new Vector3(0f, 1f, 0f);
        [SerializeField] private float m_Radius = 0.5f;
        [SerializeField] private float m_Height = 2f;

        public float radius
        {
            get => m_Radius;
            set
            {
                m_Radius = value;
                Engine.Changed();
            }
        }

        public bool isGrounded
        {
            get
            {
                // Unity reports the ground touched during the last Move. This stub instead casts a
                // 0.15 ray down from 0.05 above the capsule's bottom. It counts any solid collider
                // that has no rigidbody and is outside its own hierarchy.
                Vector3 bottom = transform.TransformPoint(m_Center) - transform.up * (m_Height * 0.5f * AbsScale.y);
                return Physics.RaycastAll(bottom + Vector3.up * 0.05f, Vector3.down, 0.15f, Physics.DefaultRaycastLayers).Any(h => h.collider.attachedRigidbody == null && !h.collider.transform.IsChildOf(transform.root) && !h.collider.isTrigger);
            }
        }

        /// <summary>
        /// Unity's Move sweeps the capsule, stops and slides on colliders and returns collision
        /// flags. Here the position is only shifted, so the controller passes through walls.
        /// </summary>
        public void Move(Vector3 motion)
        {
            transform.position += motion;
        }

        internal override Shape WorldShape()
        {
            Vector3 size = new Vector3(m_Radius * 2f, Mathf.Max(m_Height, m_Radius * 2f), m_Radius * 2f);
            return Box(m_Center, size);
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;
        [SerializeField] private RigidbodyConstraints m_Constraints;
        [SerializeField] private Vector3 m_CenterOfMass;

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        internal Vector3 impact;

        public float mass
        {
            get => m_Mass;
            set => m_Mass = value;
        }

        public float drag
        {
            get => m_Drag;
            set => m_Drag = value;
        }

        public float angularDrag
        {
            get => m_AngularDrag;
            set => m_AngularDrag = value;
        }

        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        public RigidbodyConstraints constraints
        {
            get => m_Constraints;
            set => m_Constraints = value;
        }

        public Vector3 centerOfMass
        {
            get => m_CenterOfMass;
            set => m_CenterOfMass = value;
        }

        public Vector3 position => transform.position;

        /// <summary>
        /// Unity collects forces and applies them in the next physics step; here velocity changes
        /// at once. For example, Force 10 on mass 2 with fixedDeltaTime 0.02 adds 0.1 straight
        /// away.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (m_IsKinematic)
            {
                return;
            }
            switch (mode)
            {
                case ForceMode.Force:
                    velocity += force / m_Mass * Time.fixedDeltaTime;
                    break;
                case ForceMode.Acceleration:
                    velocity += force * Time.fixedDeltaTime;
                    break;
                case ForceMode.Impulse:
                    velocity += force / m_Mass;
                    break;
                case ForceMode.VelocityChange:
                    velocity += force;
                    break;
            }
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 from = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 offset = transform.position - from;
            float distance = offset.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = distance > 0f ? offset / distance : Vector3.up;
            AddForce(dir * explosionForce * falloff, mode);
        }

        internal Vector3 Frozen(Vector3 v)
        {
            if ((m_Constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                v.x = 0;
            }
            if ((m_Constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                v.y = 0;
            }
            if ((m_Constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                v.z = 0;
            }
            return v;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Vector2 textureCoord { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        private const float Friction = 0.6f;

        private static readonly Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();
        private static List<Entry> cache;
        private static int cacheVersion;
        private static int cacheChanges;

        private sealed class Entry
        {
            public Collider c;
            public Shape s;
            public Vector3 min;
            public Vector3 max;
            public Rigidbody rb;
            public int stamp;

            public void Update()
            {
                s = c.WorldShape();
                min = s.Min;
                max = s.Max;
                stamp = Transform.Changes;
            }
        }

        internal static void Reset()
        {
            contacts.Clear();
            cache = null;
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        /// <summary>
        /// The game never changes Unity's layer collision matrix, in which every pair collides.
        /// </summary>
        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => false;

        /// <summary>
        /// The enabled colliders with their world shapes; a shape is worked out again only when a
        /// transform above its collider has changed.
        /// </summary>
        private static List<Entry> Colliders()
        {
            if (cache == null || cacheVersion != Engine.Version)
            {
                cache = new List<Entry>();
                foreach (Object o in Engine.FindAll(typeof(Collider)))
                {
                    Collider c = (Collider)o;
                    if (c.enabled)
                    {
                        Entry e = new Entry { c = c, rb = c.attachedRigidbody };
                        e.Update();
                        cache.Add(e);
                    }
                }
                cacheVersion = Engine.Version;
                cacheChanges = Transform.Changes;
            }
            else if (cacheChanges != Transform.Changes)
            {
                foreach (Entry e in cache)
                {
                    if (e.c.transform.ChangedSince(e.stamp))
                    {
                        e.Update();
                    }
                }
                cacheChanges = Transform.Changes;
            }
            return cache;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(origin, direction, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default;
            return hits.Length > 0;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers) => Raycast(start, end - start, (end - start).magnitude, layerMask);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (direction.sqrMagnitude < 1e-12f)
            {
                return hits.ToArray();
            }
            Vector3 dir = direction.normalized;
            foreach (Entry e in Colliders())
            {
                Collider c = e.c;
                if ((layerMask & (1 << c.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (Geometry.Ray(e.s, origin, dir, maxDistance, out float t, out Vector3 n, out Vector3 local))
                {
                    Vector2 uv = Vector2.zero;
                    if (c is MeshCollider && !e.s.sphere)
                    {
                        // Unity reads the mesh UV at the hit point. This stub maps the local hit
                        // point on the bounds box to 0..1 along x and y, whatever UVs the mesh
                        // has. For example, local x = 0 gives u = 0.5.
                        uv = new Vector2(local.x / (2f * e.s.half.x) + 0.5f, local.y / (2f * e.s.half.y) + 0.5f);
                    }
                    hits.Add(new RaycastHit { point = origin + dir * t, normal = n, distance = t, collider = c, textureCoord = uv });
                }
            }
            // Unity does not specify the order of RaycastAll results. Here they come nearest
            // first, and Raycast takes the first of them as its hit.
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            Shape probe = new Shape { sphere = true, center = position, radius = radius, rotation = Quaternion.identity };
            return Colliders().Where(e => (layerMask & (1 << e.c.gameObject.layer)) != 0 && Geometry.Overlap(probe, e.s, out _, out _)).Select(e => e.c).ToArray();
        }

        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Entry> solid = null;
            foreach (Rigidbody rb in Engine.FindAll(typeof(Rigidbody)).Cast<Rigidbody>().ToList())
            {
                if (rb.isKinematic || rb.destroyed)
                {
                    continue;
                }
                // Bodies never turn in this stub, unlike Unity: angularVelocity, angularDrag and
                // centerOfMass are stored but no step applies them.
                Vector3 v = rb.velocity;
                if (rb.useGravity)
                {
                    v += gravity * dt;
                }
                v *= 1f / (1f + rb.drag * dt);
                v = rb.Frozen(v);
                rb.velocity = rb.impact = v;
                if (v.sqrMagnitude > 0f)
                {
                    // Only colliders with no rigidbody or a kinematic one stop a body. Two moving
                    // rigidbodies therefore pass through each other here, which Unity would not
                    // allow.
                    solid = solid ?? Colliders().Where(e => !e.c.isTrigger && (e.rb == null || e.rb.isKinematic)).ToList();
                    rb.transform.position += v * dt;
                    Settle(rb, solid);
                }
            }
            Contacts();
        }

        private static void Settle(Rigidbody rb, List<Entry> solid)
        {
            foreach (Collider mine in rb.GetComponentsInChildren<Collider>())
            {
                if (!mine.enabled || mine.isTrigger || mine.attachedRigidbody != rb)
                {
                    continue;
                }
                foreach (Entry e in solid)
                {
                    Shape s = mine.WorldShape();
                    Vector3 min = s.Min;
                    Vector3 max = s.Max;
                    if (max.x < e.min.x || min.x > e.max.x || max.y < e.min.y || min.y > e.max.y || max.z < e.min.z || min.z > e.max.z
                        || e.rb == rb)
                    {
                        continue;
                    }
                    if (Geometry.Overlap(s, e.s, out Vector3 normal, out float depth) && depth > 0f)
                    {
                        rb.transform.position += rb.Frozen(normal * depth);
                        float into = Vector3.Dot(rb.velocity, normal);
                        if (into < 0f)
                        {
                            rb.velocity -= normal * into;
                            float slide = rb.velocity.magnitude;
                            rb.velocity *= slide > 0f ? Mathf.Max(0f, 1f + Friction * into / slide) : 0f;
                        }
                    }
                }
            }
        }

        private static void Contacts()
        {
            List<Entry> all = Colliders().Where(e => !e.c.destroyed).OrderBy(e => e.min.x).ToList();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider a, Collider b, Vector3 n, Vector3 point)> pairs = new List<(Collider, Collider, Vector3, Vector3)>();
            for (int i = 0; i < all.Count; i++)
            {
                Entry ea = all[i];
                for (int j = i + 1; j < all.Count && all[j].min.x <= ea.max.x; j++)
                {
                    Entry eb = all[j];
                    if (eb.max.y < ea.min.y || eb.min.y > ea.max.y || eb.max.z < ea.min.z || eb.min.z > ea.max.z)
                    {
                        continue;
                    }
                    bool trigger = ea.c.isTrigger || eb.c.isTrigger;
                    // Unity sends trigger messages only when one side has a rigidbody, and
                    // collision messages only when one side has a non-kinematic one. Here a
                    // trigger touching a static collider with no rigidbody on either side still
                    // sends messages. Two kinematic bodies touching also send collision messages.
                    if ((ea.rb != null && ea.rb == eb.rb) || (!trigger && ea.rb == null && eb.rb == null))
                    {
                        continue;
                    }
                    if (Geometry.Overlap(ea.s, eb.s, out Vector3 n, out _))
                    {
                        Collider a = ea.c;
                        Collider b = eb.c;
                        // The reported contact point is the center of one of the two shapes, not
                        // the place where they touch as in Unity.
                        Vector3 point = eb.s.center;
                        if (a.id > b.id)
                        {
                            (a, b) = (b, a);
                            n = -n;
                            point = ea.s.center;
                        }
                        now.Add((a, b));
                        pairs.Add((a, b, n, point));
                    }
                }
            }
            foreach (var (a, b, n, point) in pairs)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                string phase = contacts.ContainsKey((a, b)) ? "Stay" : "Enter";
                contacts[(a, b)] = trigger;
                Notify(a, b, trigger, phase, n, point);
            }
            foreach (var pair in contacts.Keys.ToList())
            {
                if (!now.Contains(pair))
                {
                    bool trigger = contacts[pair];
                    contacts.Remove(pair);
                    if (Alive(pair.Item1) && Alive(pair.Item2))
                    {
                        Notify(pair.Item1, pair.Item2, trigger, "Exit", Vector3.zero, Vector3.zero);
                    }
                }
            }
        }

        private static bool Alive(Collider c) => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy;

        private static void Notify(Collider a, Collider b, bool trigger, string phase, Vector3 normalTowardA, Vector3 point)
        {
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
            if (!Engine.Implemented(message))
            {
                return;
            }
            if (trigger)
            {
                Deliver(a, message, b);
                Deliver(b, message, a);
            }
            else
            {
                Vector3 va = Impact(a.attachedRigidbody);
                Vector3 vb = Impact(b.attachedRigidbody);
                Deliver(a, message, new Collision { collider = b, relativeVelocity = va - vb, contacts = new[] { new ContactPoint { point = point, normal = normalTowardA } } });
                Deliver(b, message, new Collision { collider = a, relativeVelocity = vb - va, contacts = new[] { new ContactPoint { point = point, normal = -normalTowardA } } });
            }
        }

        private static Vector3 Impact(Rigidbody rb) => rb == null ? Vector3.zero : rb.isKinematic ? rb.velocity : rb.impact;

        private static void Deliver(Collider self, string message, object arg)
        {
            if (!Alive(self))
            {
                return;
            }
            Engine.Send(self.gameObject, message, arg, true);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                Engine.Send(rb.gameObject, message, arg, true);
            }
        }
    }

    internal static class Geometry
    {
        internal static bool Ray(Shape s, Vector3 origin, Vector3 dir, float maxDistance, out float t, out Vector3 normal, out Vector3 local)
        {
            t = 0f;
            normal = Vector3.zero;
            local = Vector3.zero;
            if (s.sphere)
            {
                Vector3 oc = origin - s.center;
                float b = Vector3.Dot(oc, dir);
                float c = oc.sqrMagnitude - s.radius * s.radius;
                if (c <= 0f)
                {
                    return false;
                }
                float disc = b * b - c;
                if (disc < 0f)
                {
                    return false;
                }
                t = -b - Mathf.Sqrt(disc);
                if (t < 0f || t > maxDistance)
                {
                    return false;
                }
                normal = (origin + dir * t - s.center).normalized;
                return true;
            }
            Quaternion inv = Quaternion.Inverse(s.rotation);
            Vector3 o = inv * (origin - s.center);
            Vector3 d = inv * dir;
            float tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -s.half[i] || o[i] > s.half[i])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-s.half[i] - o[i]) / d[i];
                float t2 = (s.half[i] - o[i]) / d[i];
                float near = Mathf.Min(t1, t2);
                float far = Mathf.Max(t1, t2);
                if (near > tmin)
                {
                    tmin = near;
                    axis = i;
                    sign = d[i] > 0f ? -1f : 1f;
                }
                tmax = Mathf.Min(tmax, far);
                if (tmin > tmax)
                {
                    return false;
                }
            }
            // An origin on the surface counts as inside: Unity's rays skip colliders holding it.
            if (axis < 0 || tmin < 1e-5f || tmin > maxDistance)
            {
                return false;
            }
            t = tmin;
            Vector3 ln = Vector3.zero;
            ln[axis] = sign;
            normal = s.rotation * ln;
            local = o + d * t;
            return true;
        }

        internal static bool Overlap(Shape a, Shape b, out Vector3 normal, out float depth)
        {
            normal = Vector3.up;
            depth = 0f;
            if (a.aligned && b.aligned)
            {
                Vector3 amin = a.Min, amax = a.Max, bmin = b.Min, bmax = b.Max;
                depth = float.MaxValue;
                for (int i = 0; i < 3; i++)
                {
                    float overlap = Mathf.Min(amax[i], bmax[i]) - Mathf.Max(amin[i], bmin[i]);
                    if (overlap < -1e-5f)
                    {
                        return false;
                    }
                    if (overlap < depth)
                    {
                        depth = overlap;
                        normal = Vector3.zero;
                        normal[i] = a.center[i] >= b.center[i] ? 1f : -1f;
                    }
                }
                return true;
            }
            if (a.sphere && b.sphere)
            {
                Vector3 d = a.center - b.center;
                float dist = d.magnitude;
                depth = a.radius + b.radius - dist;
                normal = dist > 1e-6f ? d / dist : Vector3.up;
                return depth >= -1e-5f;
            }
            if (a.sphere || b.sphere)
            {
                Shape sphere = a.sphere ? a : b;
                Shape box = a.sphere ? b : a;
                Quaternion inv = Quaternion.Inverse(box.rotation);
                Vector3 p = inv * (sphere.center - box.center);
                Vector3 q = new Vector3(Mathf.Clamp(p.x, -box.half.x, box.half.x), Mathf.Clamp(p.y, -box.half.y, box.half.y), Mathf.Clamp(p.z, -box.half.z, box.half.z));
                Vector3 d = p - q;
                float dist = d.magnitude;
                Vector3 n;
                if (dist > 1e-6f)
                {
                    n = d / dist;
                    depth = sphere.radius - dist;
                }
                else
                {
                    int axis = 0;
                    float best = float.MaxValue;
                    for (int i = 0; i < 3; i++)
                    {
                        float gap = box.half[i] - Mathf.Abs(p[i]);
                        if (gap < best)
                        {
                            best = gap;
                            axis = i;
                        }
                    }
                    n = Vector3.zero;
                    n[axis] = p[axis] >= 0f ? 1f : -1f;
                    depth = sphere.radius + best;
                }
                Vector3 world = box.rotation * n;
                normal = a.sphere ? world : -world;
                return depth >= -1e-5f;
            }
            Span<Vector3> axes = stackalloc Vector3[15];
            axes[0] = a.rotation * Vector3.right;
            axes[1] = a.rotation * Vector3.up;
            axes[2] = a.rotation * Vector3.forward;
            axes[3] = b.rotation * Vector3.right;
            axes[4] = b.rotation * Vector3.up;
            axes[5] = b.rotation * Vector3.forward;
            int count = 6;
            for (int i = 0; i < 3; i++)
            {
                for (int j = 3; j < 6; j++)
                {
                    Vector3 c = Vector3.Cross(axes[i], axes[j]);
                    if (c.sqrMagnitude > 1e-8f)
                    {
                        axes[count++] = c.normalized;
                    }
                }
            }
            Vector3 between = a.center - b.center;
            depth = float.MaxValue;
            for (int k = 0; k < count; k++)
            {
                Vector3 axis = axes[k];
                float ra = a.half.x * Mathf.Abs(Vector3.Dot(axes[0], axis)) + a.half.y * Mathf.Abs(Vector3.Dot(axes[1], axis)) + a.half.z * Mathf.Abs(Vector3.Dot(axes[2], axis));
                float rb = b.half.x * Mathf.Abs(Vector3.Dot(axes[3], axis)) + b.half.y * Mathf.Abs(Vector3.Dot(axes[4], axis)) + b.half.z * Mathf.Abs(Vector3.Dot(axes[5], axis));
                float distance = Vector3.Dot(between, axis);
                float overlap = ra + rb - Mathf.Abs(distance);
                if (overlap < -1e-5f)
                {
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    normal = distance >= 0f ? axis : -axis;
                }
            }
            return true;
        }
    }
}
