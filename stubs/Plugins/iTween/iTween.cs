// Stand-in for the iTween asset: MoveTo, RotateTo, ScaleTo and ValueTo on the frame clock, with callbacks by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeOutQuad, easeOutExpo, linear, easeOutBounce }

    [NonSerialized] private Dictionary<string, object> args;
    [NonSerialized] private string type;
    [NonSerialized] private float time;
    [NonSerialized] private EaseType easeType;
    [NonSerialized] private bool running;
    [NonSerialized] private bool disposed;
    [NonSerialized] private float runningTime;
    [NonSerialized] private float percentage;
    [NonSerialized] private Vector3 fromVector;
    [NonSerialized] private Vector3 toVector;

    /// <summary>A table of alternating keys and values.</summary>
    public static Hashtable Hash(params object[] args)
    {
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        var table = new Hashtable(args.Length / 2);
        for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    /// <summary>Moves in world space to "position" or to "x"/"y"/"z".</summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }

    /// <summary>Rotates to the Euler angles "rotation" or "x"/"y"/"z" in world space, the short way round.</summary>
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }

    /// <summary>Scales to "scale" or "x"/"y"/"z".</summary>
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }

    /// <summary>Sends "onupdate" each frame with the number between "from" and "to" (of the type of "from").</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        // Only plain numbers pass here, unlike iTween's ValueTo, which also tweens Vector2,
        // Vector3, Color and Rect values.
        if (args == null || !args.ContainsKey("onupdate") || !IsNumber(args["from"]) || !IsNumber(args["to"]))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a number 'from' and 'to' property.");
            return;
        }
        if (!args.ContainsKey("easetype")) args["easetype"] = EaseType.linear;
        Launch(target, args, "value");
    }

    /// <summary>Stops and removes every tween on the object.</summary>
    public static void Stop(GameObject target)
    {
        if (!target) return;
        foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
    }

    private static void Launch(GameObject target, Hashtable table, string type)
    {
        if (!target || table == null) return;
        var args = new Dictionary<string, object>();
        // Only time, easetype and the keys that Start, Apply and CallBack read are used. iTween's
        // other keys, such as delay, looptype, speed, islocal and oncompleteparams, are ignored
        // here.
        foreach (DictionaryEntry e in table) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.type = type;
        tween.time = args.TryGetValue("time", out object t) ? Convert.ToSingle(t) : 1f;
        tween.easeType = EaseType.easeOutExpo;
        if (args.TryGetValue("easetype", out object ease))
        {
            if (ease is EaseType et) tween.easeType = et;
            else if (ease is string s && Enum.TryParse(s, true, out EaseType parsed)) tween.easeType = parsed;
        }
    }

    private static bool IsNumber(object o) { return o is float || o is double || o is int || o is long; }

    private void Start()
    {
        if (disposed || args == null) return;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.running && other.type == type && type != "value") other.Dispose();
        }
        Transform t = transform;
        switch (type)
        {
            case "move":
                fromVector = t.position;
                toVector = Target("position", fromVector);
                break;
            case "scale":
                fromVector = t.localScale;
                toVector = Target("scale", fromVector);
                break;
            case "rotate":
                fromVector = t.eulerAngles;
                toVector = Target("rotation", fromVector);
                toVector = new Vector3(ShortWay(fromVector.x, toVector.x), ShortWay(fromVector.y, toVector.y), ShortWay(fromVector.z, toVector.z));
                break;
        }
        running = true;
    }

    private void Update()
    {
        if (!running || disposed) return;
        if (percentage < 1f && time > 0f)
        {
            Apply();
            // This always uses scaled Time.deltaTime; iTween's ignoretimescale option is not read.
            runningTime += Time.deltaTime;
            percentage = runningTime / time;
            return;
        }
        running = false;
        percentage = 1f;
        Apply();
        Dispose();
        CallBack("oncomplete", null);
    }

    private void Dispose()
    {
        running = false;
        disposed = true;
        Destroy(this);
    }

    private Vector3 Target(string key, Vector3 current)
    {
        // Only a Vector3 is read here; iTween also accepts a Transform for position, rotation and
        // scale.
        if (args.TryGetValue(key, out object v) && v is Vector3 vector) return vector;
        Vector3 result = current;
        if (args.ContainsKey("x")) result.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) result.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) result.z = Convert.ToSingle(args["z"]);
        return result;
    }

    private static float ShortWay(float start, float end)
    {
        if (end - start < -180f) return start + (360f - start + end);
        if (end - start > 180f) return start - (360f - end + start);
        return end;
    }

    private void Apply()
    {
        float f = Ease(easeType, percentage);
        Transform t = transform;
        Vector3 v = Vector3.LerpUnclamped(fromVector, toVector, f);
        switch (type)
        {
            case "move":
                t.position = v;
                break;
            case "scale":
                t.localScale = v;
                break;
            case "rotate":
                t.eulerAngles = v;
                break;
            default:
                double from = Convert.ToDouble(args["from"]), to = Convert.ToDouble(args["to"]);
                CallBack("onupdate", Convert.ChangeType(from + (to - from) * f, args["from"].GetType()));
                break;
        }
    }

    private void CallBack(string kind, object parameter)
    {
        if (!(args.TryGetValue(kind, out object m) && m is string method)) return;
        GameObject receiver = args.TryGetValue(kind + "target", out object r) && r is GameObject go ? go : gameObject;
        if (receiver) receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Eased fraction of the way at t in 0..1.</summary>
    private static float Ease(EaseType ease, float t)
    {
        t = Mathf.Clamp01(t);
        switch (ease)
        {
            case EaseType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case EaseType.easeOutExpo:
                return t == 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutBounce:
                if (t < 1f / 2.75f) return 7.5625f * t * t;
                if (t < 2f / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
                if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
                return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
            default:
                return t;
        }
    }
}
