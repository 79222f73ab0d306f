// Stand-in for the Frankfort.Threading (Loom) asset: background threads and dispatch to the main thread.
using System;
using System.Collections.Generic;
using System.Threading;
using Frankfort.Threading;
using UnityEngine;
using UnityEngine.Hosting;

namespace Frankfort.Threading
{
    public delegate void ThreadDispatchDelegate();

    /// <summary>Runs the actions dispatched to the main thread, in order, on each Update.</summary>
    public class ThreadPoolScheduler : MonoBehaviour
    {
        private void Update() { Loom.Drain(); }
    }
}

public static class Loom
{
    private sealed class Work
    {
        internal ThreadDispatchDelegate Action;
        internal bool SafeMode;
        internal ManualResetEventSlim Done;
        internal int Generation;
    }

    private static readonly object gate = new object();
    private static readonly Queue<Work> queue = new Queue<Work>();
    private static ThreadPoolScheduler scheduler;
    private static int running;
    private static int blocked;
    private static int generation;
    private static bool registered;
    [ThreadStatic] private static int threadGeneration;

    /// <summary>The scheduler on a DontDestroyOnLoad object "Loom", created once.</summary>
    public static ThreadPoolScheduler CreateThreadPoolScheduler()
    {
        Register();
        if (scheduler) return scheduler;
        var go = new GameObject("Loom");
        UnityEngine.Object.DontDestroyOnLoad(go);
        scheduler = go.AddComponent<ThreadPoolScheduler>();
        return scheduler;
    }

    /// <summary>Runs the action now on the main thread, else queues it for the scheduler's next Update
    /// (blocking until it ran when waitForExecution), dropping it when it comes from a thread started before
    /// the last engine reset. In safe mode exceptions are logged, not thrown.</summary>
    public static void DispatchToMainThread(ThreadDispatchDelegate action, bool waitForExecution = false, bool safeMode = true)
    {
        if (action == null) return;
        Register();
        var work = new Work { Action = action, SafeMode = safeMode };
        if (Environment.CurrentManagedThreadId == Engine.MainThreadId)
        {
            Run(work);
            return;
        }
        if (waitForExecution) work.Done = new ManualResetEventSlim(false);
        lock (gate)
        {
            if (threadGeneration != 0 && threadGeneration != generation + 1) return;
            queue.Enqueue(work);
            if (work.Done == null) return;
            work.Generation = generation;
            blocked++;
        }
        work.Done.Wait();
    }

    /// <summary>Runs the work on a background thread; the engine's frame waits while such threads run.</summary>
    public static Thread StartSingleThread(ThreadStart work)
    {
        Register();
        int gen;
        lock (gate)
        {
            gen = generation;
            running++;
        }
        var thread = new Thread(() =>
        {
            threadGeneration = gen + 1;
            try
            {
                work();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                lock (gate)
                {
                    if (gen == generation) running--;
                }
            }
        });
        thread.IsBackground = true;
        thread.Start();
        return thread;
    }

    /// <summary>Runs what was queued before this frame's drain; work queued meanwhile waits for the next.</summary>
    internal static void Drain()
    {
        int count;
        lock (gate) count = queue.Count;
        for (; count > 0; count--)
        {
            Work work;
            lock (gate)
            {
                if (queue.Count == 0) return;
                work = queue.Dequeue();
            }
            Run(work);
        }
    }

    private static void Run(Work work)
    {
        try
        {
            work.Action();
        }
        catch (Exception e)
        {
            if (!work.SafeMode && work.Done == null) throw;
            Debug.LogException(e);
        }
        finally
        {
            if (work.Done != null)
            {
                lock (gate)
                {
                    if (work.Generation == generation) blocked--;
                }
                work.Done.Set();
            }
        }
    }

    private static void Register()
    {
        lock (gate)
        {
            if (registered) return;
            registered = true;
        }
        Engine.RegisterBusyCheck(() =>
        {
            lock (gate) return running > blocked;
        });
        Engine.Resetting += () =>
        {
            lock (gate)
            {
                foreach (Work w in queue) w.Done?.Set();
                queue.Clear();
                generation++;
                running = 0;
                blocked = 0;
            }
            scheduler = null;
        };
    }
}
