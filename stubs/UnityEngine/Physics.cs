// Stand-in for Unity's physics, the least that lets the scripts run: axis-aligned box and sphere
// colliders, raycasts, overlap tests, trigger enter/exit messages and a simply integrated Rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;
        public Vector3 center;

        internal virtual Vector3 Extents { get { return Vector3.zero; } }
        internal virtual bool IsSphere { get { return false; } }
        internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }
        internal bool Live { get { return !destroyed && m_Enabled && gameObject.activeInHierarchy; } }

        internal float DistanceTo(Vector3 p)
        {
            Vector3 c = WorldCenter, e = Extents, d = p - c;
            if (IsSphere) return Math.Max(0, d.magnitude - e.x);
            Vector3 o = new Vector3(Math.Max(0, Math.Abs(d.x) - e.x), Math.Max(0, Math.Abs(d.y) - e.y), Math.Max(0, Math.Abs(d.z) - e.z));
            return o.magnitude;
        }

        internal bool Overlaps(Collider other)
        {
            if (IsSphere) return other.DistanceTo(WorldCenter) <= Extents.x;
            if (other.IsSphere) return DistanceTo(other.WorldCenter) <= other.Extents.x;
            Vector3 d = WorldCenter - other.WorldCenter, a = Extents, b = other.Extents;
            return Math.Abs(d.x) <= a.x + b.x && Math.Abs(d.y) <= a.y + b.y && Math.Abs(d.z) <= a.z + b.z;
        }

        internal bool Raycast(Ray ray, out float distance)
        {
            Vector3 c = WorldCenter, e = Extents;
            distance = 0;
            if (IsSphere)
            {
                Vector3 oc = ray.origin - c;
                float b = Vector3.Dot(oc, ray.direction), q = Vector3.Dot(oc, oc) - e.x * e.x, h = b * b - q;
                if (h < 0) return false;
                distance = Math.Max(0, -b - (float)Math.Sqrt(h));
                return -b + Math.Sqrt(h) >= 0;
            }
            float tmin = 0, tmax = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { c.x - e.x, c.y - e.y, c.z - e.z }, hi = { c.x + e.x, c.y + e.y, c.z + e.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f) { if (o[i] < lo[i] || o[i] > hi[i]) return false; continue; }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            distance = tmin;
            return tmin <= tmax;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
        internal override Vector3 Extents
        {
            // Extents ignore the transform's rotation, so this box stays aligned to the world
            // axes, while Unity's BoxCollider turns with its object.
            get { Vector3 s = Vector3.Scale(size, transform.lossyScale) / 2; return new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)); }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        internal override bool IsSphere { get { return true; } }
        internal override Vector3 Extents
        {
            get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Vector3(r, r, r); }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public float drag;
        public bool useGravity = true;
        public bool isKinematic;
        public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
    }

    public static class Physics
    {
        private static List<Collider> Colliders()
        {
            List<Collider> list = new List<Collider>();
            foreach (GameObject go in Host.AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    if (c is Collider && ((Collider)c).enabled) list.Add((Collider)c);
                }
            }
            return list;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                // A collider that holds the ray's origin is hit here at distance 0, whereas
                // Unity's Raycast does not detect colliders the ray starts inside.
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(ray, out float d) || d > best) continue;
                best = d;
                found = true;
                hitInfo = new RaycastHit { collider = c, distance = d, point = ray.origin + ray.direction * d };
            }
            return found;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().FindAll(c => c.DistanceTo(position) <= radius).ToArray();
        }

        /// <summary>One fixed step: moves rigidbodies, then sends trigger enter/exit for pairs that changed.</summary>
        internal static void Step(float dt, HashSet<(Collider, Collider)> touching)
        {
            foreach (GameObject go in Host.AllGameObjects())
            {
                Rigidbody rb = go.activeInHierarchy ? go.GetComponent<Rigidbody>() : null;
                if (rb == null || rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * dt;
                rb.velocity = rb.velocity * Math.Max(0, 1 - rb.drag * dt);
                // Bodies pass through solid colliders here: unlike Unity, no contacts are resolved
                // and no collision messages are sent.
                go.transform.position += rb.velocity * dt;
            }
            List<Collider> all = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    // Trigger pairs are reported with no Rigidbody on either object, while Unity
                    // sends trigger messages only when at least one of the two has a Rigidbody.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && a.Overlaps(b)) now.Add((a, b));
                }
            }
            foreach ((Collider a, Collider b) in now)
            {
                if (touching.Contains((a, b)) || !a.Live || !b.Live) continue;
                Host.SendTrigger(a.gameObject, "OnTriggerEnter", b);
                Host.SendTrigger(b.gameObject, "OnTriggerEnter", a);
            }
            foreach ((Collider a, Collider b) in touching)
            {
                if (now.Contains((a, b)) || !a.Live || !b.Live) continue;
                Host.SendTrigger(a.gameObject, "OnTriggerExit", b);
                Host.SendTrigger(b.gameObject, "OnTriggerExit", a);
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
