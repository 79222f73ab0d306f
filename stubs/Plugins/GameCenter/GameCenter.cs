// Stand-in for the iOS native plug-in: Game Center sign-in and iCloud key-value storage.
using System;
using System.Collections.Generic;

public class ISN_Result
{
    public ISN_Result(bool isSucceeded)
    {
        IsSucceeded = isSucceeded;
    }

    public bool IsSucceeded { get; }
}

public class GK_Player
{
    public GK_Player(string id)
    {
        Id = id;
    }

    public string Id { get; }
}

public static class GameCenterManager
{
    public static bool AuthSucceeds = true;
    public static string PlayerId = "1000001";

    public static event Action<ISN_Result> OnAuthFinished;

    public static bool IsInitialized { get; private set; }
    public static GK_Player Player { get; private set; }

    /// <summary>Signs in to Game Center per AuthSucceeds and PlayerId, then raises OnAuthFinished.</summary>
    public static void init()
    {
        IsInitialized = true;
        Player = AuthSucceeds ? new GK_Player("G:" + PlayerId) : null;
        UnityEngine.Debug.Log("GameCenter: auth " + (AuthSucceeds ? "succeeded as " + Player.Id : "failed"));
        OnAuthFinished?.Invoke(new ISN_Result(AuthSucceeds));
    }
}

public class iCloudData
{
    public iCloudData(string key, string stringValue)
    {
        this.key = key;
        this.stringValue = stringValue;
    }

    public string key { get; }
    public string stringValue { get; }
    public bool IsEmpty => string.IsNullOrEmpty(stringValue);
}

public class iCloudManager
{
    private static iCloudManager instance;

    public static bool InitSucceeds = true;
    public static readonly Dictionary<string, string> Storage = new Dictionary<string, string>();

    public static event Action<ISN_Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;

    public static bool HasInstance => instance != null;
    public static iCloudManager Instance => instance ??= new iCloudManager();

    public void init()
    {
        UnityEngine.Debug.Log("iCloud: init " + (InitSucceeds ? "succeeded" : "failed"));
        OnCloudInitAction?.Invoke(new ISN_Result(InitSucceeds));
    }

    public void requestDataForKey(string key)
    {
        Storage.TryGetValue(key, out var value);
        UnityEngine.Debug.Log("iCloud: " + key + " = " + value);
        OnCloudDataReceivedAction?.Invoke(new iCloudData(key, value));
    }

    public void setValue(string key, string value)
    {
        Storage[key] = value;
        UnityEngine.Debug.Log("iCloud: set " + key + " = " + value);
    }
}
