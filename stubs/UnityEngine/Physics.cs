// Plain stand-in for the Unity engine's physics: bodies integrated each fixed step with no gravity, wheel
// torque driving its body, collider bounds, enter messages on new overlaps, a body stopped where it runs
// into a static collider, and raycasts against bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 centerOfMass;

        public void MovePosition(Vector3 position) { transform.position = position; }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (!isKinematic) velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (!isKinematic) angularVelocity += Change(torque, mode);
        }

        Vector3 Change(Vector3 v, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / mass);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / mass;
                default: return v;
            }
        }

        internal void Step(float dt)
        {
            if (isKinematic) return;
            foreach (ConstantForce f in GetComponents<ConstantForce>())
                if (f.enabled) velocity += f.force * (dt / mass);
            WheelCollider[] wheels = GetComponentsInChildren<WheelCollider>().Where(w => w.enabled && w.attachedRigidbody == this).ToArray();
            if (wheels.Length > 0)
            {
                Vector3 forward = transform.forward;
                float speed = Vector3.Dot(velocity, forward);
                foreach (WheelCollider w in wheels)
                {
                    speed += w.motorTorque / Mathf.Max(w.radius, 0.01f) / mass * dt;
                    speed = Mathf.MoveTowards(speed, 0f, w.brakeTorque / Mathf.Max(w.radius, 0.01f) / mass * dt);
                }
                velocity = forward * speed + Vector3.up * velocity.y;
            }
            velocity *= Mathf.Clamp01(1f - drag * dt);
            transform.position += velocity * dt;
            if (angularVelocity.sqrMagnitude > 0f)
                transform.rotation = Quaternion.Euler(angularVelocity * (dt * Mathf.Rad2Deg)) * transform.rotation;
        }
    }

    public class ConstantForce : Behaviour
    {
        public Vector3 force;
    }

    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                m_Enabled = value;
                if (!value) Physics.overlaps.RemoveWhere(p => p.Item1 == this || p.Item2 == this);
            }
        }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        public Bounds bounds { get { return WorldBox(); } }

        internal virtual Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one); }

        Bounds WorldBox()
        {
            Bounds local = LocalBox();
            Bounds world = new Bounds(transform.TransformPoint(local.center), Vector3.zero);
            for (int i = 0; i < 8; i++)
            {
                Vector3 corner = local.center + Vector3.Scale(local.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
                world.Encapsulate(transform.TransformPoint(corner));
            }
            return world;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Bounds LocalBox() { return new Bounds(center, size); }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override Bounds LocalBox() { return new Bounds(Vector3.zero, Vector3.one * (radius * 2f)); }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public int direction = 1;

        internal override Bounds LocalBox()
        {
            Vector3 size = Vector3.one * (radius * 2f);
            float length = Mathf.Max(height, radius * 2f);
            if (direction == 0) size.x = length;
            else if (direction == 1) size.y = length;
            else size.z = length;
            return new Bounds(center, size);
        }
    }

    [Serializable]
    public struct JointSpring
    {
        public float spring;
        public float damper;
        public float targetPosition;
    }

    public class WheelCollider : Collider
    {
        public float motorTorque;
        public float brakeTorque;
        public float mass = 20f;
        public float radius = 0.5f;
        public float wheelDampingRate = 0.25f;
        public float suspensionDistance = 0.3f;
        public Vector3 center;
        public JointSpring suspensionSpring;
        internal override Bounds LocalBox() { return new Bounds(center, Vector3.one * (radius * 2f)); }
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        internal static readonly HashSet<(Collider, Collider)> overlaps = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders()
        {
            foreach (GameObject go in Host.Objects())
            {
                if (!go.activeInHierarchy || go.InPrefab) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled) yield return c;
            }
        }

        internal static void Step(float dt)
        {
            foreach (GameObject go in Host.Objects())
            {
                if (!go.activeInHierarchy || go.InPrefab) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb) rb.Step(dt);
            }
            // Wheel colliders are left out of the overlap tests here; in Unity they touch the
            // ground through a suspension raycast rather than by overlap.
            Collider[] all = Colliders().Where(c => !(c is WheelCollider)).ToArray();
            Bounds[] boxes = all.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    if (bodies[i] == bodies[j] || !boxes[i].Intersects(boxes[j])) continue;
                    var pair = (all[i], all[j]);
                    now.Add(pair);
                    if (!overlaps.Contains(pair)) entered.Add(pair);
                }
            }
            overlaps.Clear();
            overlaps.UnionWith(now);
            // Only enter messages go out, so pairs that stay or separate get nothing, unlike
            // Unity, which also sends OnTriggerStay, OnTriggerExit, OnCollisionStay and
            // OnCollisionExit.
            foreach (var (a, b) in entered)
            {
                if (!a || !b || !a.enabled || !b.enabled) continue;
                if (a.isTrigger || b.isTrigger)
                {
                    Send(a, "OnTriggerEnter", b);
                    Send(b, "OnTriggerEnter", a);
                }
                else
                {
                    Stop(a.attachedRigidbody, b.attachedRigidbody);
                    Stop(b.attachedRigidbody, a.attachedRigidbody);
                    Send(a, "OnCollisionEnter", new Collision { collider = b });
                    Send(b, "OnCollisionEnter", new Collision { collider = a });
                }
            }
        }

        static void Stop(Rigidbody body, Rigidbody other)
        {
            if (!body || other) return;
            body.velocity = Vector3.zero;
            body.angularVelocity = Vector3.zero;
        }

        static void Send(Collider to, string message, object value)
        {
            if (!to) return;
            to.gameObject.SendMessage(message, value);
            Rigidbody rb = to.attachedRigidbody;
            if (rb && rb.gameObject != to.gameObject) rb.gameObject.SendMessage(message, value);
        }


        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.bounds.IntersectRay(ray, out float distance) && distance <= maxDistance && distance < hitInfo.distance)
                    hitInfo = new RaycastHit { collider = c, distance = distance };
            }
            return hitInfo.collider != null;
        }
    }
}
