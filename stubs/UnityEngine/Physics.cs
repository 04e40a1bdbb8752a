// Stand-in for Unity's physics: axis-aligned boxes from BoxCollider and SphereCollider times the
// scale (rotation ignored), gravity stopped by a collider under the body, contact and trigger
// messages, IgnoreCollision, RaycastAll and SphereCastAll. A plain replacement, not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Step takes the enabled colliders on active objects, lets each gravity body fall and lands it
    /// on the highest collider top it overlaps in x and z within reach, then compares touching
    /// pairs with the previous step to send Enter and Exit messages; the casts test the same boxes,
    /// grown by the radius.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        /// <summary>
        /// Unity's enum also has None, FreezePosition and FreezeAll, which this one lacks.
        /// </summary>
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezeRotation = 112
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        /// <summary>
        /// Only velocity.y is used, by Fall; x and z never move the object, unlike Unity.
        /// </summary>
        public Vector3 velocity;
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        internal abstract void GetBounds(out Vector3 min, out Vector3 max);

        internal void Box(Vector3 center, Vector3 size, out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            Vector3 half = new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), Mathf.Abs(size.z * scale.z)) * 0.5f;
            Vector3 c = transform.position + Vector3.Scale(scale, center);
            min = c - half;
            max = c + half;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Box(center, size, out min, out max);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override void GetBounds(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Max(Mathf.Abs(scale.y), Mathf.Abs(scale.z)));
            Vector3 c = transform.position + Vector3.Scale(scale, center);
            min = c - Vector3.one * r;
            max = c + Vector3.one * r;
        }
    }

    /// <summary>
    /// Carries only the other collider; Unity's Collision also gives contacts, relativeVelocity and
    /// rigidbody.
    /// </summary>
    public class Collision
    {
        public Collider collider { get; internal set; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public float distance { get; internal set; }
        public Vector3 point { get; internal set; }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }

    public static class Physics
    {
        public const float Gravity = -9.81f;
        /// <summary>Boxes closer than this touch.</summary>
        public const float Skin = 0.02f;
        /// <summary>How far a body may sink into what is under it and still be set on top.</summary>
        public const float StepHeight = 0.3f;

        private static readonly HashSet<(Collider, Collider)> ignored_ = new HashSet<(Collider, Collider)>();
        private static HashSet<(Collider, Collider)> contacts_ = new HashSet<(Collider, Collider)>();

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore)
            {
                ignored_.Add((collider1, collider2));
                ignored_.Add((collider2, collider1));
            }
            else
            {
                ignored_.Remove((collider1, collider2));
                ignored_.Remove((collider2, collider1));
            }
        }

        internal static void ResetAll()
        {
            ignored_.Clear();
            contacts_.Clear();
        }

        private static List<Collider> LiveColliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (go.activeInHierarchy)
                {
                    list.AddRange(go.GetComponents<Collider>().Where(c => c.enabled));
                }
            }
            return list;
        }

        internal static void Step()
        {
            List<Collider> colliders = LiveColliders();
            Fall(colliders);
            Contacts(colliders);
        }

        private static void Fall(List<Collider> colliders)
        {
            foreach (GameObject go in Engine.SceneObjects())
            {
                Rigidbody body = go.GetComponent<Rigidbody>();
                if (body == null || !go.activeInHierarchy || !body.useGravity || (body.constraints & RigidbodyConstraints.FreezePositionY) != 0)
                {
                    continue;
                }
                List<Collider> own = colliders.Where(c => !c.isTrigger && c.attachedRigidbody == body).ToList();
                body.velocity.y += Gravity * Time.deltaTime;
                float dy = body.velocity.y * Time.deltaTime;
                if (own.Count > 0)
                {
                    Bounds(own, out Vector3 min, out Vector3 max);
                    float top = float.NegativeInfinity;
                    foreach (Collider c in colliders)
                    {
                        if (c.isTrigger || c.attachedRigidbody == body || own.Any(o => ignored_.Contains((o, c))))
                        {
                            continue;
                        }
                        c.GetBounds(out Vector3 cMin, out Vector3 cMax);
                        bool over = min.x < cMax.x && max.x > cMin.x && min.z < cMax.z && max.z > cMin.z;
                        if (over && cMax.y <= min.y + StepHeight && cMax.y >= min.y + dy - Skin)
                        {
                            top = Mathf.Max(top, cMax.y);
                        }
                    }
                    if (!float.IsNegativeInfinity(top))
                    {
                        dy = top - min.y;
                        body.velocity.y = 0;
                    }
                }
                go.transform.position += new Vector3(0, dy, 0);
            }
        }

        private static void Bounds(List<Collider> colliders, out Vector3 min, out Vector3 max)
        {
            colliders[0].GetBounds(out min, out max);
            foreach (Collider c in colliders.Skip(1))
            {
                c.GetBounds(out Vector3 cMin, out Vector3 cMax);
                min = new Vector3(Mathf.Min(min.x, cMin.x), Mathf.Min(min.y, cMin.y), Mathf.Min(min.z, cMin.z));
                max = new Vector3(Mathf.Max(max.x, cMax.x), Mathf.Max(max.y, cMax.y), Mathf.Max(max.z, cMax.z));
            }
        }

        private static void Contacts(List<Collider> colliders)
        {
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            Rigidbody[] bodies = colliders.Select(c => c.attachedRigidbody).ToArray();
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider a = colliders[i];
                Rigidbody aBody = bodies[i];
                a.GetBounds(out Vector3 aMin, out Vector3 aMax);
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider b = colliders[j];
                    Rigidbody bBody = bodies[j];
                    if ((aBody == null && bBody == null) || (aBody != null && aBody == bBody) || ignored_.Contains((a, b)))
                    {
                        continue;
                    }
                    b.GetBounds(out Vector3 bMin, out Vector3 bMax);
                    if (aMin.x <= bMax.x + Skin && aMax.x >= bMin.x - Skin && aMin.y <= bMax.y + Skin && aMax.y >= bMin.y - Skin && aMin.z <= bMax.z + Skin && aMax.z >= bMin.z - Skin)
                    {
                        now.Add(contacts_.Contains((b, a)) ? (b, a) : (a, b));
                    }
                }
            }
            HashSet<(Collider, Collider)> before = contacts_;
            contacts_ = now;
            foreach ((Collider a, Collider b) in now.Where(p => !before.Contains(p)).ToList())
            {
                Message(a, b, "Enter");
            }
            foreach ((Collider a, Collider b) in before.Where(p => !now.Contains(p)).ToList())
            {
                if (a && b && a.gameObject.activeInHierarchy && b.gameObject.activeInHierarchy && !ignored_.Contains((a, b)))
                {
                    Message(a, b, "Exit");
                }
            }
        }

        /// <summary>Sends OnCollision/OnTrigger Enter or Exit to both sides and to their bodies' objects.</summary>
        private static void Message(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
            {
                object argument = trigger ? (object)other : new Collision { collider = other };
                string message = (trigger ? "OnTrigger" : "OnCollision") + phase;
                Engine.Send(self.gameObject, message, argument);
                Rigidbody body = self.attachedRigidbody;
                if (body != null && body.gameObject != self.gameObject)
                {
                    Engine.Send(body.gameObject, message, argument);
                }
            }
        }

        /// <summary>
        /// Layers are not checked, so objects on Unity's Ignore Raycast layer are hit, which
        /// Unity's default mask excludes.
        /// </summary>
        public static RaycastHit[] RaycastAll(Ray ray)
        {
            return Cast(ray, 0f, float.PositiveInfinity, false);
        }

        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance)
        {
            return Cast(ray, radius, maxDistance, true);
        }

        private static RaycastHit[] Cast(Ray ray, float radius, float maxDistance, bool overlapsAtStart)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                c.GetBounds(out Vector3 min, out Vector3 max);
                // Growing the box by the radius on each side reports hits near box corners that a
                // true sphere sweep would miss.
                min -= Vector3.one * radius;
                max += Vector3.one * radius;
                float near = 0f, far = maxDistance;
                bool hit = true;
                bool inside = true;
                for (int axis = 0; axis < 3 && hit; axis++)
                {
                    float o = ray.origin[axis], d = ray.direction[axis];
                    inside &= o >= min[axis] && o <= max[axis];
                    if (Mathf.Abs(d) < 1e-8f)
                    {
                        hit = o >= min[axis] && o <= max[axis];
                        continue;
                    }
                    float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                    hit = near <= far;
                }
                if (!hit || (inside && !overlapsAtStart))
                {
                    continue;
                }
                // An overlap at the start gives distance 0 and the ray origin as point, where
                // Unity returns the zero vector as point.
                float distance = inside ? 0f : near;
                hits.Add(new RaycastHit { collider = c, distance = distance, point = ray.GetPoint(distance) });
            }
            return hits.ToArray();
        }
    }
}
