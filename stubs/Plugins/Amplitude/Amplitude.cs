// Stand-in for the Amplitude analytics SDK.
using System.Collections.Generic;
using Newtonsoft.Json;

public sealed record AmplitudeEvent(string Name, IDictionary<string, object> Properties);

public class Amplitude
{
    private static Amplitude instance;

    public static Amplitude Instance { get { return instance ?? (instance = new Amplitude()); } }

    public bool logging;
    public readonly List<AmplitudeEvent> Events = new List<AmplitudeEvent>();

    public void init(string apiKey)
    {
        UnityEngine.Debug.Log("Amplitude: init " + apiKey);
    }

    public string getDeviceId()
    {
        return Device.Phone.DeviceId;
    }

    public void startSession()
    {
        UnityEngine.Debug.Log("Amplitude: session started");
    }

    public void endSession()
    {
        UnityEngine.Debug.Log("Amplitude: session ended");
    }

    public void setUserProperties(IDictionary<string, object> properties)
    {
        UnityEngine.Debug.Log("Amplitude: user properties " + JsonConvert.SerializeObject(properties));
    }

    public void logEvent(string name)
    {
        logEvent(name, null);
    }

    public void logEvent(string name, IDictionary<string, object> properties)
    {
        // Events are only kept in this list and logged in this stub; the real Amplitude SDK
        // uploads them to Amplitude's servers.
        Events.Add(new AmplitudeEvent(name, properties));
        UnityEngine.Debug.Log("Amplitude: event " + name + (properties == null ? "" : " " + JsonConvert.SerializeObject(properties)));
    }
}
