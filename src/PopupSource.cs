/// <summary>
/// Where a popup button opens its popup from, for analytics.
/// </summary>
public enum PopupSource
{
    None,
    FromPopup
}
