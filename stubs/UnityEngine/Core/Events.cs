// Engine stand-in: UnityEngine.Events. A UnityEvent holds persistent listeners (set in the inspector: a
// target object and a method name, optionally with an argument) and runtime listeners (AddListener).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public bool hasArgument;
        public int intArgument; // the fixed argument, an int or a bool as the inspector keeps it
        public bool boolArgument;

        internal void Invoke(object[] dynamicArgs)
        {
            if (target == null || string.IsNullOrEmpty(methodName)) return;
            int count = hasArgument ? 1 : dynamicArgs.Length;
            MethodInfo m = null;
            for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                foreach (MethodInfo c in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (c.Name == methodName && c.GetParameters().Length == count) { m = c; break; }
            if (m == null) { Debug.LogError("UnityEvent: no method " + methodName + " on " + target.GetType().Name); return; }
            m.Invoke(target, !hasArgument ? dynamicArgs : new object[] { m.GetParameters()[0].ParameterType == typeof(bool) ? (object)boolArgument : intArgument });
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] internal List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// <summary>Host API (the inspector's part): a persistent listener, a method of a scene object.</summary>
        public void AddPersistentListener(Object target, string methodName)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        /// <summary>Host API: a persistent listener with a fixed argument, as the inspector sets it.</summary>
        public void AddPersistentListener(Object target, string methodName, int argument)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, intArgument = argument, hasArgument = true });
        }

        protected void InvokePersistent(object[] args)
        {
            foreach (PersistentCall call in m_PersistentCalls.ToArray()) call.Invoke(args);
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        [NonSerialized] private List<UnityAction> calls = new List<UnityAction>();
        public UnityEvent() { }
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke()
        {
            InvokePersistent(new object[0]);
            foreach (UnityAction call in calls.ToArray()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        [NonSerialized] private List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public UnityEvent() { }
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new object[] { arg0 });
            foreach (UnityAction<T0> call in calls.ToArray()) call(arg0);
        }
    }
}
