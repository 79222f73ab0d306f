using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Readers over server JSON. A missing object or key gives 0, false or null (an empty list for
/// arrays), so responses can read optional keys without checks.
/// </summary>
public static class JsonUtil
{
    /// <summary>
    /// Reads a text asset from Resources and deserializes it; null when it is missing.
    /// </summary>
    public static T DeserializeFromFile<T>(string fileName)
    {
        var asset = Resources.Load(fileName) as TextAsset;
        return asset == null ? default(T) : JsonConvert.DeserializeObject<T>(asset.text);
    }

    public static long GetInt(JObject o, string key)
    {
        return GetInt(o, key, 0);
    }

    public static long GetInt(JObject o, string key, int defaultValue)
    {
        var token = Get(o, key);
        if (token == null)
            return defaultValue;
        if (token.Type == JTokenType.Boolean)
            return (bool)token ? 1 : 0;
        return (long)token.Value<double>();
    }

    public static long GetLong(JObject o, string key)
    {
        return GetInt(o, key);
    }

    public static double GetDouble(JObject o, string key)
    {
        var token = Get(o, key);
        return token == null ? 0d : token.Value<double>();
    }

    public static float GetFloat(JObject o, string key)
    {
        return (float)GetDouble(o, key);
    }

    /// <summary>
    /// Status figures may come as numbers or as numeric strings.
    /// </summary>
    public static double GetStatusDouble(JObject o, string key)
    {
        var token = Get(o, key);
        if (token == null)
            return 0d;
        if (token.Type == JTokenType.String)
            return double.Parse((string)token, CultureInfo.InvariantCulture);
        return token.Value<double>();
    }

    public static bool GetBool(JObject o, string key)
    {
        var token = Get(o, key);
        return token != null && token.Value<bool>();
    }

    public static string GetString(JObject o, string key)
    {
        var token = Get(o, key);
        return token == null ? null : token.ToString();
    }

    public static JObject GetJObject(JObject o, string key)
    {
        return Get(o, key) as JObject;
    }

    public static JArray GetJArray(JObject o, string key)
    {
        return Get(o, key) as JArray;
    }

    public static List<T> JarrayToList<T>(JObject o, string key)
    {
        var array = GetJArray(o, key);
        return array == null ? new List<T>() : array.ToObject<List<T>>();
    }

    private static JToken Get(JObject o, string key)
    {
        if (o == null)
            return null;
        var token = o[key];
        return token == null || token.Type == JTokenType.Null ? null : token;
    }
}
