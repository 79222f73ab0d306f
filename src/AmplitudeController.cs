/*
 * Initializes the Amplitude analytics client on Awake, opens and closes its session as the app
 * gains focus or pauses, and reports app opens from a tapped local notification. The notification
 * ID is read from PlayerPrefs, turned into an event key, sent to both trackers and then cleared.
 */
using System.Security.Permissions;
using System;


using UnityEngine;

public class AmplitudeController : MonoBehaviour
{

    public string AndroidAPIKey;
    public string AndroidSecretKey;

    public string iOS_APIKey;
    public string iOS_SecretKey;

    public bool EnableLogging = false;

    /// <summary>
    /// Static, so every instance shares one open-session flag; it keeps startSession and endSession
    /// calls paired.
    /// </summary>
    private static bool isSessionStarted;

    void Awake()
    {
        LogUtil.D(this, "----------START INITITAL AMPLITUDE ANALYTICS----------");
        Amplitude.Instance.logging = this.EnableLogging;
        Amplitude.Instance.init(AndroidAPIKey);

        LogUtil.D(String.Format("Amplitude init result deviceId[{0}]", Amplitude.Instance.getDeviceId()));
        LogUtil.D(this, "----------END INITITAL AMPLITUDE ANALYTICS----------");
        // Checked here for a cold launch; OnApplicationFocus checks again when the app resumes.
        ProccessOpenWithPush();

    }

    void Start()
    {   
    }

    public void OnApplicationFocus(bool focus)
    {
        LogUtil.D(this, String.Format("Game: OnApplicationFocus [{0}]", focus));
        if (focus && !AmplitudeController.isSessionStarted)
        {
            // Start a new session when the app resumes
            Amplitude.Instance.startSession();
            AmplitudeController.isSessionStarted = true;
        }
        ProccessOpenWithPush();
    }


    public void OnApplicationPause(bool pause)
    {
        LogUtil.D(this, String.Format("Game: OnApplicationPause [{0}]", pause));
        if (pause && AmplitudeController.isSessionStarted)
        {
            // End the session, if there is an open one
            Amplitude.Instance.endSession();
            AmplitudeController.isSessionStarted = false;
        }
    }
    void ProccessOpenWithPush()
    {
        // -1 means no tapped notification, both as the default and after the event is sent. For
        // example, ID 5 gives the key PUSH_5, while ID 11 gives PUSH_SO.
        int pushId = PlayerPrefs.GetInt("tappedLocalNotificationID", -1);

        if (pushId != -1)
        {
            LogUtil.D(this, String.Format("Game: Application open with push id [{0}]", pushId));
            String eventPushKey = "PUSH_" + pushId;
            if (pushId == 11)
            {
                eventPushKey = "PUSH_SO";
            }
            if (!String.IsNullOrEmpty(eventPushKey))
            {
                LogUtil.D(this, String.Format("Application open with prepared push id [{0}]", eventPushKey));
                EventTracker.AmplitudeWithoutParam(eventPushKey);
                EventTracker.SimpleTestActionWithoutAmplitude(eventPushKey);
                // Resetting the ID keeps the Awake and focus calls from reporting the same tap
                // twice.
                PlayerPrefs.SetInt("tappedLocalNotificationID", -1);

            }
        }
    }
}
