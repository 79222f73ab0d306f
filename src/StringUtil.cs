using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Core.Server;

/// <summary>
/// Text for the screen: coin amounts with thousands separated by spaces, the public user id and
/// the status names.
/// </summary>
public static class StringUtil
{
    private static readonly NumberFormatInfo Grouped = new NumberFormatInfo { NumberGroupSeparator = " ", NumberDecimalDigits = 0 };

    public static string FormatMoney(double value)
    {
        return FormatMoney(value, true);
    }

    /// <summary>
    /// Whole coins; with grouped false the digits are not split, e.g. 1500000 rather than
    /// "1 500 000".
    /// </summary>
    public static string FormatMoney(double value, bool grouped)
    {
        return grouped ? FormatNumber(value) : System.Math.Floor(value).ToString("0", CultureInfo.InvariantCulture);
    }

    public static string FormatNumber(double value)
    {
        return System.Math.Floor(value).ToString("N", Grouped);
    }

    /// <summary>
    /// The id padded to nine digits in groups of three, e.g. 1000001 gives "001-000-001".
    /// </summary>
    public static string FormatUserID(long id)
    {
        return id.ToString("000-000-000", CultureInfo.InvariantCulture);
    }

    public static string GetEnumValue(StatusType status)
    {
        switch (status)
        {
            case StatusType.Silver:
                return "Серебро";
            case StatusType.Gold:
                return "Золото";
            case StatusType.Ruby:
                return "Рубин";
            case StatusType.Emerald:
                return "Изумруд";
            case StatusType.Diamond:
                return "Бриллиант";
            default:
                return "Бронза";
        }
    }

    public static string Dic2Str<TKey, TValue>(IDictionary<TKey, TValue> dictionary)
    {
        return dictionary == null ? "null" : "{" + string.Join(", ", dictionary.Select(p => p.Key + ": " + p.Value)) + "}";
    }
}
