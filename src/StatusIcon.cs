/*
 * Sets this object's sprite to the texture configured for the current status, or for the next
 * status when isCurrentStatus is false. A per-frame check watches both statuses. With a
 * ChangeStatusAnimation on the same object, a change of current status runs the animation instead
 * of setting the sprite, and a change of the next status alone is ignored.
 */
using System.Collections.Generic;
using Core.Server;
using UnitySlot;
using UnityEngine;

[System.Serializable]
public class StatusIconSetting {
    public StatusType statusType;
    public Texture2D texture;
}

public class StatusIcon : MonoBehaviour {
    public List<StatusIconSetting> statusIconSetting;
 
    public bool isCurrentStatus = true;

    private UISprite mSprite;
    private StatusType currentStatus;
    private StatusType nexStatus;
    private ChangeStatusAnimation changeStatusAnimation;

    void Start() {
        currentStatus = User.CurrentStatus;
        nexStatus     = User.NextStatus;
        
        LogUtil.D("currentStatus" + currentStatus);
        
        SetStatusIcon();
        // The animation is looked up after the first icon is set, so the first icon is applied
        // directly.
        if (GetComponent<ChangeStatusAnimation>() != null) {
            changeStatusAnimation = GetComponent<ChangeStatusAnimation>();
        }
    }

    void Update() {
        if (currentStatus != User.CurrentStatus || nexStatus != User.NextStatus) {
            if (changeStatusAnimation == null) {
                SetStatusIcon();
            } else if (currentStatus != User.CurrentStatus) {
                changeStatusAnimation.ChangeStatus();
            }
            currentStatus = User.CurrentStatus;
            nexStatus     = User.NextStatus;
        }
    }

    public void SetStatusIcon() {
        mSprite = gameObject.GetComponent<UISprite>();
        if (mSprite != null) {
            var statusIcon = GetStatusIcon();
            // When no entry matches, the sprite is left unchanged.
            if (statusIcon != null) {
                mSprite.spriteName = statusIcon.name;
            }
        }
    }

    Texture2D GetStatusIcon() {
        foreach (var row in statusIconSetting) {
            // The first row that matches the selected status wins.
            if (row.statusType == User.CurrentStatus && isCurrentStatus) {
                return row.texture;
            } else if (row.statusType == User.NextStatus && !isCurrentStatus) {
                return row.texture;
            }
        }
        return null;
    }
}
