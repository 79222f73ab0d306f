/*
 * Wraps PlayerPrefs with typed overloads. Add picks the storage form by the static type of the
 * value, and each getter must read the key back in the same form, because PlayerPrefs keeps int
 * and string entries apart. Missing keys give the default; for longs and objects an unparsable or
 * empty string does too. All the list and item getters go through GetObject and share its JSON
 * rules.
 */
using System.Collections.Generic;
using Core.Server;
using Newtonsoft.Json;
using UnityEngine;
using UnitySlot;

/// <summary>
/// The game's settings store over PlayerPrefs. Booleans are kept as 0/1, longs as text, and the
/// stored lists and catalogue items as JSON.
/// </summary>
public static class GamePrefs
{
    public static void Add(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static void Add(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    public static void Add(string key, long value)
    {
        // PlayerPrefs has no 64-bit integer, so the value goes in as text and GetLong parses it
        // back, e.g. 12345678901 round-trips as "12345678901".
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static void Add(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// Overload resolution matters: a value whose static type is object, even a boxed bool or int,
    /// lands here and is saved as a JSON string, which GetBool or GetInt will not read back.
    /// </summary>
    public static void Add(string key, object value)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(value));
    }

    public static bool GetBool(string key)
    {
        return GetBool(key, false);
    }

    public static bool GetBool(string key, bool defaultValue)
    {
        // Any stored nonzero int reads as true; a missing key returns defaultValue through its 0/1
        // form.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static long GetLong(string key)
    {
        return GetLong(key, 0);
    }

    public static long GetLong(string key, int defaultValue)
    {
        long value;
        // An empty or non-numeric string, such as the empty version DeleteSlot writes, yields the
        // int default widened to long, e.g. "" gives 0.
        return long.TryParse(PlayerPrefs.GetString(key, string.Empty), out value) ? value : defaultValue;
    }

    public static string GetString(string key)
    {
        return GetString(key, string.Empty);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static List<SlotInfo> GetSlotList(string key)
    {
        return GetObject<List<SlotInfo>>(key);
    }

    public static List<CashboxItem> GetCashboxItems(string key)
    {
        return GetObject<List<CashboxItem>>(key);
    }

    public static List<SpecialOfferItem> GetSpecialOfferItems(string key)
    {
        return GetObject<List<SpecialOfferItem>>(key);
    }

    public static List<StatusesListItem> GetStatusesListItem(string key)
    {
        return GetObject<List<StatusesListItem>>(key);
    }

    public static BonusesItem GetBonusesItem(string key)
    {
        return GetObject<BonusesItem>(key);
    }

    /// <summary>
    /// Null when nothing is stored under the key.
    /// </summary>
    private static T GetObject<T>(string key) where T : class
    {
        var json = PlayerPrefs.GetString(key, string.Empty);
        // A stored empty string counts as nothing stored; malformed JSON makes JsonConvert throw
        // instead of returning null.
        return string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<T>(json);
    }
}
