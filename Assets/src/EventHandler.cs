/*
 * String-keyed game events. Listeners register under an event name with an Action of 0 to 5
 * arguments; ExecuteEvent calls every listener of that name whose signature matches the argument
 * types, in the order they registered. Listeners may register or unregister while an event runs:
 * the current call goes to the listeners present when it started. The GameObject form sends the
 * event name as a message to the target object: each MonoBehaviour on it and on its active
 * children that has a parameterless method of that name gets it called.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static class EventHandler
{
    private static readonly Dictionary<string, List<Delegate>> s_Events = new Dictionary<string, List<Delegate>>();

    private static void Register(string eventName, Delegate handler)
    {
        List<Delegate> list;
        if (!s_Events.TryGetValue(eventName, out list))
        {
            list = new List<Delegate>();
            s_Events.Add(eventName, list);
        }
        list.Add(handler);
    }

    private static void Unregister(string eventName, Delegate handler)
    {
        List<Delegate> list;
        if (s_Events.TryGetValue(eventName, out list))
        {
            list.Remove(handler);
        }
    }

    private static Delegate[] Listeners(string eventName)
    {
        List<Delegate> list;
        return s_Events.TryGetValue(eventName, out list) ? list.ToArray() : new Delegate[0];
    }

    public static void RegisterEvent(string eventName, Action handler) { Register(eventName, handler); }
    public static void RegisterEvent<T1>(string eventName, Action<T1> handler) { Register(eventName, handler); }
    public static void RegisterEvent<T1, T2>(string eventName, Action<T1, T2> handler) { Register(eventName, handler); }
    public static void RegisterEvent<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler) { Register(eventName, handler); }
    public static void RegisterEvent<T1, T2, T3, T4>(string eventName, Action<T1, T2, T3, T4> handler) { Register(eventName, handler); }
    public static void RegisterEvent<T1, T2, T3, T4, T5>(string eventName, Action<T1, T2, T3, T4, T5> handler) { Register(eventName, handler); }

    public static void UnregisterEvent(string eventName, Action handler) { Unregister(eventName, handler); }
    public static void UnregisterEvent<T1>(string eventName, Action<T1> handler) { Unregister(eventName, handler); }
    public static void UnregisterEvent<T1, T2>(string eventName, Action<T1, T2> handler) { Unregister(eventName, handler); }
    public static void UnregisterEvent<T1, T2, T3>(string eventName, Action<T1, T2, T3> handler) { Unregister(eventName, handler); }
    public static void UnregisterEvent<T1, T2, T3, T4>(string eventName, Action<T1, T2, T3, T4> handler) { Unregister(eventName, handler); }
    public static void UnregisterEvent<T1, T2, T3, T4, T5>(string eventName, Action<T1, T2, T3, T4, T5> handler) { Unregister(eventName, handler); }

    public static void ExecuteEvent(string eventName)
    {
        foreach (Delegate d in Listeners(eventName))
        {
            Action a = d as Action;
            if (a != null) a();
        }
    }

    public static void ExecuteEvent<T1>(string eventName, T1 arg1)
    {
        foreach (Delegate d in Listeners(eventName))
        {
            Action<T1> a = d as Action<T1>;
            if (a != null) a(arg1);
        }
    }

    public static void ExecuteEvent<T1, T2>(string eventName, T1 arg1, T2 arg2)
    {
        foreach (Delegate d in Listeners(eventName))
        {
            Action<T1, T2> a = d as Action<T1, T2>;
            if (a != null) a(arg1, arg2);
        }
    }

    public static void ExecuteEvent<T1, T2, T3>(string eventName, T1 arg1, T2 arg2, T3 arg3)
    {
        foreach (Delegate d in Listeners(eventName))
        {
            Action<T1, T2, T3> a = d as Action<T1, T2, T3>;
            if (a != null) a(arg1, arg2, arg3);
        }
    }

    public static void ExecuteEvent<T1, T2, T3, T4>(string eventName, T1 arg1, T2 arg2, T3 arg3, T4 arg4)
    {
        foreach (Delegate d in Listeners(eventName))
        {
            Action<T1, T2, T3, T4> a = d as Action<T1, T2, T3, T4>;
            if (a != null) a(arg1, arg2, arg3, arg4);
        }
    }

    public static void ExecuteEvent<T1, T2, T3, T4, T5>(string eventName, T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5)
    {
        foreach (Delegate d in Listeners(eventName))
        {
            Action<T1, T2, T3, T4, T5> a = d as Action<T1, T2, T3, T4, T5>;
            if (a != null) a(arg1, arg2, arg3, arg4, arg5);
        }
    }

    /// <summary>
    /// Sends the event to the target's own scripts (a skin reacting to "SkinPerfect"): every
    /// parameterless method of that name on the MonoBehaviours of the target and its active
    /// children is called. A target without such a method ignores the event.
    /// </summary>
    public static void ExecuteEvent(GameObject target, string eventName)
    {
        if (target == null)
        {
            return;
        }
        foreach (MonoBehaviour behaviour in target.GetComponentsInChildren<MonoBehaviour>())
        {
            MethodInfo method = behaviour.GetType().GetMethod(eventName,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (method != null)
            {
                method.Invoke(behaviour, null);
            }
        }
    }
}
