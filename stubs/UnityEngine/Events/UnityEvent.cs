// Plain stand-in for UnityEngine.Events.UnityEvent (not the real engine).
// Persistent calls (what the inspector would wire: a target object and a method name) are kept in a
// serialized list, so Instantiate copies them and remaps targets inside the copied hierarchy; they
// are added host-side with AddPersistentListener and invoked by reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    /// <summary>
    /// Unlike UnityEngine's UnityEventBase, this stub has no AddListener or RemoveListener for
    /// runtime listeners, so Invoke runs only the persistent calls added through
    /// AddPersistentListener.
    /// </summary>
    [Serializable]
    public abstract class UnityEventBase
    {
        private List<PersistentCall> m_persistentCalls = new List<PersistentCall>();

        /// <summary>Host-side: wires target.methodName (any access; no parameter, or the event's one).</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            Calls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        private List<PersistentCall> Calls
        {
            get { return m_persistentCalls ?? (m_persistentCalls = new List<PersistentCall>()); }
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in Calls.ToArray())
            {
                if (call.target == null || string.IsNullOrEmpty(call.methodName))
                    continue;
                MethodInfo method = FindMethod(call.target.GetType(), call.methodName, args);
                if (method == null)
                {
                    Debug.LogError("UnityEvent: no method " + call.methodName + " on " + call.target.GetType().Name);
                    continue;
                }
                try
                {
                    method.Invoke(call.target, method.GetParameters().Length == 0 ? null : args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        private static MethodInfo FindMethod(Type type, string name, object[] args)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name)
                        continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0)
                        return m;
                    if (ps.Length == 1 && args.Length == 1 && (args[0] == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(args[0])))
                        return m;
                }
            }
            return null;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void Invoke()
        {
            InvokePersistent(new object[0]);
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
        }
    }
}
