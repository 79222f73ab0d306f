/// <summary>
/// The screen a social sign-in panel sits on.
/// </summary>
public enum AuthorizationType
{
    Authorization,
    Settings,
    Friends,
    Gifts
}
