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
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        [SerializeField] float m_Mass = 1f;
        [SerializeField] float m_Drag;
        [SerializeField] bool m_IsKinematic;
        [SerializeField] bool m_UseGravity = true;

        public float mass { get => m_Mass; set => m_Mass = value; }
        public float drag { get => m_Drag; set => m_Drag = value; }
        public float maxAngularVelocity { get; set; } = 7f;
        public bool isKinematic { get => m_IsKinematic; set => m_IsKinematic = value; }
        public bool useGravity { get => m_UseGravity; set => m_UseGravity = value; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        [SerializeField] bool m_IsTrigger;
        [SerializeField] PhysicMaterial m_Material;

        public bool isTrigger { get => m_IsTrigger; set => m_IsTrigger = value; }
        public PhysicMaterial material { get => m_Material; set => m_Material = value; }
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

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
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
                    Notify(sphere, ground, "OnCollisionEnter");
                }
                else if (!touching && wasTouching)
                {
                    contacts.Remove(sphere);
                    Notify(sphere, previous, "OnCollisionExit");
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

        static void Notify(SphereCollider sphere, Collider ground, string message)
        {
            foreach (var c in sphere.gameObject.components.ToList())
                if (c is MonoBehaviour mb) Player.Send(mb, message, new Collision(ground));
            foreach (var c in ground.gameObject.components.ToList())
                if (c is MonoBehaviour mb) Player.Send(mb, message, new Collision(sphere));
        }
    }
}
