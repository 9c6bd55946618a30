// Stand-in for the iTween tween library: a tween waits its "delay", runs its "time" (in game time, as its callers set them; a ValueTo calls its onupdate method with the value as it goes, linearly), then sets its end value and calls its onupdate and oncomplete methods by name.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutBounce,
        linear,
    }

    string _method;
    Hashtable _args;
    float _elapsed;

    /// <summary>Arguments as name, value pairs; names are matched without regard to case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    /// <summary>Moves to "position", local when "islocal" is true.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "MoveTo", args);
    }

    /// <summary>Moves from "position" back to where the object is, so it ends where it started.</summary>
    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, "MoveFrom", args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "ScaleTo", args);
    }

    /// <summary>Runs "from" to "to" through the onupdate method, which is called with "to".</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "ValueTo", args);
    }

    /// <summary>Shakes about the object's place and ends there.</summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, "ShakePosition", args);
    }

    /// <summary>Swells the scale and ends at the scale it had.</summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Launch(target, "PunchScale", Hash("amount", amount, "time", time));
    }

    public static void Stop(GameObject target)
    {
        StopWhere(target, tween => true);
    }

    /// <summary>Stops the tweens of one kind, named by the start of the method that made them ("shakeposition", "move").</summary>
    public static void Stop(GameObject target, string type)
    {
        StopWhere(target, tween => tween.IsOfType(type));
    }

    /// <summary>Counts the running tweens of one kind, named as for Stop.</summary>
    public static int Count(GameObject target, string type)
    {
        return Tweens(target).FindAll(tween => tween.IsOfType(type)).Count;
    }

    public static void StopByName(GameObject target, string name)
    {
        StopWhere(target, tween => Equals(tween._args["name"], name));
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in Tweens(target))
            tween.enabled = false;
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in Tweens(target))
            tween.enabled = true;
    }

    static void Launch(GameObject target, string method, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._method = method;
        tween._args = args;
    }

    bool IsOfType(string type)
    {
        return _method.StartsWith(type, StringComparison.OrdinalIgnoreCase);
    }

    static void StopWhere(GameObject target, Predicate<iTween> match)
    {
        foreach (iTween tween in Tweens(target))
            if (match(tween))
                Destroy(tween);
    }

    void Update()
    {
        _elapsed += Time.deltaTime;
        float running = _elapsed - Seconds("delay");
        if (running < 0f)
            return;
        float time = Seconds("time");
        if (running < time)
        {
            if (_method == "ValueTo" && _args["onupdate"] is string onUpdating && _args["from"] is float from && _args["to"] is float to)
                Send(_args["onupdatetarget"] as GameObject ?? gameObject, onUpdating, new object[] { from + (to - from) * running / time });
            return;
        }

        Destroy(this);
        Transform transform = gameObject.transform;
        bool isLocal = _args["islocal"] is bool local && local;
        if (_method == "MoveTo" && isLocal)
            transform.localPosition = (Vector3)_args["position"];
        else if (_method == "MoveTo")
            transform.position = (Vector3)_args["position"];
        else if (_method == "ScaleTo")
            transform.localScale = (Vector3)_args["scale"];

        if (_args["onupdate"] is string onUpdate)
            Send(_args["onupdatetarget"] as GameObject ?? gameObject, onUpdate, _method == "ValueTo" ? new object[] { _args["to"] } : new object[0]);
        if (_args["oncomplete"] is string onComplete)
            Send(_args["oncompletetarget"] as GameObject ?? gameObject, onComplete, _args.ContainsKey("oncompleteparams") ? new object[] { _args["oncompleteparams"] } : new object[0]);
    }

    /// <summary>A time argument in seconds; 0 when the caller set none.</summary>
    float Seconds(string name)
    {
        return _args.ContainsKey(name) ? Convert.ToSingle(_args[name]) : 0f;
    }

    static System.Collections.Generic.List<iTween> Tweens(GameObject target)
    {
        return target.components.FindAll(component => component is iTween && !component.destroyed).ConvertAll(component => (iTween)component);
    }

    static void Send(GameObject target, string method, object[] args)
    {
        foreach (Component component in target.components.ToArray())
            if (component is MonoBehaviour && !(component is iTween))
                Player.Call(component, method, args);
    }
}
