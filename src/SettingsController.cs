/*
 * Settings screen that loads the music, sound and notification toggles, the user ID and the build
 * version from SessionData and from a "variables" file. The Revert methods flip the matching
 * stored flags when the toggles call them. State is read again on Awake and whenever the
 * application regains focus, and the notification toggle is also kept in step with SessionData on
 * every frame.
 */
using Core.Server;
using UnityEngine;
using UnitySlot;

/// <summary>
/// SettingsController
/// </summary>
public class SettingsController : MonoBehaviour
{
    public GameObject soundCheckbox;
    public GameObject musicCheckbox;
    public GameObject notificationCheckbox;

    public UILabel IDLabel;
    public UILabel BuildVersionLabel;
   
    private void Awake()
    {
        SetStartState();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            SetStartState();
        }
    }

    private void Update()
    {
        // The notification flag can change outside this screen, so the toggle is checked every
        // frame. It is written only when it differs from the stored value.
        if (notificationCheckbox != null && notificationCheckbox.GetComponent<UIToggle>() != null && notificationCheckbox.GetComponent<UIToggle>().value != SessionData.Instance.IsShowNotification)
        {
            notificationCheckbox.GetComponent<UIToggle>().value = SessionData.Instance.IsShowNotification;
        }
    }

    /// <summary>
    /// Устанавливает начальные состояния чекбоксов музыки, звуков и имя пользователя.
    /// </summary>
    private void SetStartState()
    {
        SessionData sessionData = SessionData.Instance;
        // The file is read on every call, including each regain of focus, and it feeds only the
        // build version label.
        SlotVariables variables = JsonUtil.DeserializeFromFile<SlotVariables>("variables");

        // music
        if (musicCheckbox != null)
            musicCheckbox.GetComponent<UIToggle>().isChecked = sessionData.IsPlayMusic;

        //sound
        if (soundCheckbox != null)
            soundCheckbox.GetComponent<UIToggle>().value = sessionData.IsPlaySound;

        // notification
        if (notificationCheckbox != null)
            notificationCheckbox.GetComponent<UIToggle>().value = sessionData.IsShowNotification;
    
        // id user
        if (IDLabel != null)
            IDLabel.text = StringUtil.FormatUserID(User.ID);

        // Build version
        if (BuildVersionLabel != null)
        {
            BuildVersionLabel.text = string.Format("Версия [b]{0}[-]", variables.BundleVersion);
        }
    }

    /// <summary>
    /// Flips the stored music flag and tells the object tagged "VolumeButton", if one exists,
    /// through SendMessage. A missing handler on that object is not treated as an error.
    /// </summary>
    public void RevertMusicState()
    {
        SessionData.Instance.IsPlayMusic = !SessionData.Instance.IsPlayMusic;

        //notify VolumeButton, song IS PLAYING
        GameObject vb = GameObject.FindGameObjectWithTag("VolumeButton");

        if (vb != null)
            vb.SendMessage("ChangeMusicStateMessage", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Works like RevertMusicState but for the sound flag, and it also logs the new value.
    /// </summary>
    public void RevertSoundState()
    {
        SessionData.Instance.IsPlaySound = !SessionData.Instance.IsPlaySound;
        
        //notify VolumeButton, sound IS PLAYING
        GameObject vb = GameObject.FindGameObjectWithTag("VolumeButton");

        if (vb != null)
            vb.SendMessage("ChangeSoundStateMessage", SendMessageOptions.DontRequireReceiver);

        LogUtil.D(this, "SessionData.Instance.isPlaySound: " + SessionData.Instance.IsPlaySound);
    }

    public void RevertNotificationState()
    {
        SessionData.Instance.IsShowNotification = !SessionData.Instance.IsShowNotification;
        // Marks that the user changed this setting, in addition to storing the new value.
        SessionData.Instance.IsNotificationSettingChanged = true;
        
        LogUtil.D(this, "SessionData.Instance.isShowNotification: "+SessionData.Instance.IsShowNotification);
    }

    /// <summary>
    /// Returns false only when both music and sound are off.
    /// </summary>
    private bool isSoundEnabled()
    {
        SessionData sessionData = SessionData.Instance;

        if (!sessionData.IsPlayMusic && !sessionData.IsPlaySound)
        {
            return false;
        }

        return true;
    }
}
