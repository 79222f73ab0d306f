// Stand-in for the OneSignal push notification SDK.
using System;
using System.Collections.Generic;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    private static NotificationReceived handler;
    private static Action<string, string> idsCallback;

    public static string AppId { get; private set; }
    public static string GoogleProjectNumber { get; private set; }
    public static bool Initialized { get; private set; }
    public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

    /// <summary>The OneSignal player id of this device (stable).</summary>
    public static string PlayerId => "os-" + Device.Phone.DeviceId;

    public static void Init(string appId, string googleProjectNumber, NotificationReceived notificationReceived)
    {
        AppId = appId;
        GoogleProjectNumber = googleProjectNumber;
        handler = notificationReceived;
        Initialized = true;
        UnityEngine.Debug.Log("OneSignal: init " + appId);
        if (idsCallback != null)
        {
            var callback = idsCallback;
            idsCallback = null;
            IdsAvailable(callback);
        }
    }

    public static void SendTag(string key, string value)
    {
        Tags[key] = value;
        UnityEngine.Debug.Log("OneSignal: tag " + key + " = " + value);
    }

    /// <summary>Passes the player id and push token (null without permission); waits for Init.</summary>
    public static void IdsAvailable(Action<string, string> callback)
    {
        if (!Initialized)
        {
            idsCallback += callback;
            return;
        }
        callback?.Invoke(PlayerId, Device.Phone.PermissionGranted ? "push-" + Device.Phone.DeviceId : null);
    }

    /// <summary>Delivers a push to the handler given to Init; false when there is none.</summary>
    public static bool Receive(string message, Dictionary<string, object> data, bool isActive)
    {
        UnityEngine.Debug.Log("OneSignal: push " + message);
        if (handler == null)
        {
            return false;
        }
        handler(message, data ?? new Dictionary<string, object>(), isActive);
        return true;
    }
}
