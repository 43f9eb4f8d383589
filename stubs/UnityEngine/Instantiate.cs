// Stand-in for Unity's Object.Instantiate (no Unity engine here): copies the object tree with new components, copies serialized fields deeply and remaps references into the copy.
#pragma warning disable SYSLIB0050
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public partial class Object
    {
        public static Object Instantiate(Object original) => Clone(original, null, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Clone(original, parent, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Clone(original, null, true, position, rotation);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);

        static Object Clone(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_GameObject;
            if ((object)source == null)
            {
                // Assets that are neither GameObject nor Component get a shallow memberwise copy
                // here, so any list, array or class field is shared with the original. Unity
                // copies their serialized data deeply instead.
                Object copy = (Object)original.MemberwiseClone();
                copy.m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextInstanceId);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component from, Component to)>();
            SceneKind kind = parent != null ? parent.m_GameObject.m_Kind : SceneKind.Scene;
            GameObject root = CloneNode(source, null, kind, map, pairs);
            root.m_Name = source.m_Name + "(Clone)";

            foreach (var (from, to) in pairs) CopySerialized(from, to, map);

            Transform rt = root.m_Transform;
            if (parent != null)
            {
                rt.m_Parent = parent;
                parent.m_Children.Add(rt);
            }
            else
            {
                Engine.RootList(kind).Add(root);
                rt.m_LocalPosition = hasPose ? position : source.m_Transform.position;
                rt.m_LocalRotation = hasPose ? rotation : source.m_Transform.rotation;
            }

            foreach (var (_, to) in pairs) Engine.Register(to);
            if (kind != SceneKind.Asset)
                foreach (var (_, to) in pairs) if (to.m_GameObject.activeInHierarchy) Engine.RequestAwake(to);

            return map[original];
        }

        static GameObject CloneNode(GameObject s, Transform parent, SceneKind kind, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            Transform st = s.m_Transform;
            GameObject d = new GameObject(s.m_Name, st is RectTransform, kind, false);
            d.m_ActiveSelf = s.m_ActiveSelf;
            d.tag = s.tag;
            d.layer = s.layer;
            Transform dt = d.m_Transform;
            dt.m_LocalPosition = st.m_LocalPosition;
            dt.m_LocalRotation = st.m_LocalRotation;
            dt.m_LocalScale = st.m_LocalScale;
            if (st is RectTransform sr) ((RectTransform)dt).m_SizeDelta = sr.m_SizeDelta;
            if (parent != null)
            {
                dt.m_Parent = parent;
                parent.m_Children.Add(dt);
            }
            map[s] = d;
            map[st] = dt;
            foreach (Component c in s.m_Components)
            {
                if (c is Transform) continue;
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = d;
                d.m_Components.Add(n);
                if (c is Behaviour cb) ((Behaviour)n).m_Enabled = cb.m_Enabled;
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in st.m_Children) CloneNode(child.m_GameObject, dt, kind, map, pairs);
            return d;
        }

        // ------------------------------------------------------------ serialized-field copying

        static readonly Dictionary<Type, FieldInfo[]> s_SerializedFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_Serializable = new Dictionary<Type, bool>();

        static void CopySerialized(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map, 0));
        }

        /// <summary>Public or [SerializeField], instance, not [NonSerialized], not readonly, of a type Unity serializes; below the engine base classes.</summary>
        static FieldInfo[] SerializedFields(Type t)
        {
            if (s_SerializedFields.TryGetValue(t, out FieldInfo[] cached)) return cached;
            List<FieldInfo> list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component)
                 && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializableType(f.FieldType)) continue;
                    list.Add(f);
                }
            }
            cached = list.ToArray();
            s_SerializedFields[t] = cached;
            return cached;
        }

        static bool IsSerializableType(Type t)
        {
            if (s_Serializable.TryGetValue(t, out bool ok)) return ok;
            s_Serializable[t] = false;
            // Arrays of arrays and lists of lists pass these checks, so nested collections are
            // copied here. Unity does not serialize nested collections, so it leaves them out of
            // the copy.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) ok = true;
            else if (typeof(Object).IsAssignableFrom(t)) ok = true;
            else if (t.IsArray) ok = t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) ok = IsSerializableType(t.GetGenericArguments()[0]);
            else if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) ok = false;
            else if (t.Namespace != null && t.Namespace.StartsWith("System", StringComparison.Ordinal)) ok = false;
            else ok = t.IsDefined(typeof(SerializableAttribute), false);
            s_Serializable[t] = ok;
            return ok;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            // A null field stays null in the copy. Unity's serialization does not keep null for
            // strings, arrays, lists or plain serializable classes; it gives them empty or
            // default-constructed values.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            if (t.IsPrimitive || t.IsEnum || value is string) return value;
            if (depth > 10) return null;
            if (value is Array array)
            {
                Type element = t.GetElementType();
                Array copy = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (t.IsValueType && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal)) return value;
            object target = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t)
                : Activator.CreateInstance(t, true);
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = t; k != null && k != typeof(object); k = k.BaseType)
            {
                foreach (FieldInfo f in k.GetFields(flags))
                {
                    if (f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
                    bool serialized = (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsInitOnly && IsSerializableType(f.FieldType);
                    if (serialized) f.SetValue(target, CopyValue(f.GetValue(value), map, depth + 1));
                    else if (t.IsValueType) f.SetValue(target, f.GetValue(value));
                }
            }
            return target;
        }
    }
}
