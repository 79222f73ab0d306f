// Stand-in for the iTween asset: MoveTo, RotateTo, ScaleTo and ValueTo on the frame clock, with callbacks by name.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch
    }

    [NonSerialized] private Dictionary<string, object> args;
    [NonSerialized] private string type;
    [NonSerialized] private float time;
    [NonSerialized] private float delay;
    [NonSerialized] private EaseType easeType;
    [NonSerialized] private bool isLocal;
    [NonSerialized] private bool running;
    [NonSerialized] private bool disposed;
    [NonSerialized] private float runningTime;
    [NonSerialized] private float percentage;
    [NonSerialized] private Vector3 fromVector;
    [NonSerialized] private Vector3 toVector;
    [NonSerialized] private object fromValue;
    [NonSerialized] private object toValue;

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

    /// <summary>Moves to "position" (Vector3 or Transform) or to "x"/"y"/"z"; "islocal" for local space.</summary>
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move"); }

    /// <summary>Rotates to the Euler angles "rotation" (Vector3 or Transform) or "x"/"y"/"z", the short way round.</summary>
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate"); }

    /// <summary>Scales to "scale" (Vector3 or Transform) or "x"/"y"/"z".</summary>
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale"); }

    /// <summary>Sends "onupdate" each frame with the value between "from" and "to" (of their type).</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (args == null || !args.ContainsKey("onupdate") || !args.ContainsKey("from") || !args.ContainsKey("to"))
        {
            Debug.LogError("iTween Error: ValueTo() requires an 'onupdate' callback function and a 'from' and 'to' property.");
            return;
        }
        object from = args["from"], to = args["to"];
        bool numbers = IsNumber(from) && IsNumber(to);
        if (!numbers && (from.GetType() != to.GetType() || !(from is Vector3 || from is Vector2 || from is Color)))
        {
            Debug.LogError("iTween Error: ValueTo() only works with interpolating Vector3s, Vector2s, floats, ints and Colors!");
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
        foreach (DictionaryEntry e in table) args[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween tween = target.AddComponent<iTween>();
        tween.args = args;
        tween.type = type;
        tween.time = args.TryGetValue("time", out object t) ? Convert.ToSingle(t) : 1f;
        tween.delay = args.TryGetValue("delay", out object d) ? Convert.ToSingle(d) : 0f;
        tween.isLocal = args.TryGetValue("islocal", out object l) && (bool)l;
        tween.easeType = EaseType.easeOutExpo;
        if (args.TryGetValue("easetype", out object ease))
        {
            if (ease is EaseType et) tween.easeType = et;
            else if (ease is string s && Enum.TryParse(s, true, out EaseType parsed)) tween.easeType = parsed;
        }
    }

    private static bool IsNumber(object o) { return o is float || o is double || o is int || o is long || o is ulong || o is uint || o is decimal; }

    private IEnumerator Start()
    {
        if (delay > 0f) yield return new WaitForSeconds(delay);
        if (disposed || args == null) yield break;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other.running && other.type == type && type != "value") other.Dispose();
        }
        CallBack("onstart", null);
        GenerateTargets();
        running = true;
    }

    private void Update()
    {
        if (!running || disposed) return;
        if (percentage < 1f && time > 0f)
        {
            Apply();
            runningTime += Time.deltaTime;
            percentage = runningTime / time;
            return;
        }
        running = false;
        percentage = 1f;
        Apply();
        Dispose();
        CallBack("oncomplete", Arg("oncompleteparams"));
    }

    private void Dispose()
    {
        running = false;
        disposed = true;
        Destroy(this);
    }

    private object Arg(string key) { return args.TryGetValue(key, out object v) ? v : null; }

    private Vector3 Target(string key, Vector3 current, Func<Transform, Vector3> fromTransform)
    {
        object v = Arg(key);
        if (v is Vector3 vector) return vector;
        if (v is Transform tr) return fromTransform(tr);
        Vector3 result = current;
        if (args.ContainsKey("x")) result.x = Convert.ToSingle(args["x"]);
        if (args.ContainsKey("y")) result.y = Convert.ToSingle(args["y"]);
        if (args.ContainsKey("z")) result.z = Convert.ToSingle(args["z"]);
        return result;
    }

    private void GenerateTargets()
    {
        Transform t = transform;
        switch (type)
        {
            case "move":
                fromVector = isLocal ? t.localPosition : t.position;
                toVector = Target("position", fromVector, x => isLocal ? x.localPosition : x.position);
                break;
            case "scale":
                fromVector = t.localScale;
                toVector = Target("scale", fromVector, x => x.localScale);
                break;
            case "rotate":
                fromVector = isLocal ? t.localEulerAngles : t.eulerAngles;
                toVector = Target("rotation", fromVector, x => isLocal ? x.localEulerAngles : x.eulerAngles);
                toVector = new Vector3(ShortWay(fromVector.x, toVector.x), ShortWay(fromVector.y, toVector.y), ShortWay(fromVector.z, toVector.z));
                break;
            default:
                fromValue = args["from"];
                toValue = args["to"];
                break;
        }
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
                if (isLocal) t.localPosition = v;
                else t.position = v;
                break;
            case "scale":
                t.localScale = v;
                break;
            case "rotate":
                if (isLocal) t.localEulerAngles = v;
                else t.eulerAngles = v;
                break;
            default:
                CallBack("onupdate", Value(f));
                return;
        }
        CallBack("onupdate", Arg("onupdateparams"));
    }

    /// <summary>The value at that eased fraction, of the type of "from".</summary>
    private object Value(float f)
    {
        if (fromValue is Vector3 a3) return Vector3.LerpUnclamped(a3, (Vector3)toValue, f);
        if (fromValue is Vector2 a2) return (Vector2)Vector3.LerpUnclamped(a2, (Vector2)toValue, f);
        if (fromValue is Color c)
        {
            Color e = (Color)toValue;
            return new Color(c.r + (e.r - c.r) * f, c.g + (e.g - c.g) * f, c.b + (e.b - c.b) * f, c.a + (e.a - c.a) * f);
        }
        double from = Convert.ToDouble(fromValue), to = Convert.ToDouble(toValue);
        return Convert.ChangeType(from + (to - from) * f, fromValue.GetType());
    }

    private void CallBack(string kind, object parameter)
    {
        if (!(Arg(kind) is string method)) return;
        GameObject receiver = Arg(kind + "target") as GameObject ?? gameObject;
        if (receiver) receiver.SendMessage(method, parameter, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Eased fraction of the way at t in 0..1.</summary>
    private static float Ease(EaseType ease, float t)
    {
        t = Mathf.Clamp01(t);
        string name = ease.ToString();
        if (ease == EaseType.linear || ease == EaseType.punch) return t;
        if (ease == EaseType.spring)
        {
            return (Mathf.Sin(t * Mathf.PI * (0.2f + 2.5f * t * t * t)) * Mathf.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
        }
        string curve = name.Substring(name.StartsWith("easeInOut") ? 9 : name.StartsWith("easeIn") ? 6 : 7);
        Func<float, float> easeIn = p => In(curve, p);
        if (name.StartsWith("easeInOut")) return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
        if (name.StartsWith("easeIn")) return easeIn(t);
        return 1f - easeIn(1f - t);
    }

    private static float In(string curve, float p)
    {
        switch (curve)
        {
            case "Quad": return p * p;
            case "Cubic": return p * p * p;
            case "Quart": return p * p * p * p;
            case "Quint": return p * p * p * p * p;
            case "Sine": return 1f - Mathf.Cos(p * Mathf.PI / 2f);
            case "Expo": return p == 0f ? 0f : Mathf.Pow(2f, 10f * (p - 1f));
            case "Circ": return 1f - Mathf.Sqrt(1f - p * p);
            case "Back": return p * p * (2.70158f * p - 1.70158f);
            case "Elastic": return p == 0f || p == 1f ? p : -Mathf.Pow(2f, 10f * (p - 1f)) * Mathf.Sin((p - 1.075f) * 2f * Mathf.PI / 0.3f);
            default:
                float q = 1f - p;
                float bounce;
                if (q < 1f / 2.75f) bounce = 7.5625f * q * q;
                else if (q < 2f / 2.75f) bounce = 7.5625f * (q -= 1.5f / 2.75f) * q + 0.75f;
                else if (q < 2.5f / 2.75f) bounce = 7.5625f * (q -= 2.25f / 2.75f) * q + 0.9375f;
                else bounce = 7.5625f * (q -= 2.625f / 2.75f) * q + 0.984375f;
                return 1f - bounce;
        }
    }
}
