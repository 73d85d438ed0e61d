// Stand-in for the Unity engine: physics with every collider an axis-aligned box.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal abstract (Vector3 min, Vector3 max) Box();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The box around the rotated corners.</summary>
        internal override (Vector3 min, Vector3 max) Box()
        {
            Vector3 min = Vector3.one * float.MaxValue, max = -min;
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3(center.x + ((i & 1) - 0.5f) * size.x, center.y + ((i >> 1 & 1) - 0.5f) * size.y, center.z + ((i >> 2) - 0.5f) * size.z);
                var p = transform.position + transform.rotation * corner;
                for (int a = 0; a < 3; a++)
                {
                    min[a] = System.MathF.Min(min[a], p[a]);
                    max[a] = System.MathF.Max(max[a], p[a]);
                }
            }
            return (min, max);
        }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f, height = 2;
        public Vector3 center;

        internal override (Vector3 min, Vector3 max) Box()
        {
            var half = new Vector3(radius, height / 2, radius);
            var c = transform.position + center;
            return (c - half, c + half);
        }

        /// <summary>Moves axis by axis; an axis whose step would enter a solid collider is not taken.</summary>
        public void Move(Vector3 motion)
        {
            for (int a = 0; a < 3; a++)
            {
                var step = Vector3.zero;
                step[a] = motion[a];
                if (step[a] != 0 && Physics.Blocker(this, step) == null) transform.position += step;
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public bool detectCollisions = true;
        public Vector3 linearVelocity;
        public float mass = 1;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            linearVelocity += mode switch
            {
                ForceMode.Impulse => force / mass,
                ForceMode.Acceleration => force * Time.deltaTime,
                ForceMode.VelocityChange => force,
                _ => force / mass * Time.deltaTime,
            };
        }

        /// <summary>Spin is not simulated, so only the push through the centre counts.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) => AddForce(force, mode);

        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class HingeJoint : Component
    {
        public Vector3 axis;
        public bool enableCollision;
        public Rigidbody connectedBody;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider.transform;
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public GameObject gameObject;
        public ContactPoint[] contacts;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> triggerPairs = new HashSet<(Collider, Collider)>();
        static HashSet<(Rigidbody, Collider)> contacts = new HashSet<(Rigidbody, Collider)>();

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = -1) =>
            Cast(origin, direction, 0, maxDistance, layerMask, out hit);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hit, float maxDistance, int layerMask = -1) =>
            Cast(origin, direction, radius, maxDistance, layerMask, out hit);

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hit, int layerMask = -1) =>
            Cast(start, end - start, 0, (end - start).magnitude, layerMask, out hit);

        /// <summary>Colliders that take part: active, enabled, and not on a body with collisions off.</summary>
        static IEnumerable<Collider> Colliders() =>
            Engine.Behaviours<Collider>().Where(c => c.enabled && c.GetComponent<Rigidbody>()?.detectCollisions != false);

        static bool Inside(Vector3 p, (Vector3 min, Vector3 max) b) =>
            p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;

        static bool Overlap((Vector3 min, Vector3 max) a, (Vector3 min, Vector3 max) b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && a.min.z < b.max.z && a.max.z > b.min.z;

        static Vector3 Closest(Vector3 p, (Vector3 min, Vector3 max) b) =>
            new Vector3(Mathf.Clamp(p.x, b.min.x, b.max.x), Mathf.Clamp(p.y, b.min.y, b.max.y), Mathf.Clamp(p.z, b.min.z, b.max.z));

        /// <summary>A ray, or a sphere swept along it, against the boxes; colliders holding the origin are skipped.</summary>
        static bool Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default;
            var d = direction.normalized;
            bool found = false;
            foreach (var c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                var box = c.Box();
                if (Inside(origin, box)) continue;
                Vector3 lo = box.min - Vector3.one * radius, hi = box.max + Vector3.one * radius;
                float near = 0, far = maxDistance;
                for (int a = 0; a < 3 && near <= far; a++)
                {
                    if (System.MathF.Abs(d[a]) < 1e-7f)
                    {
                        if (origin[a] < lo[a] || origin[a] > hi[a]) near = far + 1;
                        continue;
                    }
                    float t1 = (lo[a] - origin[a]) / d[a], t2 = (hi[a] - origin[a]) / d[a];
                    near = System.MathF.Max(near, System.MathF.Min(t1, t2));
                    far = System.MathF.Min(far, System.MathF.Max(t1, t2));
                }
                if (near > far || (found && near >= hit.distance)) continue;
                found = true;
                hit = new RaycastHit { collider = c, distance = near, point = Closest(origin + d * near, box) };
            }
            return found;
        }

        /// <summary>The first solid collider that the collider would enter by moving by step, if any.</summary>
        internal static Collider Blocker(Collider self, Vector3 step)
        {
            var box = self.Box();
            var moved = (box.min + step, box.max + step);
            return Colliders().FirstOrDefault(c => !c.isTrigger && c.gameObject != self.gameObject
                && Overlap(moved, c.Box()) && !Overlap(box, c.Box()));
        }

        static void SendAll(GameObject target, string message, object arg)
        {
            foreach (var b in target.components.OfType<MonoBehaviour>().ToList())
                if (b.isActiveAndEnabled) Engine.Send(b, message, arg);
        }

        /// <summary>One physics step: bodies fall and stop against solid colliders, joints hold their
        /// bodies, and trigger and collision messages go to both sides.</summary>
        internal static void Simulate()
        {
            float dt = Time.deltaTime;
            var touching = new HashSet<(Rigidbody, Collider)>();
            foreach (var rb in Engine.Behaviours<Rigidbody>().Where(r => !r.isKinematic).ToList())
            {
                rb.linearVelocity += gravity * dt;
                var step = rb.linearVelocity * dt;
                var own = rb.GetComponent<Collider>();
                var other = rb.detectCollisions && own != null && own.enabled && !own.isTrigger ? Blocker(own, step) : null;
                if (other == null)
                {
                    rb.transform.position += step;
                    continue;
                }
                // Comes to rest against what it touched.
                float free = 0, blocked = 1;
                for (int i = 0; i < 10; i++)
                {
                    float t = (free + blocked) / 2;
                    if (Blocker(own, step * t) == null) free = t;
                    else blocked = t;
                }
                rb.transform.position += step * free;
                rb.linearVelocity = Vector3.zero;
                touching.Add((rb, other));
                if (contacts.Contains((rb, other))) continue;
                var point = Closest(rb.transform.position, other.Box());
                SendAll(rb.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject, contacts = new[] { new ContactPoint { point = point } } });
                SendAll(other.gameObject, "OnCollisionEnter", new Collision { gameObject = rb.gameObject, contacts = new[] { new ContactPoint { point = point } } });
            }
            contacts = touching;

            foreach (var joint in Engine.Behaviours<HingeJoint>().Where(j => j.connectedBody).ToList())
            {
                joint.connectedBody.transform.position = joint.transform.position;
                joint.connectedBody.linearVelocity = Vector3.zero;
            }

            var cols = Colliders().ToList();
            var pairs = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    if ((a.isTrigger || b.isTrigger) && (HasBody(a) || HasBody(b)) && a.gameObject != b.gameObject && Overlap(a.Box(), b.Box()))
                        pairs.Add((a, b));
                }
            foreach (var (a, b) in pairs)
            {
                string message = triggerPairs.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
                SendAll(a.gameObject, message, b);
                SendAll(b.gameObject, message, a);
            }
            triggerPairs = pairs;
        }

        static bool HasBody(Collider c) => c is CharacterController || c.GetComponent<Rigidbody>() != null;
    }
}
