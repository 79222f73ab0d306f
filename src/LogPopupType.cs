/// <summary>
/// Which notification prompt a popup is, for its analytics events.
/// </summary>
public enum LogPopupType
{
    NOTIFICATION,
    BONUS_NOTIFICATION
}
