// Stand-in for Unity's UnityEngine.Events (no Unity engine here): UnityEvent with runtime listeners and persistent (target, method name) listeners that Instantiate remaps.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public sealed class PersistentCall
    {
        [SerializeField] internal Object m_Target;
        [SerializeField] internal string m_MethodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>A listener kept as (target, method name), as wired in a scene; an instantiated copy calls its own copy of the target.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { m_Target = target, m_MethodName = methodName });
        }

        internal void InvokePersistent(object arg, bool hasArg)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray())
            {
                if (call.m_Target == null || string.IsNullOrEmpty(call.m_MethodName)) continue;
                MethodInfo m = FindMethod(call.m_Target.GetType(), call.m_MethodName, hasArg ? arg?.GetType() : null);
                if (m == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.m_MethodName + " on " + call.m_Target);
                    continue;
                }
                try
                {
                    m.Invoke(call.m_Target, m.GetParameters().Length == 0 ? null : new[] { arg });
                }
                catch (TargetInvocationException e) when (e.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        static MethodInfo FindMethod(Type t, string name, Type argType)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            MethodInfo none = null;
            for (Type k = t; k != null; k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name) continue;
                    ParameterInfo[] p = m.GetParameters();
                    if (argType != null && p.Length == 1 && p[0].ParameterType.IsAssignableFrom(argType)) return m;
                    if (p.Length == 0 && none == null) none = m;
                }
            }
            return none;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> m_Calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => m_Calls.Add(call);

        public void RemoveListener(UnityAction call) => m_Calls.Remove(call);

        /// <summary>Persistent listeners first, then runtime ones.</summary>
        public void Invoke()
        {
            InvokePersistent(null, false);
            foreach (UnityAction call in m_Calls.ToArray()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> m_Calls = new List<UnityAction<T0>>();

        /// <summary>
        /// This generic event has no RemoveListener here, while Unity's UnityEvent&lt;T0&gt; has
        /// one. A runtime listener added to it can't be taken off again.
        /// </summary>
        public void AddListener(UnityAction<T0> call) => m_Calls.Add(call);

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0, true);
            foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
        }
    }
}
