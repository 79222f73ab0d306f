using UnityEngine;

/// <summary>
/// Log lines tagged with the caller's class name.
/// </summary>
public static class LogUtil
{
    public static void D(string message)
    {
        Debug.Log(message);
    }

    public static void D(object caller, string message)
    {
        Debug.Log(Format(caller, message));
    }

    public static void I(object caller, string message)
    {
        Debug.Log(Format(caller, message));
    }

    public static void W(object caller, string message)
    {
        Debug.LogWarning(Format(caller, message));
    }

    public static void E(object caller, string message)
    {
        Debug.LogError(Format(caller, message));
    }

    public static void E(object caller, string message, Object context)
    {
        Debug.LogError(Format(caller, message), context);
    }

    private static string Format(object caller, string message)
    {
        // A null caller gives "-", e.g. Format(null, "x") is "[-] x". A derived instance shows its
        // own class name.
        return string.Format("[{0}] {1}", caller == null ? "-" : caller.GetType().Name, message);
    }
}
