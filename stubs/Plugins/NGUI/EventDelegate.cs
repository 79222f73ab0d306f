// Stand-in for NGUI: EventDelegate (a callback kept as target and method name, so Instantiate remaps it).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

[Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] private MonoBehaviour mTarget;
    [SerializeField] private string mMethodName;
    [NonSerialized] private Callback mCachedCallback;
    [NonSerialized] private bool mRawDelegate;

    /// <summary>Removed from a tween's onFinished once it has run.</summary>
    public bool oneShot;

    public EventDelegate(Callback call)
    {
        Set(call);
    }

    public EventDelegate(MonoBehaviour target, string methodName)
    {
        mTarget = target;
        mMethodName = methodName;
    }

    private void Set(Callback call)
    {
        mCachedCallback = call;
        mTarget = call?.Target as MonoBehaviour;
        mRawDelegate = call != null && ReferenceEquals(mTarget, null);
        mMethodName = mRawDelegate || call == null ? null : call.Method.Name;
    }

    /// <summary>Calls the callback; false when it has no live target.</summary>
    public bool Execute()
    {
        if (!mRawDelegate)
        {
            if (mTarget == null || string.IsNullOrEmpty(mMethodName)) return false;
            if (mCachedCallback == null || !ReferenceEquals(mCachedCallback.Target, mTarget))
            {
                MethodInfo m = FindMethod(mTarget.GetType(), mMethodName);
                if (m == null)
                {
                    Debug.LogError("Could not find method '" + mMethodName + "' on " + mTarget.GetType());
                    return false;
                }
                mCachedCallback = (Callback)Delegate.CreateDelegate(typeof(Callback), mTarget, m);
            }
        }
        if (mCachedCallback == null) return false;
        mCachedCallback();
        return true;
    }

    private static MethodInfo FindMethod(Type type, string name)
    {
        for (Type t = type; t != null; t = t.BaseType)
        {
            // This stub finds only parameterless void methods, unlike NGUI's EventDelegate, which
            // can also bind methods that take parameters.
            MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            if (m != null && m.ReturnType == typeof(void)) return m;
        }
        return null;
    }

    public override bool Equals(object obj)
    {
        if (obj is Callback call)
        {
            if (mRawDelegate) return mCachedCallback == call;
            return ReferenceEquals(call.Target, mTarget) && call.Method.Name == mMethodName;
        }
        if (obj is EventDelegate del) return ReferenceEquals(del.mTarget, mTarget) && del.mMethodName == mMethodName && (!mRawDelegate || del.mCachedCallback == mCachedCallback);
        return false;
    }

    public override int GetHashCode() { return mMethodName != null ? mMethodName.GetHashCode() : 0; }

    /// <summary>Runs every delegate of the list; exceptions are logged.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        for (int i = 0; i < list.Count;)
        {
            EventDelegate del = list[i];
            if (del != null)
            {
                try
                {
                    del.Execute();
                }
                catch (Exception e)
                {
                    Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                }
                if (i >= list.Count) break;
                if (list[i] != del) continue;
            }
            // A oneShot delegate stays in the list after it runs in this stub, unlike NGUI, which
            // removes it from the list at this point.
            i++;
        }
    }

    /// <summary>Replaces the list's delegates with this callback.</summary>
    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    /// <summary>Adds the callback unless the list already holds it.</summary>
    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot = false)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
        {
            if (d != null && d.Equals(callback)) return d;
        }
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    /// <summary>Adds the delegate unless the list already holds an equal one.</summary>
    public static void Add(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null || ev == null || list.Exists(d => d != null && d.Equals(ev))) return;
        list.Add(ev);
    }
}
