/*
 * Runs an EventHandler once after a delay and then removes itself; the countdown can be paused and
 * resumed, and AddDelayedActionToObject attaches and starts one on a GameObject.
 */
using UnityEngine;
using System;

// A simple helper script to execute a function on any object some time in the future.

public class ExecuteOnTime : MonoBehaviour
{
    private DateTime startTime;
    private bool paused;

    public TimeSpan time;
    public EventHandler action;

    private ExecuteOnTime(TimeSpan time, EventHandler action)
    {
        this.time = time;
        this.action = action;
    }

    void Start ()
    {
        Reset();
    }

    public void Reset()
    {
        startTime = DateTime.Now;
    }

    public void Pause()
    {
        if (paused) return;

        // Elapsed time is taken off the remaining delay, so Resume only needs a fresh start time.
        // For example, a 10 s delay paused after 4 s leaves 6 s.
        time -= DateTime.Now - startTime;
        paused = true;
    }

    public void Resume()
    {
        if (!paused) return;

        startTime = DateTime.Now;
        paused = false;
    }

    public void Stop()
    {
        NGUITools.Destroy(this);
    }

    void Update ()
    {
        if (paused) return;

        if (DateTime.Now - startTime >= time)
        {
            if (action != null)
                action(this.gameObject, null);

            NGUITools.Destroy(this);
        }
    }

    public static ExecuteOnTime AddDelayedActionToObject(GameObject obj, TimeSpan time, EventHandler action)
    {
        ExecuteOnTime ea = obj.AddComponent<ExecuteOnTime>();
        ea.time = time;
        ea.action += action;

        ea.Reset();

        return ea;
    }
}
