using UnityEngine;

/// <summary>
/// Colours of the slot tiles: grey for a slot that cannot be played yet.
/// </summary>
public static class Constants
{
    public static Color DisabledSlotGray
    {
        get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
    }

    public static Color White
    {
        get { return Color.white; }
    }
}
