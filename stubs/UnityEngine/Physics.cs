// Stand-in for the Unity engine: colliders, rigidbodies, character controllers and Physics (no
// simulation; a ray with no layer mask hits the nearest collider's box, a masked one hits nothing;
// trigger boxes tell the objects overlapping them, once a frame).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's physics with no simulation. Each collider adds itself to a shared list when
    /// built, CheckTriggers compares their boxes once a frame to send trigger messages, and Raycast
    /// tests those boxes. Rigidbody, gravity and PhysicMaterial only hold values: unlike Unity,
    /// nothing moves bodies or applies forces here.
    /// </summary>
    public enum RigidbodyConstraints { FreezeAll = 126 }

    public enum CollisionFlags { None = 0, Below = 4 }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float dynamicFriction { get; set; }
        public float staticFriction { get; set; }
        public float bounciness { get; set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public PhysicMaterial material { get; set; }
        protected Collider() { Physics.s_Colliders.Add(this); }
        /// <summary>
        /// Every collider but BoxCollider gets an empty box at the object's position here, whereas
        /// Unity gives the shape's real extent.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); } }
    }

    public class CapsuleCollider : Collider { }

    public class MeshCollider : Collider { }

    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;

        // Moves the transform. There is no collision data: the controller stands on the ground wherever it is,
        // so downward motion is stopped (CollisionFlags.Below) and the rest is applied.
        public CollisionFlags Move(Vector3 motion)
        {
            CollisionFlags flags = CollisionFlags.None;
            if (motion.y < 0f) { motion.y = 0f; flags = CollisionFlags.Below; }
            transform.position = transform.position + motion;
            return flags;
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        internal Vector3 m_Point;
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Vector3 point { get { return m_Point; } }
    }

    public static class Physics
    {
        static readonly HashSet<int> s_Ignored = new HashSet<int>();
        static readonly HashSet<KeyValuePair<Collider, Collider>> s_IgnoredPairs = new HashSet<KeyValuePair<Collider, Collider>>();
        static HashSet<KeyValuePair<Collider, Collider>> s_Touching = new HashSet<KeyValuePair<Collider, Collider>>();
        internal static readonly List<Collider> s_Colliders = new List<Collider>();
        public static Vector3 gravity { get; set; }

        static Physics() { ResetState(); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
            if (ignore) s_Ignored.Add(key); else s_Ignored.Remove(key);
        }

        // The two colliders no longer tell each other of an overlap.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_IgnoredPairs.Add(Pair(collider1, collider2)); else s_IgnoredPairs.Remove(Pair(collider1, collider2));
        }

        static KeyValuePair<Collider, Collider> Pair(Collider a, Collider b)
        {
            return a.GetHashCode() < b.GetHashCode() ? new KeyValuePair<Collider, Collider>(a, b) : new KeyValuePair<Collider, Collider>(b, a);
        }

        // Once a frame: each enabled collider of an active object whose box overlaps a trigger's box,
        // one of the two moved by a Rigidbody or a CharacterController, sends OnTriggerEnter(other)
        // to the scripts of both objects when they meet and OnTriggerExit(other) when they part.
        // A pair lost by a collider disabled or destroyed goes without a message.
        internal static void CheckTriggers()
        {
            s_Colliders.RemoveAll(c => c.m_Destroyed);
            var live = s_Colliders.FindAll(c => c.enabled && c.m_GameObject != null && c.m_GameObject.activeInHierarchy && !c.m_GameObject.m_Destroying);
            var now = new HashSet<KeyValuePair<Collider, Collider>>();
            var enter = new List<KeyValuePair<Collider, Collider>>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    if (a.m_GameObject == b.m_GameObject || !(a.isTrigger || b.isTrigger) || !(Moves(a) || Moves(b))) continue;
                    int la = a.m_GameObject.layer, lb = b.m_GameObject.layer;
                    var p = Pair(a, b);
                    if (s_Ignored.Contains(System.Math.Min(la, lb) * 32 + System.Math.Max(la, lb)) || s_IgnoredPairs.Contains(p)) continue;
                    Bounds ba = a.bounds, bb = b.bounds;
                    Vector3 amin = ba.min, amax = ba.max, bmin = bb.min, bmax = bb.max;
                    if (amin.x > bmax.x || bmin.x > amax.x || amin.y > bmax.y || bmin.y > amax.y || amin.z > bmax.z || bmin.z > amax.z) continue;
                    now.Add(p);
                    if (!s_Touching.Contains(p)) enter.Add(p);
                }
            var exit = new List<KeyValuePair<Collider, Collider>>();
            foreach (var p in s_Touching)
                if (!now.Contains(p) && live.Contains(p.Key) && live.Contains(p.Value)) exit.Add(p);
            s_Touching = now;
            foreach (var p in exit) Tell(p, "OnTriggerExit");
            foreach (var p in enter) Tell(p, "OnTriggerEnter");
        }

        static bool Moves(Collider c) { return c is CharacterController || c.GetComponent<Rigidbody>() != null; }

        static void Tell(KeyValuePair<Collider, Collider> p, string message)
        {
            if (!p.Key.m_Destroyed && !p.Value.m_Destroyed) Engine.SendMessageTo(p.Key.m_GameObject, message, p.Value);
            if (!p.Key.m_Destroyed && !p.Value.m_Destroyed) Engine.SendMessageTo(p.Value.m_GameObject, message, p.Key);
        }

        // The nearest enabled collider of an active object whose box the ray enters (slab test).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject go in Engine.AllObjects())
            {
                // Only the first collider of each object is tested. A ray that starts inside a box
                // hits it at the ray's origin, because near stays 0. Unity tests every collider
                // and misses those the ray starts in.
                Collider col = go.m_Destroyed || !go.activeInHierarchy ? null : go.GetComponent<Collider>();
                if (col == null || !col.enabled) continue;
                Bounds b = col.bounds;
                float near = 0f, far = float.MaxValue;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float o = ray.m_Origin[i], d = ray.m_Direction[i];
                    if (Mathf.Abs(d) < 1e-6f) { if (o < b.min[i] || o > b.max[i]) near = float.MaxValue; continue; }
                    float t1 = (b.min[i] - o) / d, t2 = (b.max[i] - o) / d;
                    near = Mathf.Max(near, Mathf.Min(t1, t2));
                    far = Mathf.Min(far, Mathf.Max(t1, t2));
                }
                if (near > far || near >= best) continue;
                best = near;
                hitInfo.m_Collider = col;
                hitInfo.m_Point = ray.m_Origin + ray.m_Direction * near;
            }
            return hitInfo.m_Collider != null;
        }
        /// <summary>
        /// Both masked overloads report no hit whatever the mask or distance, whereas Unity tests
        /// the colliders on the masked layers.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }

        internal static void ResetState()
        {
            s_Ignored.Clear();
            s_IgnoredPairs.Clear();
            s_Touching.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
