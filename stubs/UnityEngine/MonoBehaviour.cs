// Stand-in for Unity's MonoBehaviour (no Unity engine here): lifecycle messages found by reflection and cached per type, coroutines, Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();
        internal bool m_Started;
        internal Action m_Update, m_FixedUpdate, m_LateUpdate;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine);

        /// <summary>Calls the named parameterless method after time seconds of game time.</summary>
        public void Invoke(string methodName, float time)
        {
            MethodInfo m = Lifecycle.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            Engine.AddTimer(this, time, () => m.Invoke(this, null));
        }

        internal override void EngineAwake()
        {
            Lifecycle info = Lifecycle.Get(GetType());
            if (info.Awake != null) Engine.Call(() => info.Awake.Invoke(this, null));
        }
    }

    /// <summary>The lifecycle methods of one behaviour type (private or public, declared anywhere below MonoBehaviour).</summary>
    internal sealed class Lifecycle
    {
        static readonly Dictionary<Type, Lifecycle> s_Cache = new Dictionary<Type, Lifecycle>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();

        public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnDestroy, OnTriggerEnter2D;

        public static Lifecycle Get(Type t)
        {
            if (!s_Cache.TryGetValue(t, out Lifecycle info))
            {
                info = new Lifecycle
                {
                    Awake = FindMethod(t, "Awake", Type.EmptyTypes),
                    Start = FindMethod(t, "Start", Type.EmptyTypes),
                    Update = FindMethod(t, "Update", Type.EmptyTypes),
                    FixedUpdate = FindMethod(t, "FixedUpdate", Type.EmptyTypes),
                    LateUpdate = FindMethod(t, "LateUpdate", Type.EmptyTypes),
                    OnDestroy = FindMethod(t, "OnDestroy", Type.EmptyTypes),
                    OnTriggerEnter2D = FindMethod(t, "OnTriggerEnter2D", new[] { typeof(Collider2D) }),
                };
                if (info.Start != null && info.Start.ReturnType != typeof(void) && info.Start.ReturnType != typeof(IEnumerator)) info.Start = null;
                s_Cache[t] = info;
            }
            return info;
        }

        public static MethodInfo FindMethod(Type t, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type k = t; k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
            {
                MethodInfo m = k.GetMethod(name, flags, null, parameters, null);
                if (m != null && !m.ContainsGenericParameters) return m;
            }
            return null;
        }

        /// <summary>A message method by name and argument count (for Engine.Broadcast).</summary>
        public static MethodInfo FindMessage(Type t, string name, int argCount)
        {
            var key = (t, name, argCount);
            if (!s_Messages.TryGetValue(key, out MethodInfo found))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type k = t; found == null && k != null && k != typeof(MonoBehaviour) && k != typeof(object); k = k.BaseType)
                {
                    foreach (MethodInfo m in k.GetMethods(flags))
                    {
                        if (m.Name == name && m.GetParameters().Length == argCount && !m.ContainsGenericParameters) { found = m; break; }
                    }
                }
                s_Messages[key] = found;
            }
            return found;
        }
    }
}
