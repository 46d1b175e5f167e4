// Stand-in for the Unity engine: Object with Unity's "fake null", Destroy, Instantiate (deep clone), DontDestroyOnLoad.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_DestroyPending;
        [NonSerialized] internal bool m_Destroying;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        [NonSerialized] string m_Name = "";

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName() { return m_Name; }
        internal virtual void SetName(string value) { m_Name = value ?? ""; }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null) || x.m_Destroyed;
            bool yNull = ReferenceEquals(y, null) || y.m_Destroyed;
            if (xNull || yNull) return xNull && yNull;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.m_Destroyed; }

        /// <summary>
        /// Compares references only, so a destroyed object does not Equals null here even though ==
        /// treats it as null; in Unity, Equals follows the same rule as ==.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DestroyImmediate(Object obj) { DestroyImmediate(obj, false); }

        /// <summary>
        /// The allowDestroyingAssets argument is ignored, and no object is refused for being an
        /// asset; Unity refuses to destroy an asset without this flag and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                return;
            }
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (ReferenceEquals(target, null)) return;
            Component c = target as Component;
            GameObject go = c != null ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else target.m_DontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            return Cloner.Clone(original);
        }

        internal virtual Object ShallowCopy()
        {
            Object o = (Object)MemberwiseClone();
            o.m_Destroyed = false;
            o.m_DestroyPending = false;
            o.m_Destroying = false;
            o.m_DontDestroyOnLoad = false;
            return o;
        }
    }

    // Instantiate: clones the object tree and its components; component fields are copied the way Unity's
    // serializer would copy them, and references into the cloned tree are remapped to the clones.
    internal static class Cloner
    {
        internal static Object Clone(Object original)
        {
            GameObject srcGo = original as GameObject;
            Component srcComp = original as Component;
            if (srcComp != null) srcGo = srcComp.gameObject;
            if (srcGo == null)
            {
                Object copy = original.ShallowCopy();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CloneTree(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
            Engine.Reconcile(root);
            return srcComp != null ? map[srcComp] : root;
        }

        static GameObject CloneTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject go = new GameObject(src.name);
            go.m_ActiveSelf = src.m_ActiveSelf;
            go.m_Layer = src.m_Layer;
            go.m_Tag = src.m_Tag;
            Transform st = src.transform, t = go.transform;
            t.m_LocalPosition = st.m_LocalPosition;
            t.m_LocalRotation = st.m_LocalRotation;
            t.m_LocalScale = st.m_LocalScale;
            if (parent != null) { t.m_Parent = parent; parent.m_Children.Add(t); }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.m_Components.ToArray())
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component nc = go.CreateComponent(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in st.m_Children.ToArray())
                if (!child.gameObject.m_Destroyed) CloneTree(child.gameObject, t, map, pairs);
            return go;
        }

        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            lock (s_Fields)
                if (s_Fields.TryGetValue(type, out result)) return result;
            var list = new List<FieldInfo>();
            Assembly engine = typeof(Object).Assembly;
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                bool engineType = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Auto-property backing fields are always copied here, whatever their
                    // attributes; Unity's serializer skips them unless the backing field itself
                    // carries SerializeField.
                    bool serialized = engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)
                        || f.Name.EndsWith(">k__BackingField", StringComparison.Ordinal);
                    if (serialized) list.Add(f);
                }
            }
            result = list.ToArray();
            lock (s_Fields) s_Fields[type] = result;
            return result;
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            CopyFields(src, dst, map, 0);
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
            {
                object value;
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, out value))
                    f.SetValue(dst, value);
            }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t != typeof(object) && t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t)
                && t.Assembly != typeof(object).Assembly && !(t.IsGenericType);
        }

        static bool TryCopy(object v, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            if (v == null)
            {
                // A null field of array, List or serializable-class type is copied to the clone as
                // null; Unity's serializer gives the clone an empty array or list, or a new
                // instance of the class, instead.
                return declared.IsValueType || declared == typeof(string) || typeof(Object).IsAssignableFrom(declared)
                    || declared.IsArray || IsList(declared) || IsSerializableClass(declared);
            }
            Object uo = v as Object;
            if (uo != null)
            {
                Object mapped;
                if (map.TryGetValue(uo, out mapped)) result = mapped;
                return true;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (depth > 8) return false;
            if (t.IsArray && t.GetArrayRank() == 1)
            {
                Array a = (Array)v;
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e;
                    if (!TryCopy(a.GetValue(i), t.GetElementType(), map, depth + 1, out e)) return false;
                    copy.SetValue(e, i);
                }
                result = copy;
                return true;
            }
            if (IsList(t))
            {
                IList list = (IList)v;
                IList copy = (IList)Activator.CreateInstance(t);
                Type et = t.GetGenericArguments()[0];
                foreach (object item in list)
                {
                    object e;
                    if (!TryCopy(item, et, map, depth + 1, out e)) return false;
                    copy.Add(e);
                }
                result = copy;
                return true;
            }
            if (IsSerializableClass(t))
            {
                object copy;
                try { copy = Activator.CreateInstance(t, true); }
                catch { copy = FormatterServices.GetUninitializedObject(t); }
                CopyFields(v, copy, map, depth + 1);
                result = copy;
                return true;
            }
            return false;
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }
    }
}
