// Stand-in for the Unity engine: colliders, rigidbodies, character controllers and Physics (no
// simulation; a ray with no layer mask hits the nearest collider's box, a masked one hits nothing).
using System.Collections.Generic;

namespace UnityEngine
{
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
        public static Vector3 gravity { get; set; }

        static Physics() { ResetState(); }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
        {
            int key = System.Math.Min(layer1, layer2) * 32 + System.Math.Max(layer1, layer2);
            if (ignore) s_Ignored.Add(key); else s_Ignored.Remove(key);
        }

        // No collisions are simulated, so there is nothing to ignore.
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore) { }

        // No colliders are simulated, so no ray hits anything.
        // The nearest enabled collider of an active object whose box the ray enters (slab test).
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject go in Engine.AllObjects())
            {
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
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) { return false; }

        internal static void ResetState()
        {
            s_Ignored.Clear();
            gravity = new Vector3(0f, -9.81f, 0f);
        }
    }
}
