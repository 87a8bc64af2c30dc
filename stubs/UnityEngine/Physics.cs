// Stand-in for the Unity engine (UnityEngine): rigidbodies and colliders without physics response. Each fixed step a
// rigidbody moves by its velocity, then its colliders are tested by closest point against every other enabled collider.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
    }

    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        /// <summary>The point itself when inside, else the nearest point of the collider.</summary>
        public abstract Vector3 ClosestPoint(Vector3 position);
        internal virtual Vector3 Center => transform.position;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Vector3 Center => transform.TransformPoint(center);
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position) - center, e = size * 0.5f;
            return transform.TransformPoint(center + new Vector3(Mathf.Clamp(p.x, -e.x, e.x), Mathf.Clamp(p.y, -e.y, e.y), Mathf.Clamp(p.z, -e.z, e.z)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Vector3 Center => transform.TransformPoint(center);
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = Center, d = position - c;
            return d.magnitude <= radius ? position : c + d.normalized * radius;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        /// <summary>
        /// A point inside the mesh gets its nearest surface point here, never the point itself,
        /// while Unity returns the point itself for a point inside a convex mesh collider.
        /// </summary>
        public override Vector3 ClosestPoint(Vector3 position)
        {
            if (sharedMesh == null || sharedMesh.triangles.Length == 0) return transform.position;
            Vector3[] v = System.Array.ConvertAll(sharedMesh.vertices, transform.TransformPoint);
            int[] t = sharedMesh.triangles;
            Vector3 best = Vector3.zero;
            float bestDist = float.MaxValue;
            for (int i = 0; i + 2 < t.Length; i += 3)
            {
                Vector3 q = ClosestOnTriangle(position, v[t[i]], v[t[i + 1]], v[t[i + 2]]);
                float d = (q - position).sqrMagnitude;
                if (d < bestDist) { bestDist = d; best = q; }
            }
            return best;
        }

        static Vector3 ClosestOnTriangle(Vector3 p, Vector3 a, Vector3 b, Vector3 c)
        {
            Vector3 ab = b - a, ac = c - a, ap = p - a;
            float d1 = Vector3.Dot(ab, ap), d2 = Vector3.Dot(ac, ap);
            if (d1 <= 0 && d2 <= 0) return a;
            Vector3 bp = p - b;
            float d3 = Vector3.Dot(ab, bp), d4 = Vector3.Dot(ac, bp);
            if (d3 >= 0 && d4 <= d3) return b;
            float vc = d1 * d4 - d3 * d2;
            if (vc <= 0 && d1 >= 0 && d3 <= 0) return a + ab * (d1 / (d1 - d3));
            Vector3 cp = p - c;
            float d5 = Vector3.Dot(ab, cp), d6 = Vector3.Dot(ac, cp);
            if (d6 >= 0 && d5 <= d6) return c;
            float vb = d5 * d2 - d1 * d6;
            if (vb <= 0 && d2 >= 0 && d6 <= 0) return a + ac * (d2 / (d2 - d6));
            float va = d3 * d6 - d5 * d4;
            if (va <= 0 && d4 - d3 >= 0 && d5 - d6 >= 0) return b + (c - b) * ((d4 - d3) / ((d4 - d3) + (d5 - d6)));
            float denom = 1f / (va + vb + vc);
            return a + ab * (vb * denom) + ac * (vc * denom);
        }
    }

    public struct ContactPoint
    {
        public Vector3 point;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
        public GameObject gameObject => collider.gameObject;
        public ContactPoint[] contacts { get; internal set; }
    }

    internal static class Physics
    {
        internal static readonly List<(Collider mover, Collider other, bool trigger)> s_Contacts = new List<(Collider, Collider, bool)>();

        static bool Alive(Collider c) => !c.m_Destroyed && c.enabled && c.gameObject.activeInHierarchy;

        internal static void Step()
        {
            var bodies = Object.FindObjectsOfType<Rigidbody>();
            foreach (var rb in bodies) rb.transform.position += rb.velocity * Time.fixedDeltaTime;
            var colliders = Object.FindObjectsOfType<Collider>();
            // Ended overlaps: a trigger overlap that ends sends OnTriggerExit; a collider gone or disabled just drops out.
            foreach (var pair in s_Contacts.ToArray())
            {
                if (Alive(pair.mover) && Alive(pair.other) && Overlap(pair.mover, pair.other, out _)) continue;
                // A solid collision that ends is dropped without OnCollisionExit. No
                // OnCollisionStay or OnTriggerStay is ever sent for an overlap that lasts, while
                // Unity sends all three.
                s_Contacts.Remove(pair);
                if (pair.trigger && Alive(pair.mover) && Alive(pair.other)) Send(pair.mover, pair.other, "OnTriggerExit");
            }
            foreach (var rb in bodies)
                foreach (var mover in rb.GetComponentsInChildren<Collider>())
                    foreach (var other in colliders)
                    {
                        if (!Alive(mover) || !Alive(other) || other.GetComponentInParent<Rigidbody>() == (object)rb) continue;
                        if (s_Contacts.Exists(c => c.mover == (object)mover && c.other == (object)other)) continue;
                        if (!Overlap(mover, other, out Vector3 point)) continue;
                        bool trigger = mover.isTrigger || other.isTrigger;
                        s_Contacts.Add((mover, other, trigger));
                        if (trigger) Send(mover, other, "OnTriggerEnter");
                        else
                        {
                            // Each Collision carries a single contact point, which is other's
                            // closest point to mover's center. Unity can report several contacts.
                            Broadcast(mover, new Collision { collider = other, contacts = new[] { new ContactPoint { point = point } } }, "OnCollisionEnter");
                            Broadcast(other, new Collision { collider = mover, contacts = new[] { new ContactPoint { point = point } } }, "OnCollisionEnter");
                        }
                    }
        }

        static bool Overlap(Collider mover, Collider other, out Vector3 point)
        {
            point = other.ClosestPoint(mover.Center);
            return (mover.ClosestPoint(point) - point).sqrMagnitude < 1e-8f;
        }

        static void Send(Collider mover, Collider other, string message)
        {
            Broadcast(mover, other, message);
            Broadcast(other, mover, message);
        }

        static void Broadcast(Collider to, object arg, string message)
        {
            var target = to.GetComponentInParent<Rigidbody>()?.gameObject ?? to.gameObject;
            foreach (var c in target.m_Components.ToArray())
                if (c is MonoBehaviour mb && !mb.m_Destroyed) EngineHost.Send(mb, message, arg);
        }
    }
}
