// Stand-in for the engine's physics, kept plain: each fixed step, non-kinematic Rigidbodies get gravity
// and Unity's linear drag; a sphere collider meets the scene's ground (any non-sphere collider, its top
// face at the collider's world height): it is held on it, bounces by the combined bounciness of the two
// materials, and the components of both objects get OnCollisionEnter/OnCollisionExit by name. Nothing else.
// Bodies and colliders keep their settings in serialized fields, so a copied ball keeps its size and mass.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags]
    public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;

        public float mass { get => m_Mass; set => m_Mass = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float angularDrag { get; set; } = 0.05f;
        public float maxAngularVelocity { get; set; } = 7f;
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
        public bool detectCollisions { get; set; } = true;
        public RigidbodyInterpolation interpolation { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public bool IsSleeping() => velocity.sqrMagnitude < 1e-6f;
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
        public void MovePosition(Vector3 p) => transform.position = p;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        [SerializeField] bool m_IsTrigger;
        [SerializeField] PhysicMaterial m_Material;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public PhysicMaterial material { get => m_Material; set => m_Material = value; }
        public PhysicMaterial sharedMaterial { get => material; set => material = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    }

    public class SphereCollider : Collider
    {
        [SerializeField] float m_Radius = 0.5f;
        [SerializeField] Vector3 m_Center;

        public float radius { get => m_Radius; set => m_Radius = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }
    }

    public class BoxCollider : Collider
    {
        [SerializeField] Vector3 m_Size = Vector3.one;
        [SerializeField] Vector3 m_Center;

        public Vector3 size { get => m_Size; set => m_Size = value; }
        public Vector3 center { get => m_Center; set => m_Center = value; }
    }

    public class MeshCollider : Collider
    {
        public bool convex { get; set; }
    }

    public class CapsuleCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Vector3 normal;
    }

    public class Collision
    {
        internal Collision(Collider other, Vector3 point, Vector3 relativeVelocity)
        {
            collider = other;
            contacts = new[] { new ContactPoint { point = point, normal = Vector3.up } };
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
        public ContactPoint[] contacts { get; }
        public int contactCount => contacts.Length;
        public ContactPoint GetContact(int index) => contacts[index];
        public Vector3 relativeVelocity { get; }
        public Vector3 impulse => relativeVelocity;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider?.transform;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>Below this closing speed a landing sphere is held on the ground without bouncing (Unity's default).</summary>
        public static float bounceThreshold { get; set; } = 2f;

        static readonly Dictionary<SphereCollider, Collider> contacts = new Dictionary<SphereCollider, Collider>();

        static float Combine(PhysicMaterial a, PhysicMaterial b)
        {
            float ba = a?.bounciness ?? 0f, bb = b?.bounciness ?? 0f;
            var mode = (PhysicMaterialCombine)Math.Max((int)(a?.bounceCombine ?? 0), (int)(b?.bounceCombine ?? 0));
            switch (mode)
            {
                case PhysicMaterialCombine.Minimum: return Math.Min(ba, bb);
                case PhysicMaterialCombine.Maximum: return Math.Max(ba, bb);
                case PhysicMaterialCombine.Multiply: return ba * bb;
                default: return (ba + bb) / 2f;
            }
        }

        internal static void Step(float dt)
        {
            var live = Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !c.isTrigger).ToList();
            var grounds = live.Where(c => !(c is SphereCollider)).ToList();

            foreach (var body in Object.FindObjectsOfType<Rigidbody>())
            {
                if (body.isKinematic) continue;
                Vector3 v = body.velocity;
                if (body.useGravity) v += gravity * dt;
                v *= 1f / (1f + dt * body.drag);
                body.velocity = v;
                body.transform.position += v * dt;
            }

            foreach (var sphere in live.OfType<SphereCollider>().ToList())
            {
                Rigidbody body = sphere.attachedRigidbody;
                Collider ground = grounds.Where(g => g.gameObject != sphere.gameObject).OrderByDescending(GroundHeight).FirstOrDefault();
                bool touching = false;
                if (ground != null && body != null && !body.isKinematic)
                {
                    float r = sphere.radius * Math.Abs(sphere.transform.lossyScale.y);
                    float top = GroundHeight(ground);
                    Vector3 p = sphere.transform.position;
                    if (p.y - r <= top + 1e-4f)
                    {
                        touching = true;
                        sphere.transform.position = new Vector3(p.x, top + r, p.z);
                        Vector3 v = body.velocity;
                        if (v.y < 0f)
                        {
                            float closing = -v.y;
                            v.y = closing >= bounceThreshold ? closing * Combine(sphere.material, ground.material) : 0f;
                            body.velocity = v;
                        }
                    }
                }
                contacts.TryGetValue(sphere, out Collider previous);
                bool wasTouching = previous != null && previous;
                if (touching && !wasTouching)
                {
                    contacts[sphere] = ground;
                    Notify(sphere, ground, "OnCollisionEnter", body);
                }
                else if (!touching && wasTouching)
                {
                    contacts.Remove(sphere);
                    Notify(sphere, previous, "OnCollisionExit", body);
                }
            }

            foreach (var stale in contacts.Keys.Where(s => !s).ToList()) contacts.Remove(stale);
        }

        static float GroundHeight(Collider c)
        {
            float top = c.transform.position.y;
            if (c is BoxCollider box) top += (box.center.y + box.size.y / 2f) * c.transform.lossyScale.y;
            return top;
        }

        static void Notify(SphereCollider sphere, Collider ground, string message, Rigidbody body)
        {
            Vector3 point = sphere.transform.position - new Vector3(0f, sphere.radius, 0f);
            Vector3 rv = body != null ? body.velocity : Vector3.zero;
            foreach (var c in sphere.gameObject.components.ToList())
                if (c is MonoBehaviour mb) Player.Send(mb, message, new Collision(ground, point, rv));
            foreach (var c in ground.gameObject.components.ToList())
                if (c is MonoBehaviour mb) Player.Send(mb, message, new Collision(sphere, point, rv));
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = float.PositiveInfinity,
            int layerMask = -1, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            hit = default;
            Vector3 d = direction.normalized;
            Collider best = null;
            float bestDistance = maxDistance;
            foreach (var ground in Object.FindObjectsOfType<Collider>().Where(c => c.enabled && !(c is SphereCollider)))
            {
                if (Math.Abs(d.y) < 1e-6f) continue;
                float distance = (GroundHeight(ground) - origin.y) / d.y;
                if (distance >= 0f && distance <= bestDistance) { best = ground; bestDistance = distance; }
            }
            if (best == null) return false;
            hit = new RaycastHit { collider = best, distance = bestDistance, point = origin + d * bestDistance, normal = Vector3.up };
            return true;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -1) =>
            Raycast(origin, direction, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1) =>
            Raycast(ray.origin, ray.direction, out hit, maxDistance, layerMask);
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int GetMask(params string[] layerNames) => -1;
        public static int NameToLayer(string layerName) => 0;
    }
}
