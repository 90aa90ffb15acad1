// Stand-in for the Unity engine: box colliders only. Physics.Raycast hits enabled BoxColliders (not from inside a box);
// each fixed step sends OnCollisionEnter when two boxes, one of them with a Rigidbody, start to overlap.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        Vector3 m_Dir;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; m_Dir = direction.normalized; }
        public Vector3 direction { get { return m_Dir; } set { m_Dir = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + m_Dir * distance; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider?.transform; } }
    }

    public class Collider : Behaviour
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal Vector3 Centre { get { return transform.TransformPoint(center); } }
        /// <summary>The box's three world axes, each scaled to its half extent.</summary>
        internal Vector3[] HalfAxes()
        {
            Quaternion r = transform.rotation;
            Vector3 s = Vector3.Scale(transform.lossyScale, size) * 0.5f;
            return new[] { r * new Vector3(Math.Abs(s.x), 0, 0), r * new Vector3(0, Math.Abs(s.y), 0), r * new Vector3(0, 0, Math.Abs(s.z)) };
        }
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Physics.Simulate here reads none of these fields and moves nothing; in Unity a
        /// non-kinematic body is moved by its velocity and by gravity each fixed step.
        /// </summary>
        public bool isKinematic;
        public bool useGravity = true;
        public Vector3 velocity;
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<(BoxCollider, BoxCollider)> s_setTouching = new HashSet<(BoxCollider, BoxCollider)>();

        static IEnumerable<BoxCollider> Boxes()
        {
            return EngineLoop.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider>()).Where(b => b.enabled);
        }

        /// <summary>
        /// Passes -1, so boxes on the Ignore Raycast layer are hit as well; Unity's default mask
        /// leaves that layer out.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, -1); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default(RaycastHit);
            float best = float.MaxValue;
            foreach (BoxCollider b in Boxes())
            {
                if ((layerMask & (1 << b.gameObject.layer)) == 0) continue;
                if (Intersect(ray, b, out float t, out Vector3 n) && t <= maxDistance && t < best)
                {
                    best = t;
                    hitInfo = new RaycastHit { collider = b, distance = t, point = ray.GetPoint(t), normal = n };
                }
            }
            return hitInfo.collider != null;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        // slab test in the box's own axes; a ray starting inside the box does not hit it
        static bool Intersect(Ray ray, BoxCollider b, out float tHit, out Vector3 normal)
        {
            tHit = 0f; normal = Vector3.zero;
            Vector3[] ax = b.HalfAxes();
            Vector3 d = b.Centre - ray.origin;
            float tMin = float.MinValue, tMax = float.MaxValue;
            Vector3 nMin = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float h = ax[i].magnitude;
                if (h < 1e-6f) return false;
                Vector3 a = ax[i] / h;
                float e = Vector3.Dot(a, d), f = Vector3.Dot(a, ray.direction);
                if (Math.Abs(f) > 1e-7f)
                {
                    float t1 = (e + h) / f, t2 = (e - h) / f;
                    Vector3 n1 = -a * Math.Sign(f);
                    if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; }
                    if (t1 > tMin) { tMin = t1; nMin = n1; }
                    if (t2 < tMax) tMax = t2;
                    if (tMin > tMax) return false;
                }
                else if (Math.Abs(e) > h) return false;
            }
            if (tMin < 0f) return false;
            tHit = tMin; normal = nMin;
            return true;
        }

        // separating axis test of two oriented boxes
        static bool Overlap(BoxCollider a, BoxCollider b)
        {
            Vector3[] A = a.HalfAxes(), B = b.HalfAxes();
            Vector3 d = b.Centre - a.Centre;
            var axes = new List<Vector3>(A.Concat(B));
            foreach (Vector3 x in A) foreach (Vector3 y in B) axes.Add(Vector3.Cross(x, y));
            foreach (Vector3 raw in axes)
            {
                if (raw.sqrMagnitude < 1e-10f) continue;
                Vector3 n = raw.normalized;
                float ra = A.Sum(v => Math.Abs(Vector3.Dot(v, n))), rb = B.Sum(v => Math.Abs(Vector3.Dot(v, n)));
                if (Math.Abs(Vector3.Dot(d, n)) > ra + rb) return false;
            }
            return true;
        }

        /// <summary>One fixed step: OnCollisionEnter to both sides of each pair that starts to touch.</summary>
        internal static void Simulate()
        {
            BoxCollider[] boxes = Boxes().ToArray();
            var now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], c = boxes[j];
                    if (a.transform.root == c.transform.root && a.attachedRigidbody == c.attachedRigidbody) continue;
                    // isKinematic is not read, so a pair whose only Rigidbodies are kinematic
                    // still gets OnCollisionEnter; Unity sends collision messages only when one
                    // side has a non-kinematic Rigidbody.
                    if ((a.attachedRigidbody == null && c.attachedRigidbody == null) || !Overlap(a, c)) continue;
                    now.Add((a, c));
                    if (s_setTouching.Contains((a, c))) continue;
                    string msg = a.isTrigger || c.isTrigger ? "OnTriggerEnter" : "OnCollisionEnter";
                    Send(a, c, msg); Send(c, a, msg);
                }
            // Pairs that stop touching are just dropped, with no Exit or Stay messages, unlike
            // Unity, which sends both.
            s_setTouching.Clear();
            s_setTouching.UnionWith(now);
        }
        static void Send(BoxCollider self, BoxCollider other, string msg)
        {
            if (!self || !other) return;
            GameObject target = self.attachedRigidbody != null ? self.attachedRigidbody.gameObject : self.gameObject;
            object arg = msg == "OnTriggerEnter" ? (object)other : new Collision { collider = other };
            EngineLoop.Message(target, msg, arg);
            if (target != self.gameObject) EngineLoop.Message(self.gameObject, msg, arg);
        }
    }
}
