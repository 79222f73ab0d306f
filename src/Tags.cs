/// <summary>
/// Scene tags looked up by name.
/// </summary>
public enum Tags
{
    AdColonyController
}
