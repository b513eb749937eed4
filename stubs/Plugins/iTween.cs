// Stand-in for the iTween tweening plug-in: MoveTo, MoveFrom and ScaleTo really move or scale the target over the
// "time" they are given. Each tween is an iTween component on the target, advanced in Update with Time.deltaTime
// and its ease function; a new tween of the same kind (move or scale) on a target replaces the running one, and Stop
// removes every tween of the target.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInSine,
        easeOutSine,
        easeInOutSine,
        easeInExpo,
        easeOutExpo,
        easeInOutExpo
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    enum Kind
    {
        Move,
        Scale
    }

    static readonly List<iTween> tweens = new List<iTween>();

    Kind kind;
    bool isLocal;
    Vector3 from;
    Vector3 to;
    bool fromGiven;
    float duration;
    float delay;
    EaseType easeType;
    LoopType loopType;

    bool started;
    bool stopped;
    float elapsed;
    bool reverse;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void Init(GameObject target)
    {
    }

    public static void Stop(GameObject target)
    {
        foreach (var t in tweens.ToArray())
        {
            if (t == null || t.gameObject == target)
                t.Remove();
        }
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args, false);
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Move, args, true);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.Scale, args, false);
    }

    static void Launch(GameObject target, Kind kind, Hashtable args, bool tweenBack)
    {
        foreach (var t in tweens.ToArray())
        {
            if (t == null || (t.gameObject == target && t.kind == kind))
                t.Remove();
        }

        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.to = (Vector3)args[kind == Kind.Move ? "position" : "scale"];
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.easeType = args.ContainsKey("easeType") ? ParseEnum<EaseType>(args["easeType"]) : EaseType.easeOutExpo;
        tween.loopType = args.ContainsKey("loopType") ? ParseEnum<LoopType>(args["loopType"]) : LoopType.none;

        if (tweenBack)
        {
            // Jumps to the given value at once and tweens back to where the target was.
            tween.from = tween.to;
            tween.to = tween.Current;
            tween.fromGiven = true;
            tween.Apply(tween.from);
        }
        tweens.Add(tween);
    }

    static T ParseEnum<T>(object value) where T : struct
    {
        if (value is T)
            return (T)value;
        return (T)Enum.Parse(typeof(T), value.ToString());
    }

    Vector3 Current
    {
        get
        {
            if (kind == Kind.Scale)
                return transform.localScale;
            return isLocal ? transform.localPosition : transform.position;
        }
    }

    void Apply(Vector3 value)
    {
        if (kind == Kind.Scale)
            transform.localScale = value;
        else if (isLocal)
            transform.localPosition = value;
        else
            transform.position = value;
    }

    void Remove()
    {
        stopped = true;
        tweens.Remove(this);
        if (this != null)
            Destroy(this);
    }

    void OnDestroy()
    {
        stopped = true;
        tweens.Remove(this);
    }

    void Update()
    {
        if (stopped)
            return;

        if (!started)
        {
            delay -= Time.deltaTime;
            if (delay > 0f)
                return;
            started = true;
            if (!fromGiven)
                from = Current;
            // The part of the frame left after the delay already counts.
            elapsed = -delay;
        }
        else
        {
            elapsed += Time.deltaTime;
        }

        float t = duration > 0f ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
        float eased = Ease(easeType, reverse ? 1f - t : t);
        Apply(from + (to - from) * eased);

        if (t < 1f)
            return;

        switch (loopType)
        {
            case LoopType.loop:
                elapsed = 0f;
                Apply(from);
                break;
            case LoopType.pingPong:
                elapsed = 0f;
                reverse = !reverse;
                break;
            default:
                Remove();
                break;
        }
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1f);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f) return 0f;
                if (t >= 1f) return 1f;
                return t < 0.5f ? 0.5f * Mathf.Pow(2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow(2f, -20f * t + 10f);
            default: return t;
        }
    }
}
