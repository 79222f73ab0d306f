/// <summary>
/// Direction of a coin flow for analytics: coins coming in or going out.
/// </summary>
public enum ResourceFlowType
{
    Source,
    Sink
}
