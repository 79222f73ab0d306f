// Stand-in for the AdColony video ad network SDK (rewarded V4VC videos).
using System;
using System.Collections.Generic;
using System.Net.Http;

public static class AdColony
{
    public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);

    public delegate void V4VCResultDelegate(bool success, string currencyName, int currencyAmount);

    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private static bool videoAvailable = true;

    public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;
    public static V4VCResultDelegate OnV4VCResult;

    /// <summary>Game server URL called with ?id=&lt;custom id&gt;&amp;amount=&lt;amount&gt; when a video is watched; null skips it.</summary>
    public static string RewardCallbackUrl;
    public static int RewardAmount = 500;
    public static string AppVersion { get; private set; }
    public static string AppId { get; private set; }
    public static string CustomId { get; private set; }
    public static readonly List<string> Zones = new List<string>();
    public static int VideosShown { get; private set; }

    /// <summary>Whether videos are loaded; a change is reported for every configured zone.</summary>
    public static bool VideoAvailable
    {
        get { return videoAvailable; }
        set
        {
            videoAvailable = value;
            foreach (var zone in Zones.ToArray())
            {
                OnAdAvailabilityChange?.Invoke(value, zone);
            }
        }
    }

    /// <summary>Configures the zones; their availability is reported later on the main thread.</summary>
    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        AppVersion = appVersion;
        AppId = appId;
        Zones.Clear();
        Zones.AddRange(zoneIds ?? new string[0]);
        UnityEngine.Debug.Log("AdColony: configured " + appId + " zones " + string.Join(",", Zones));
        var zones = Zones.ToArray();
        Loom.StartSingleThread(() => Loom.DispatchToMainThread(() =>
        {
            foreach (var zone in zones)
            {
                OnAdAvailabilityChange?.Invoke(videoAvailable, zone);
            }
        }));
    }

    public static void SetCustomID(string id)
    {
        CustomId = id;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return videoAvailable && Zones.Contains(zoneId);
    }

    /// <summary>"Plays" a rewarded video: calls the reward URL on a background thread, then reports the reward on the main thread.</summary>
    public static bool ShowV4VC(bool showPopup, string zoneId)
    {
        if (!IsVideoAvailable(zoneId))
        {
            return false;
        }
        VideosShown++;
        string url = RewardCallbackUrl;
        string id = CustomId;
        int amount = RewardAmount;
        UnityEngine.Debug.Log("AdColony: video shown in zone " + zoneId);
        Loom.StartSingleThread(() =>
        {
            if (url != null)
            {
                string call = url + (url.Contains("?") ? "&" : "?") + "id=" + Uri.EscapeDataString(id ?? "") + "&amount=" + amount;
                try
                {
                    using var response = http.GetAsync(call).GetAwaiter().GetResult();
                    UnityEngine.Debug.Log("AdColony: reward callback " + (int)response.StatusCode);
                }
                catch (Exception e)
                {
                    UnityEngine.Debug.Log("AdColony: reward callback failed: " + e.Message);
                }
            }
            Loom.DispatchToMainThread(() => OnV4VCResult?.Invoke(true, "coins", amount));
        });
        return true;
    }
}
