// Stand-in for the iTween tweening plug-in: MoveTo, MoveFrom and ScaleTo really move or scale the target over the
// "time" they are given. Each tween is an iTween component on the target, advanced in Update with Time.deltaTime
// and eased out exponentially (easeOutExpo, the one ease the game asks for); a new tween of the same kind (move or
// scale) on a target replaces the running one, and Stop removes every tween of the target.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutExpo
    }

    public enum LoopType
    {
        none,
        loop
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
    LoopType loopType;

    bool started;
    bool stopped;
    float elapsed;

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
        Stop(target, null);
    }

    /// <summary>Removes the target's tweens of that kind (every kind when null), and tweens whose object is gone.</summary>
    static void Stop(GameObject target, Kind? kind)
    {
        foreach (var t in tweens.ToArray())
        {
            if (t == null || (t.gameObject == target && (kind == null || t.kind == kind)))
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
        Stop(target, kind);

        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.isLocal = args.ContainsKey("islocal") && (bool)args["islocal"];
        tween.to = (Vector3)args[kind == Kind.Move ? "position" : "scale"];
        tween.duration = Convert.ToSingle(args["time"]);
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.loopType = (LoopType)args["loopType"];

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
        OnDestroy();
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
        float eased = t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
        Apply(from + (to - from) * eased);

        if (t < 1f)
            return;

        if (loopType == LoopType.loop)
        {
            elapsed = 0f;
            Apply(from);
        }
        else
        {
            Remove();
        }
    }
}
