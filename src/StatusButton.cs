/*
 * Keeps a button's sprites in line with the user's current status. When the status changes, a
 * change animation is assigned and the session marks the change as a new status, it instead opens
 * the new status popup and tracks the event. A session flag can also trigger the change animation
 * directly. Each frame the button is re-enabled.
 */
using System.Collections.Generic;
using Core.Server;
using UnitySlot;
using UnityEngine;

[System.Serializable]
public class StatusButtonSetting {
    public StatusType statusType;
    public Texture2D normalTexture;
    public Texture2D pressTexture;
}

public class StatusButton : MonoBehaviour {
    public List<StatusButtonSetting> statusButtonSetting;
    public ChangeStatusAnimation changeStatusAnimation;
    [field: HideInInspector]
    public StatusType CurrentStatus { get; set; }
    private UIButton uiButton;

    void Awake() {
        uiButton = gameObject.GetComponent<UIButton>();
        CurrentStatus = User.CurrentStatus;
        SetStatusIcon();
    }
    
    void Update() {
        if (CurrentStatus != User.CurrentStatus) {
            // Without an animation, or when the change is not flagged as a new status, only the
            // sprites are updated.
            if (changeStatusAnimation == null || !SessionData.Instance.IsNewStatus) {
                SetStatusIcon();
            } else {
                ShowNewStatusPopup();
            }
            CurrentStatus = User.CurrentStatus;
        }

        if (SessionData.Instance.IsNewStatusAnimate && changeStatusAnimation != null) {
            // The flag is cleared before the animation runs, so each setting of the flag triggers
            // the animation once.
            SessionData.Instance.IsNewStatusAnimate = false;
            changeStatusAnimation.ChangeStatus();
            CurrentStatus = User.CurrentStatus;
        }

        if (!uiButton.isEnabled) {
            uiButton.isEnabled = true;
        }
    }

    public void SetStatusIcon() {
        if (uiButton != null) {
            foreach (var row in statusButtonSetting) {
                if (row.statusType == User.CurrentStatus) {
                    // The button is disabled here, and Update re-enables it on the next frame.
                    uiButton.isEnabled = false;
                    uiButton.normalSprite = row.normalTexture.name;
                    uiButton.pressedSprite = row.pressTexture.name;
                }
            }
        }
    }

    private void ShowNewStatusPopup() {
        // During a new level the popup is not opened and IsNewStatus stays set, but the event is
        // still tracked.
        if (!SessionData.Instance.IsNewLevel) {
            PopupManager.Open("NewStatus");
            SessionData.Instance.IsNewStatus = false;
        }

        EventTracker.VipStatus(User.CurrentStatus);
    }
}
