// Stand-in for the Bugsnag crash reporting SDK.
using System;

public static class Bugsnag
{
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
        UnityEngine.Debug.Log("Bugsnag: " + tab + "." + key + " = " + value);
    }

    public static void Notify(Exception exception)
    {
        // This stub only logs the exception, unlike Bugsnag, which sends an error report.
        UnityEngine.Debug.Log("Bugsnag: notify " + exception?.GetType().Name + ": " + exception?.Message);
    }
}
