// Stand-in for the AdColony video ad network SDK (rewarded V4VC videos).
using System;
using System.Collections.Generic;
using System.Net.Http;

public static class AdColony
{
    public delegate void AdAvailabilityChangeDelegate(bool available, string zoneId);

    public delegate void V4VCResultDelegate(bool success, string currencyName, int currencyAmount);

    private const int RewardAmount = 500;
    private static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
    private static readonly List<string> zones = new List<string>();
    private static string customId;

    public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;
    public static V4VCResultDelegate OnV4VCResult;

    /// <summary>Game server URL called with ?id=&lt;custom id&gt;&amp;amount=&lt;amount&gt; when a video is watched; null skips it.</summary>
    public static string RewardCallbackUrl;
    public static int VideosShown { get; private set; }

    /// <summary>Configures the zones; each is reported available later on the main thread.</summary>
    public static void Configure(string appVersion, string appId, params string[] zoneIds)
    {
        zones.Clear();
        zones.AddRange(zoneIds ?? new string[0]);
        UnityEngine.Debug.Log("AdColony: configured " + appId + " zones " + string.Join(",", zones));
        var configured = zones.ToArray();
        Loom.StartSingleThread(() => Loom.DispatchToMainThread(() =>
        {
            foreach (var zone in configured)
            {
                OnAdAvailabilityChange?.Invoke(true, zone);
            }
        }));
    }

    public static void SetCustomID(string id)
    {
        customId = id;
    }

    public static bool IsVideoAvailable(string zoneId)
    {
        return zones.Contains(zoneId);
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
        string id = customId;
        UnityEngine.Debug.Log("AdColony: video shown in zone " + zoneId);
        Loom.StartSingleThread(() =>
        {
            if (url != null)
            {
                string call = url + (url.Contains("?") ? "&" : "?") + "id=" + Uri.EscapeDataString(id ?? "") + "&amount=" + RewardAmount;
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
            Loom.DispatchToMainThread(() => OnV4VCResult?.Invoke(true, "coins", RewardAmount));
        });
        return true;
    }
}
