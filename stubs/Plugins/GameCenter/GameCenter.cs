// Stand-in for the iOS native plug-in: Game Center sign-in and iCloud key-value storage.
using System;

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
    public string Id { get; }
}

/// <summary>Game Center is not started on this host, so no player signs in.</summary>
public static class GameCenterManager
{
    public static event Action<ISN_Result> OnAuthFinished { add { } remove { } }

    public static bool IsInitialized { get; }
    public static GK_Player Player { get; }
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

/// <summary>The key-value store of an iCloud account with nothing stored in it.</summary>
public class iCloudManager
{
    private static iCloudManager instance;

    public static event Action<ISN_Result> OnCloudInitAction;
    public static event Action<iCloudData> OnCloudDataReceivedAction;

    public static bool HasInstance => instance != null;
    public static iCloudManager Instance => instance ??= new iCloudManager();

    public void init()
    {
        UnityEngine.Debug.Log("iCloud: init");
        OnCloudInitAction?.Invoke(new ISN_Result(true));
    }

    public void requestDataForKey(string key)
    {
        UnityEngine.Debug.Log("iCloud: " + key + " is not stored");
        OnCloudDataReceivedAction?.Invoke(new iCloudData(key, null));
    }
}
