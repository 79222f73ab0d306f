/// <summary>
/// Why the session was lost: the network or a session the server broke.
/// </summary>
public enum InvalidSessionType
{
    None,
    LostConnection,
    RuptureSession
}
