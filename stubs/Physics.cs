// Stand-in for the Unity engine (UnityEngine): rigid bodies, sphere colliders and the physics step
// (no world gravity, no collision response; trigger enter events between spheres).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only two of Unity's four modes are here: Force and Impulse, which divide by mass, are
    /// absent, so mass has no effect on how a body moves in this stub.
    /// </summary>
    public enum ForceMode { Acceleration, VelocityChange }

    public class Rigidbody : Component
    {
        internal Vector3 acceleration;

        public float mass { get; set; } = 1f;
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        // The transform's world position.
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        // Acceleration acts over the next step; VelocityChange at once.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            switch (mode)
            {
                case ForceMode.Acceleration: acceleration += force; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }
    }

    public class Collider : Component
    {
        public bool isTrigger { get; set; }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;

        internal Vector3 WorldCenter { get { return transform.position; } }

        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    internal static class PhysicsWorld
    {
        // Pairs of colliders overlapping since the last enter; a pair leaves when it stops.
        internal static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static bool Usable(Collider c) { return !c.destroyed && c.gameObject.activeInHierarchy; }

        internal static void ForgetUnusable() { contacts.RemoveWhere(pair => !Usable(pair.Item1) || !Usable(pair.Item2)); }

        internal static void Step(float dt)
        {
            Component[] all = Engine.components.ToArray();
            foreach (Rigidbody body in all.OfType<Rigidbody>())
            {
                if (!body.destroyed && !body.isKinematic && body.gameObject.activeInHierarchy)
                {
                    body.velocity += body.acceleration * dt;
                    body.position += body.velocity * dt;
                }
                body.acceleration = Vector3.zero;
            }

            ForgetUnusable();
            SphereCollider[] spheres = all.OfType<SphereCollider>().Where(Usable).ToArray();
            for (int i = 0; i < spheres.Length; i++)
                for (int j = i + 1; j < spheres.Length; j++)
                {
                    SphereCollider a = spheres[i], b = spheres[j];
                    // Unity raises trigger events only when at least one of the two objects has a
                    // Rigidbody. This stub pairs any two usable spheres on different objects as
                    // soon as either one is a trigger.
                    if (ReferenceEquals(a.gameObject, b.gameObject) || !(a.isTrigger || b.isTrigger)) continue;
                    var pair = (a as Collider, b as Collider);
                    if (!Usable(a) || !Usable(b)) { contacts.Remove(pair); continue; }
                    float reach = a.WorldRadius + b.WorldRadius;
                    if ((a.WorldCenter - b.WorldCenter).sqrMagnitude >= reach * reach) contacts.Remove(pair);
                    else if (contacts.Add(pair))
                    {
                        SendEnter(a.gameObject, b);
                        SendEnter(b.gameObject, a);
                    }
                }
        }

        // OnTriggerEnter(other) to every MonoBehaviour of the object, disabled ones too.
        static void SendEnter(GameObject target, Collider other)
        {
            if (target.destroyed || !target.activeInHierarchy) return;
            foreach (Component c in target.components.ToArray())
                if (c is MonoBehaviour && !c.destroyed) Engine.Call(c, "OnTriggerEnter", other);
        }
    }
}
