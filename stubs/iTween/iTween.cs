// Stand-in for the iTween tweening library the player and the enemies call: each call adds an
// iTween component to the target that moves or turns it over the given time, fast at first and
// slowing to the end, so that a jump outruns gravity at its start.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private enum Kind
    {
        MoveAdd,
        MoveTo,
        RotateAdd
    }

    private Kind kind_;
    private Vector3 amount_;
    private float time_;
    private float delay_;
    private float elapsed_;
    private bool started_;
    private bool stopped_;

    /// <summary>Key, value pairs.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    /// <summary>Keys "x", "y", "z" (default 0), "time" (default 1) and "delay" (default 0).</summary>
    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Vector3 amount = new Vector3(Read(args, "x", 0f), Read(args, "y", 0f), Read(args, "z", 0f));
        Launch(target, Kind.MoveAdd, amount, Read(args, "time", 1f), Read(args, "delay", 0f));
    }

    public static void MoveAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.MoveAdd, amount, time, 0f);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, Kind.MoveTo, position, time, 0f);
    }

    /// <summary>Euler degrees turned over the time, about the target's own axes.</summary>
    public static void RotateAdd(GameObject target, Vector3 amount, float time)
    {
        Launch(target, Kind.RotateAdd, amount, time, 0f);
    }

    /// <summary>Removes every tween on the target; they do no more steps, even this frame.</summary>
    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.stopped_ = true;
            Destroy(tween);
        }
    }

    private static float Read(Hashtable args, string key, float fallback)
    {
        return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    private static void Launch(GameObject target, Kind kind, Vector3 amount, float time, float delay)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.kind_ = kind;
        tween.amount_ = amount;
        tween.time_ = time;
        tween.delay_ = delay;
    }

    private float Ease(float elapsed)
    {
        return time_ <= 0f || elapsed >= time_ ? 1f : 1f - (float)Math.Pow(2, -10 * elapsed / time_);
    }

    private void Update()
    {
        if (stopped_)
        {
            return;
        }
        if (delay_ > 0f)
        {
            delay_ -= Time.deltaTime;
            return;
        }
        if (!started_)
        {
            // MoveTo heads for the position from where the target stands when the move starts.
            started_ = true;
            if (kind_ == Kind.MoveTo)
            {
                amount_ = amount_ - transform.position;
            }
        }
        // The last step reaches the whole amount and no more.
        float before = Ease(elapsed_);
        elapsed_ += Time.deltaTime;
        float share = Ease(elapsed_) - before;
        if (kind_ == Kind.RotateAdd)
        {
            transform.rotation = transform.rotation * Quaternion.Euler(amount_ * share);
        }
        else
        {
            transform.position += amount_ * share;
        }
        if (elapsed_ >= time_)
        {
            stopped_ = true;
            Destroy(this);
        }
    }
}
