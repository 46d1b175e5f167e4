// Stand-in for the Unity engine: GameObject (components, active state, Find, SendMessage, Unity-4 shortcuts).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum PrimitiveType { Capsule = 1, Cylinder = 2, Cube = 3, Quad = 5 }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsAsset;
        internal int m_Layer;
        internal string m_Tag = "Untagged";
        readonly Transform m_Transform;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            m_Transform = (Transform)CreateComponent(typeof(Transform));
            Engine.Register(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any value is stored, unlike Unity, which refuses a layer outside 0..31 with an error.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }
        /// <summary>
        /// Any string is stored and null becomes Untagged, unlike Unity, which reports an error for
        /// a tag not defined in the project.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value ?? "Untagged"; } }
        public bool CompareTag(string tag) { return m_Tag == tag; }

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                {
                    GameObject g = t.m_GameObject;
                    if (!g.m_ActiveSelf) return false;
                    if (t.m_Parent == null) return !g.m_IsAsset && !g.m_Destroyed;
                }
                return false;
            }
        }

        // Active by activeSelf along the parents, whether or not the tree is a loaded template.
        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Engine.Reconcile(this);
        }

        // Unity-4 shortcuts.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        internal Component CreateComponent(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
                throw new ArgumentException("AddComponent: '" + type + "' is not a component type that can be added.");
            GameObject previous = Component.s_Constructing;
            Component.s_Constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                Component.s_Constructing = previous;
            }
            c.m_GameObject = this;
            m_Components.Add(c);
            Behaviour b = c as Behaviour;
            if (b != null) Engine.Register(b);
            return c;
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform)) return m_Transform;
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
            Component c = CreateComponent(componentType);
            Behaviour b = c as Behaviour;
            if (b != null) Engine.UpdateState(b);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) return (T)(object)c;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in m_Components)
                if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            T[] all = GetComponentsInChildren<T>(includeInactive);
            return all.Length > 0 ? all[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || ActiveInTree) Collect(m_Transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            GameObject g = t.m_GameObject;
            if (g.m_Destroyed || (!includeInactive && !g.m_ActiveSelf)) return;
            foreach (Component c in g.m_Components)
                if (c is T && !c.m_Destroyed) list.Add((T)(object)c);
            foreach (Transform child in t.m_Children.ToArray())
                Collect(child, includeInactive, list);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
            {
                if (!t.m_GameObject.activeInHierarchy) continue;
                T c = t.m_GameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!Engine.SendMessageTo(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rooted = name[0] == '/';
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in Engine.AllObjects())
            {
                // an object destroyed in this frame is passed over: a scene left is gone for the next
                // (the engine's loads take frames, the stand-in's are at once)
                if (g.m_Destroyed || g.m_DestroyPending || g.name != parts[0] || !g.activeInHierarchy) continue;
                if (rooted && g.m_Transform.m_Parent != null) continue;
                if (parts.Length == 1) return g;
                Transform t = g.m_Transform.Find(string.Join("/", parts, 1, parts.Length - 1));
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            // No MeshFilter or mesh is added, unlike Unity, which gives the primitive a MeshFilter
            // holding its shape; only the renderer and the collider are here.
            go.AddComponent<MeshRenderer>();
            switch (type)
            {
                case PrimitiveType.Cube: go.AddComponent<BoxCollider>(); break;
                case PrimitiveType.Capsule:
                case PrimitiveType.Cylinder: go.AddComponent<CapsuleCollider>(); break;
                default: go.AddComponent<MeshCollider>(); break;
            }
            return go;
        }
    }
}
