/// <summary>
/// Popups the hall opens by name; each name is its prefab under Resources/Prefabs/Popup.
/// </summary>
public enum ClientPopup
{
    Authorization,
    Cashbox,
    EnableNotification,
    FPOCashbox,
    FirstRegisterWelcome,
    FollowGroup,
    GooglePlusRate,
    Logout,
    NewYearCashbox,
    RateUs,
    StatusUpdateInfo,
    Welcome
}
