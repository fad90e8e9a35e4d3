// Stand-in for UnityEngine (Unity engine): Physics and Physics2D with their colliders, bodies and hits. Nothing is
// simulated. Raycasts (Physics.Raycast, RaycastAll, RaycastNonAlloc, Linecast, Collider.Raycast) are computed against
// the live, active, enabled colliders: boxes and spheres placed, turned and scaled by their transforms, and a
// MeshCollider as a 10 x 10 plane (Unity's Plane mesh); with layer masks (GameObject.layer), isTrigger and
// queriesHitTriggers / QueryTriggerInteraction, nearest hit first. Sphere casts, overlaps and Physics2D hit nothing;
// colliders and bodies keep the values set on them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction
    {
        UseGlobal = 0,
        Ignore = 1,
        Collide = 2
    }

    public enum ForceMode
    {
        Force = 0,
        Impulse = 1,
        VelocityChange = 2,
        Acceleration = 5
    }

    public enum ForceMode2D
    {
        Force = 0,
        Impulse = 1
    }

    public enum RigidbodyType2D
    {
        Dynamic = 0,
        Kinematic = 1,
        Static = 2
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

    public sealed class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) { return Raycast(origin, direction, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            RaycastHit hitInfo;
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }

        public static bool Raycast(Ray ray) { return Raycast(ray, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, float maxDistance) { return Raycast(ray, maxDistance, DefaultRaycastLayers); }

        public static bool Raycast(Ray ray, float maxDistance, int layerMask)
        {
            RaycastHit hitInfo;
            return Raycast(ray, out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal); }

        // The nearest hit.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, queryTriggerInteraction);
            hitInfo = hits.Count > 0 ? hits[0] : new RaycastHit();
            return hits.Count > 0;
        }

        public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) { return RaycastAll(ray, maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask) { return Cast(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).ToArray(); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance) { return RaycastAll(new Ray(origin, direction), maxDistance, DefaultRaycastLayers); }
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return RaycastAll(new Ray(origin, direction), maxDistance, layerMask); }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance, int layerMask)
        {
            List<RaycastHit> hits = Cast(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);
            int n = Math.Min(hits.Count, results.Length);
            hits.CopyTo(0, results, 0, n);
            return n;
        }

        public static bool Linecast(Vector3 start, Vector3 end) { return Linecast(start, end, DefaultRaycastLayers); }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask)
        {
            RaycastHit hitInfo;
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            return Raycast(new Ray(start, end - start), out hitInfo, Vector3.Distance(start, end), DefaultRaycastLayers);
        }

        // Every hit of the ray within maxDistance on the live, active, enabled colliders of the layers in layerMask
        // (triggers as queryTriggerInteraction or queriesHitTriggers say), nearest first.
        private static List<RaycastHit> Cast(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction query)
        {
            bool triggers = query == QueryTriggerInteraction.Collide || (query == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in Collider.Live())
            {
                RaycastHit hit;
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger) && c.Raycast(ray, out hit, maxDistance))
                {
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits;
        }

        /// <summary>
        /// Always false with an empty hit in this stub, as are the other sphere casts below; Unity
        /// sweeps a sphere of the given radius and reports the colliders it touches.
        /// </summary>
        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            return false;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance, int layerMask) { return new RaycastHit[0]; }

        /// <summary>
        /// These overlap and check queries always find nothing here; Unity returns or counts the
        /// colliders touching the sphere or box.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) { return new Collider[0]; }
        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask) { return 0; }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) { return new Collider[0]; }
        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask) { return new Collider[0]; }
        public static bool CheckSphere(Vector3 position, float radius) { return false; }
        public static bool CheckSphere(Vector3 position, float radius, int layerMask) { return false; }

        /// <summary>
        /// Nothing is recorded by this or the other Ignore calls below; in Unity they stop the
        /// given colliders or layers from colliding.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2)
        {
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
        }

        public static void IgnoreLayerCollision(int layer1, int layer2)
        {
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        /// <summary>
        /// Fixed at -1 in this stub; Unity gives the index of the hit triangle when a MeshCollider
        /// is hit, and -1 otherwise.
        /// </summary>
        public int triangleIndex { get { return -1; } }
        /// <summary>
        /// Always zero here; Unity gives the texture coordinate at the hit point on a MeshCollider.
        /// </summary>
        public Vector2 textureCoord { get { return Vector2.zero; } }
        public Collider collider { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
    }

    public class Collider : Component
    {
        // Every collider made; raycasts test the live ones.
        private static readonly List<Collider> s_all = new List<Collider>();

        private bool m_Enabled = true;

        public Collider()
        {
            s_all.Add(this);
        }

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get; set; }
        public float contactOffset { get; set; } = 0.01f;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public virtual Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }

        internal static IEnumerable<Collider> Live()
        {
            foreach (Collider c in s_all.ToArray())
            {
                if (c.m_gameObject != null && c.m_gameObject.IsLive && c.m_gameObject.activeInHierarchy)
                {
                    yield return c;
                }
            }
        }

        internal override void OnDestroying()
        {
            s_all.Remove(this);
        }

        public Vector3 ClosestPoint(Vector3 position)
        {
            Bounds b = bounds;
            return b.ClosestPoint(position);
        }

        public Vector3 ClosestPointOnBounds(Vector3 position) { return bounds.ClosestPoint(position); }

        // This collider alone, whatever its layer: where the ray first enters it within maxDistance (a ray starting
        // inside hits nothing, as in Unity).
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            if (!m_Enabled || m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                return false;
            }
            float distance;
            Vector3 normal;
            if (!Intersect(ray, out distance, out normal) || distance < 0f || distance > maxDistance)
            {
                return false;
            }
            hitInfo.point = ray.GetPoint(distance);
            hitInfo.normal = normal;
            hitInfo.distance = distance;
            hitInfo.collider = this;
            return true;
        }

        // The ray's distance to the surface it enters and the world normal there; worked out in the object's space
        // (IntersectLocal), where the parameter along the ray is the same world distance.
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            Matrix4x4 w2l = transform.worldToLocalMatrix;
            Vector3 local;
            bool hit = IntersectLocal(w2l.MultiplyPoint3x4(ray.origin), w2l.MultiplyVector(ray.direction), out distance, out local);
            normal = w2l.transpose.MultiplyVector(local).normalized;
            return hit;
        }

        internal virtual bool IntersectLocal(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            return false;
        }

        // The world bounds of a box given in the object's space.
        internal Bounds LocalBoxBounds(Vector3 center, Vector3 size)
        {
            if (transform == null) return new Bounds(center, size);
            Vector3 e = size * 0.5f;
            Bounds b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z);
                b.Encapsulate(transform.TransformPoint(corner));
            }
            return b;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return LocalBoxBounds(center, size); } }

        // The box (center, size) in the object's space: slab test.
        internal override bool IntersectLocal(Vector3 o, Vector3 d, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 min = center - size * 0.5f, max = center + size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) return false;
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    axis = i;
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (axis < 0 || near > far || near < 0f) return false;
            normal[axis] = d[axis] > 0f ? -1f : 1f;
            distance = near;
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 c = transform != null ? transform.TransformPoint(center) : center;
                float r = WorldRadius;
                return new Bounds(c, new Vector3(r * 2f, r * 2f, r * 2f));
            }
        }

        // As Unity: the radius scaled by the largest axis of the object's scale.
        private float WorldRadius
        {
            get
            {
                Vector3 s = transform != null ? transform.lossyScale : Vector3.one;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            Vector3 c = transform.TransformPoint(center);
            float r = WorldRadius;
            Vector3 oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float q = oc.sqrMagnitude - r * r;
            float disc = b * b - q;
            if (q < 0f || disc < 0f) return false;
            distance = -b - Mathf.Sqrt(disc);
            normal = (ray.GetPoint(distance) - c).normalized;
            return distance >= 0f;
        }
    }

    // The mesh is not read: a MeshCollider is taken as Unity's built-in Plane mesh (10 x 10 in the object's x-z plane,
    // facing +y), placed, turned and scaled by its transform; like a mesh, it is hit from its front side only.
    public class MeshCollider : Collider
    {
        private const float HalfSide = 5f;

        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        public override Bounds bounds { get { return LocalBoxBounds(Vector3.zero, new Vector3(HalfSide * 2f, 0f, HalfSide * 2f)); } }

        internal override bool IntersectLocal(Vector3 o, Vector3 d, out float distance, out Vector3 normal)
        {
            distance = -o.y / d.y;
            normal = Vector3.up;
            Vector3 p = o + d * distance;
            return d.y < -1e-9f && o.y >= 0f && Math.Abs(p.x) <= HalfSide && Math.Abs(p.z) <= HalfSide;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public bool freezeRotation { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float maxAngularVelocity { get; set; } = 7f;

        public Vector3 position
        {
            get { return transform != null ? transform.position : Vector3.zero; }
            // The transform moves at once here; in Unity, setting Rigidbody.position reaches the
            // transform only after the next physics step.
            set { if (transform != null) transform.position = value; }
        }

        public Quaternion rotation
        {
            get { return transform != null ? transform.rotation : Quaternion.identity; }
            set { if (transform != null) transform.rotation = value; }
        }

        public void MovePosition(Vector3 position) { this.position = position; }
        public void MoveRotation(Quaternion rot) { rotation = rot; }

        // No simulation runs, so forces only change the velocity kept here.
        public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse: velocity += force / (mass != 0f ? mass : 1f); break;
                case ForceMode.VelocityChange: velocity += force; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                default: velocity += force / (mass != 0f ? mass : 1f) * Time.fixedDeltaTime; break;
            }
        }

        public void AddForce(float x, float y, float z) { AddForce(new Vector3(x, y, z)); }
        public void AddRelativeForce(Vector3 force) { AddForce(rotation * force); }

        /// <summary>
        /// Does nothing here, so angularVelocity keeps its value; in Unity a torque changes the
        /// body's angular velocity.
        /// </summary>
        public void AddTorque(Vector3 torque)
        {
        }

        /// <summary>
        /// Does nothing here; in Unity a body within the radius gets a force pushing it away from
        /// the explosion position.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        /// <summary>
        /// Always false, and Sleep and WakeUp do nothing; Unity reports whether the body is asleep.
        /// </summary>
        public bool IsSleeping() { return false; }
    }

    public struct ContactPoint
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public Collider thisCollider { get; set; }
        public Collider otherCollider { get; set; }
        public float separation { get; set; }
    }

    public class Collision
    {
        public Vector3 relativeVelocity { get; set; }
        public Rigidbody rigidbody { get; set; }
        public Collider collider { get; set; }
        public ContactPoint[] contacts { get; set; } = new ContactPoint[0];
        public Vector3 impulse { get; set; }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public int contactCount { get { return contacts.Length; } }

        public ContactPoint GetContact(int index) { return contacts[index]; }
    }

    public class Physics2D
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>
        /// Every 2D query here gives an empty hit, which converts to false, or no colliders; Unity
        /// tests the 2D colliders in the scene.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) { return new RaycastHit2D(); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D(); }
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D(); }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance) { return new RaycastHit2D[0]; }
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask) { return new RaycastHit2D[0]; }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end) { return new RaycastHit2D(); }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask) { return new RaycastHit2D(); }
        public static Collider2D OverlapPoint(Vector2 point) { return null; }
        public static Collider2D OverlapPoint(Vector2 point, int layerMask) { return null; }
        public static Collider2D OverlapCircle(Vector2 point, float radius) { return null; }
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask) { return null; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius) { return new Collider2D[0]; }
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask) { return new Collider2D[0]; }
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask) { return 0; }
        public static Collider2D[] OverlapAreaAll(Vector2 pointA, Vector2 pointB, int layerMask) { return new Collider2D[0]; }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 centroid { get; set; }
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Collider2D collider { get; set; }
        public Rigidbody2D rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit) { return hit.collider != null; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public float density { get; set; } = 1f;
        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }
        public virtual Bounds bounds { get { return new Bounds(transform != null ? transform.position : Vector3.zero, Vector3.zero); } }

        /// <summary>
        /// Always false in this stub; Unity tests the collider's shape and its contacts.
        /// </summary>
        public bool OverlapPoint(Vector2 point) { return false; }
        public bool IsTouching(Collider2D collider) { return false; }
        public bool IsTouchingLayers(int layerMask) { return false; }
    }

    public sealed class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float gravityScale { get; set; } = 1f;
        /// <summary>
        /// Kept apart from bodyType here; in Unity, setting isKinematic also sets bodyType to
        /// Kinematic or Dynamic.
        /// </summary>
        public bool isKinematic { get; set; }
        public bool simulated { get; set; } = true;
        public bool freezeRotation { get; set; }
        public RigidbodyType2D bodyType { get; set; }

        public Vector2 position
        {
            get { return transform != null ? (Vector2)transform.position : Vector2.zero; }
            set { if (transform != null) transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        /// <summary>
        /// A stored number only: setting it does not turn the transform, and it does not follow the
        /// transform's rotation, while in Unity it is the body's rotation in degrees and is applied
        /// to the transform.
        /// </summary>
        public float rotation { get; set; }

        public void MovePosition(Vector2 position) { this.position = position; }
        public void MoveRotation(float angle) { rotation = angle; }

        // No simulation runs, so forces only change the velocity kept here.
        public void AddForce(Vector2 force) { AddForce(force, ForceMode2D.Force); }

        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            float m = mass != 0f ? mass : 1f;
            if (mode == ForceMode2D.Impulse) velocity += force / m;
            else velocity += force / m * Time.fixedDeltaTime;
        }

        /// <summary>
        /// Does nothing here; in Unity a torque changes angularVelocity. IsSleeping below is always
        /// false, and Sleep and WakeUp do nothing.
        /// </summary>
        public void AddTorque(float torque)
        {
        }

        public void Sleep()
        {
        }

        public void WakeUp()
        {
        }

        public bool IsSleeping() { return false; }
    }
}
