using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that run an action later; the caller starts them on its own behaviour.
/// </summary>
public class WaitAndInvokeAction
{
    private static WaitAndInvokeAction _instance;

    public static WaitAndInvokeAction Instance
    {
        get { return _instance ?? (_instance = new WaitAndInvokeAction()); }
    }

    /// <summary>
    /// Runs the action on the next frame.
    /// </summary>
    public IEnumerator WaitAndInvoke(Action action)
    {
        yield return null;
        action();
    }

    public IEnumerator WaitAndInvoke(Action action, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        action();
    }
}
