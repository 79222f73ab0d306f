// Stand-in for the Bugsnag crash reporting SDK.
using System;
using System.Collections.Generic;

public static class Bugsnag
{
    public static readonly Dictionary<string, Dictionary<string, string>> Tabs = new Dictionary<string, Dictionary<string, string>>();
    public static readonly List<Exception> Notified = new List<Exception>();
    private static string releaseStage;

    public static string ReleaseStage
    {
        get { return releaseStage; }
        set
        {
            releaseStage = value;
            UnityEngine.Debug.Log("Bugsnag: release stage " + value);
        }
    }

    public static void AddToTab(string tab, string key, string value)
    {
        if (!Tabs.TryGetValue(tab, out var entries))
        {
            Tabs[tab] = entries = new Dictionary<string, string>();
        }
        entries[key] = value;
        UnityEngine.Debug.Log("Bugsnag: " + tab + "." + key + " = " + value);
    }

    public static void Notify(Exception exception)
    {
        Notified.Add(exception);
        UnityEngine.Debug.Log("Bugsnag: notify " + exception?.GetType().Name + ": " + exception?.Message);
    }
}
