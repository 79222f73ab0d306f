/*
 * Holds static font-set names and character strings; the first four names pair with fsArray
 * entries by index, and "Custom Value" has no matching string.
 */
using UnityEngine;

public class SFConstants : MonoBehaviour
{
    public static string[] FontSetsArray = { "Full Character Set", "Uppercase Alphabet", "Lowercase Alphabet", "Digits Only", "Custom Value" };

    public static string[] fsArray = { "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789.,;:?!-_~#\"'&()[]|`\\/@°+=*$£€<>%", "ABCDEFGHIJKLMNOPQRSTUVWXYZ", "abcdefghijklmnopqrstuvwxyz", "0123456789" };
}
