// Stand-in for the OneSignal push notification SDK.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    /// <summary>The OneSignal player id of this device (stable).</summary>
    public static string PlayerId => "os-" + Device.Phone.DeviceId;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationReceived)
    {
        UnityEngine.Debug.Log("OneSignal: init " + appId);
    }

    public static void SendTag(string key, string value)
    {
        Tags[key] = value;
        UnityEngine.Debug.Log("OneSignal: tag " + key + " = " + value);
    }

    /// <summary>Passes the player id and push token.</summary>
    public static void IdsAvailable(Action<string, string> callback)
    {
        callback?.Invoke(PlayerId, "push-" + Device.Phone.DeviceId);
    }
}
