/*
 * Turns game events into Amplitude logEvent calls, attaching at most one property in a dictionary
 * (type, source, level or status). The WithoutAmplitude methods and ResourceFlowEvent only write
 * to the Unity console and send nothing. Callers choose the event name where it is a parameter;
 * elsewhere it is fixed in the code.
 */
using System.Collections.Generic;
using Core.Server;
using UnityEngine;

/// <summary>
/// Analytics events. Amplitude gets the events that name it; the rest only reach the log.
/// </summary>
public static class EventTracker
{
    public static void AmplitudeWithoutParam(string eventName)
    {
        Amplitude.Instance.logEvent(eventName);
    }

    public static void AmplitudeWithParam(string eventName, string type)
    {
        Amplitude.Instance.logEvent(eventName, new Dictionary<string, object> { { "type", type } });
    }

    public static void SimpleAction(string action)
    {
        Amplitude.Instance.logEvent(action);
    }

    public static void SimpleActionWithoutAmplitude(string action)
    {
        // Console only; this line and the test variant below differ just in the "Event:" or "Test
        // event:" prefix.
        Debug.Log("Event: " + action);
    }

    public static void SimpleTestActionWithoutAmplitude(string action)
    {
        Debug.Log("Test event: " + action);
    }

    public static void BonusCollected(string type)
    {
        Amplitude.Instance.logEvent("BONUS_COLLECTED", new Dictionary<string, object> { { "type", type } });
    }

    public static void CheckoutOpen(string source, string eventName)
    {
        // The event name comes from the caller, and the source is sent as its only property.
        Amplitude.Instance.logEvent(eventName, new Dictionary<string, object> { { "source", source } });
    }

    public static void Invite(string channel)
    {
        // The channel string itself becomes the event name, with no properties.
        Amplitude.Instance.logEvent(channel);
    }

    public static void NewLevel(int level)
    {
        Amplitude.Instance.logEvent("NEW_LEVEL", new Dictionary<string, object> { { "level", level } });
    }

    public static void VipStatus(StatusType status)
    {
        // ToString sends the enum member's name, not its numeric value.
        Amplitude.Instance.logEvent("VIP_STATUS", new Dictionary<string, object> { { "status", status.ToString() } });
    }

    public static void ResourceFlowEvent(ResourceFlowType flowType, float amount, string itemType, string itemId)
    {
        // Console only; string.Format uses the current culture, so an amount of 1.5 may print as
        // "1,5".
        Debug.Log(string.Format("Resource flow: {0} {1} {2}/{3}", flowType, amount, itemType, itemId));
    }
}
