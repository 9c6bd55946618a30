// Stand-in for NGUI's EventDelegate: a callback, or a method found by name on a target with parameters set by index.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    public class Parameter
    {
        public object value;
    }

    public Parameter[] parameters;

    Callback _callback;
    MonoBehaviour _target;
    string _methodName;
    MethodInfo _method;

    public EventDelegate(Callback call)
    {
        _callback = call;
        parameters = new Parameter[0];
    }

    /// <summary>
    /// Binds the method by name, private ones and those of base classes included; parameters has
    /// one entry per parameter of the method.
    /// </summary>
    public EventDelegate(MonoBehaviour target, string methodName)
    {
        _target = target;
        _methodName = methodName;
        for (Type type = target.GetType(); _method == null && type != null; type = type.BaseType)
            _method = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly), m => m.Name == methodName);
        parameters = Array.ConvertAll(_method.GetParameters(), p => new Parameter());
    }

    /// <summary>
    /// Runs the callback or the method; a delegate made from a null callback does nothing.
    /// </summary>
    public void Execute()
    {
        if (_callback != null)
            _callback();
        else if (_method != null)
            _method.Invoke(_target, Array.ConvertAll(parameters, p => p.value));
    }

    /// <summary>
    /// Runs the delegates that are in the list when it is called, in order; a handler that changes
    /// the list does not change this run.
    /// </summary>
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate del in list.ToArray())
            del.Execute();
    }

    /// <summary>
    /// Appends the callback unless it is there already, as NGUI does: adding the same handler
    /// twice runs it once.
    /// </summary>
    public static void Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate del = new EventDelegate(callback);
        if (!list.Contains(del))
            list.Add(del);
    }

    public static void Add(List<EventDelegate> list, EventDelegate del)
    {
        list.Add(del);
    }

    /// <summary>
    /// Removes the first delegate equal to del: the same callback, or the same target and method name.
    /// </summary>
    public static void Remove(List<EventDelegate> list, EventDelegate del)
    {
        list.Remove(del);
    }

    public override bool Equals(object obj)
    {
        EventDelegate other = obj as EventDelegate;
        if (other == null)
            return false;
        if (_callback != null)
            return _callback == other._callback;
        return other._callback == null && _target == other._target && _methodName == other._methodName;
    }

    public override int GetHashCode()
    {
        return _callback != null ? _callback.GetHashCode() : _methodName.GetHashCode();
    }
}
