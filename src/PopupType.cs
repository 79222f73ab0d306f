/// <summary>
/// The popup whose button asks for the top bar's level or status animation.
/// </summary>
public enum PopupType
{
    NewLevel,
    NewStatus
}
