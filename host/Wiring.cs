using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// What Unity's scene and prefab files would hold: objects, their components and the serialized
/// references between them. A reference the builder leaves empty gets a blank object of its type
/// (the art is a placeholder), named after the field.
/// </summary>
public static class Wiring
{
    const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static GameObject Make(string name, Transform parent = null, params Type[] components)
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        foreach (var type in components)
        {
            go.AddComponent(type);
        }
        return go;
    }

    /// <summary>Sets a serialized (possibly private or inherited) field.</summary>
    public static void Set(object target, string field, object value)
    {
        var f = Field(target.GetType(), field);
        if (f == null)
        {
            throw new MissingFieldException(target.GetType().Name, field);
        }
        f.SetValue(target, value);
    }

    public static object Get(object target, string field)
    {
        return Field(target.GetType(), field).GetValue(target);
    }

    static FieldInfo Field(Type type, string name)
    {
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Fields);
            if (f != null) return f;
        }
        return null;
    }

    static IEnumerable<FieldInfo> SerializedFields(Type type)
    {
        for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (var f in t.GetFields(Fields))
            {
                if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly) continue;
                if (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
            }
        }
    }

    /// <summary>
    /// Fills every empty serialized reference of the component: a field named ...This points at
    /// the component's own object; any other gets a blank object under <paramref name="parent"/>
    /// (the component's own object when null). Arrays and lists that exist get their empty slots
    /// filled; a missing array stays missing (its size is the builder's to say).
    /// </summary>
    public static void Fill(Component c, Transform parent = null, params string[] skip)
    {
        parent = parent ?? c.transform;
        // Fields named after one object with their type in front (GameObjectButtonYes,
        // RectTransformButtonYes; TextMoney, RectTransformTextMoney) point at that one object, as in
        // the scene; GameObjects come first.
        var shared = new Dictionary<string, GameObject>();
        var fields = SerializedFields(c.GetType()).OrderBy(f => f.FieldType != typeof(GameObject)).ToList();
        foreach (var f in fields)
        {
            var o = f.GetValue(c) as UnityEngine.Object;
            if (o != null && Key(f) != null) Share(shared, f, o);
        }
        foreach (var f in fields)
        {
            if (Array.IndexOf(skip, f.Name) >= 0) continue;
            var type = f.FieldType;
            var value = f.GetValue(c);
            if (type.IsArray && value is Array array)
            {
                for (int i = 0; i < array.Length; i++)
                {
                    if (IsEmpty(array.GetValue(i)) && CanBlank(type.GetElementType()))
                    {
                        array.SetValue(Blank(type.GetElementType(), f.Name + i, parent), i);
                    }
                }
                continue;
            }
            if (value is IList list && type.IsGenericType)
            {
                var element = type.GetGenericArguments()[0];
                for (int i = 0; i < list.Count; i++)
                {
                    if (IsEmpty(list[i]) && CanBlank(element)) list[i] = Blank(element, f.Name + i, parent);
                }
                continue;
            }
            if (!IsEmpty(value) || !CanBlank(type)) continue;
            if (f.Name.EndsWith("This"))
            {
                f.SetValue(c, Self(c, type));
            }
            else if (Key(f) != null && (shared.TryGetValue(Key(f), out var one) || shared.TryGetValue(f.Name, out one)))
            {
                f.SetValue(c, Self(one.transform, type));
            }
            else
            {
                var blank = Blank(type, f.Name, parent);
                f.SetValue(c, blank);
                if (Key(f) != null) Share(shared, f, (UnityEngine.Object)blank);
            }
        }
    }

    static void Share(Dictionary<string, GameObject> shared, FieldInfo f, UnityEngine.Object o)
    {
        shared[Key(f)] = shared[f.Name] = o as GameObject ?? ((Component)o).gameObject;
    }

    /// <summary>The object's name in a field named after its type and the object, else null.</summary>
    static string Key(FieldInfo f)
    {
        var type = f.FieldType.Name;
        return f.Name.StartsWith(type) && f.Name.Length > type.Length
            && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) ? f.Name.Substring(type.Length) : null;
    }

    static bool IsEmpty(object value)
    {
        if (value == null) return true;
        var o = value as UnityEngine.Object;
        return o is not null && o == null;
    }

    static bool CanBlank(Type type)
    {
        if (type == typeof(AnimationCurve)) return true;
        if (!typeof(UnityEngine.Object).IsAssignableFrom(type)) return false;
        var ns = type.Namespace ?? string.Empty;
        return ns.StartsWith("UnityEngine") || ns.StartsWith("DragonBones");
    }

    static object Self(Component c, Type type)
    {
        if (type == typeof(GameObject)) return c.gameObject;
        if (type.IsAssignableFrom(c.transform.GetType())) return c.transform;
        var own = c.GetComponent(type);
        return own != null ? own : c.gameObject.AddComponent(Concrete(type));
    }

    static Type Concrete(Type type)
    {
        return type == typeof(Collider2D) ? typeof(BoxCollider2D) : type;
    }

    /// <summary>A blank object or asset of the type: art and sound are placeholders here.</summary>
    public static object Blank(Type type, string name, Transform parent)
    {
        if (type == typeof(AnimationCurve)) return new AnimationCurve();
        if (type == typeof(GameObject)) return Make(name, parent);
        if (typeof(Component).IsAssignableFrom(type))
        {
            var go = Make(name, parent);
            if (type.IsAssignableFrom(go.transform.GetType())) return go.transform;
            return go.AddComponent(Concrete(type));
        }
        var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
        asset.name = name;
        return asset;
    }

    public static T Blank<T>(string name) where T : UnityEngine.Object
    {
        return (T)Blank(typeof(T), name, null);
    }
}
