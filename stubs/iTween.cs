// Stand-in for the iTween tweening library: moves and scales over the engine's simulated time.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    static readonly List<iTween> running = new List<iTween>();

    bool isMove;
    Vector3[] points;
    float duration;
    float pathLength;
    float speed;
    float delay;
    float elapsed;
    bool started;
    bool finished;
    bool stopped;
    string onComplete;
    object onCompleteParams;
    GameObject onCompleteTarget;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3[] path = args["path"] as Vector3[];
        if (path == null)
        {
            path = new Vector3[] { (Vector3)args["position"] };
        }
        Launch(target, true, path, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, false, new Vector3[] { (Vector3)args["scale"] }, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in running.ToArray())
        {
            if (ReferenceEquals(tween.gameObject, target))
            {
                tween.Halt();
            }
        }
    }

    public static void Stop()
    {
        foreach (iTween tween in running.ToArray())
        {
            tween.Halt();
        }
    }

    public static int Count(GameObject target)
    {
        int count = 0;
        foreach (iTween tween in running)
        {
            if (ReferenceEquals(tween.gameObject, target) && !tween.finished && !tween.stopped)
            {
                count++;
            }
        }
        return count;
    }

    internal static void Reset()
    {
        foreach (iTween tween in running)
        {
            tween.stopped = true;
        }
        running.Clear();
    }

    /// <summary>
    /// Reads only the time, speed, delay and oncomplete keys, so options that iTween also honours,
    /// such as easetype, looptype and islocal, have no effect in this stub.
    /// </summary>
    static void Launch(GameObject target, bool isMove, Vector3[] points, Hashtable args)
    {
        foreach (iTween old in running.ToArray())
        {
            if (ReferenceEquals(old.gameObject, target) && old.isMove == isMove)
            {
                old.Halt();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.isMove = isMove;
        tween.points = points;
        tween.duration = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.speed = isMove && !args.ContainsKey("time") && args.ContainsKey("speed") ? Convert.ToSingle(args["speed"]) : 0f;
        tween.delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteParams = args["oncompleteparams"];
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        running.Add(tween);
    }

    void Halt()
    {
        stopped = true;
        running.Remove(this);
        Destroy(this);
    }

    void OnDestroy()
    {
        running.Remove(this);
    }

    void Update()
    {
        if (finished || stopped)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!started)
        {
            Begin();
        }
        // Motion here is linear in time and follows straight segments between path points, where
        // iTween applies easing (easeOutExpo unless set) and curves a multi-point path.
        float t = duration > 0f ? (elapsed - delay) / duration : 1f;
        if (t >= 1f)
        {
            Finish();
            return;
        }
        float distance = t * pathLength;
        for (int i = 1; i < points.Length; i++)
        {
            float segment = Vector3.Distance(points[i - 1], points[i]);
            if (distance <= segment || i == points.Length - 1)
            {
                Set(segment > 0f ? Vector3.Lerp(points[i - 1], points[i], distance / segment) : points[i]);
                return;
            }
            distance -= segment;
        }
    }

    void Begin()
    {
        started = true;
        Vector3[] full = new Vector3[points.Length + 1];
        full[0] = isMove ? transform.position : transform.localScale;
        Array.Copy(points, 0, full, 1, points.Length);
        points = full;
        pathLength = PathLength();
        if (speed > 0f)
        {
            duration = pathLength / speed;
        }
    }

    float PathLength()
    {
        float length = 0f;
        for (int i = 1; i < points.Length; i++)
        {
            length += Vector3.Distance(points[i - 1], points[i]);
        }
        return length;
    }

    void Set(Vector3 value)
    {
        if (isMove)
        {
            transform.position = value;
        }
        else
        {
            transform.localScale = value;
        }
    }

    void Finish()
    {
        Set(points[points.Length - 1]);
        finished = true;
        running.Remove(this);
        Destroy(this);
        if (!string.IsNullOrEmpty(onComplete))
        {
            onCompleteTarget.SendMessage(onComplete, onCompleteParams);
        }
    }
}
