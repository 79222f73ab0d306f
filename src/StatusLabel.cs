/*
 * Shows the user's current status as text through StringUtil.GetEnumValue, on start and again
 * whenever a per-frame check sees the status change.
 */
using Core.Server;
using UnitySlot;
using UnityEngine;

public class StatusLabel : MonoBehaviour {
    private UILabel label;
    private StatusType currentStatus;
    public bool isCurrentStatus = true;

    void Start() {
        currentStatus = User.CurrentStatus;
        SetStatusLabel();
    }

    void Update() {
        if (currentStatus != User.CurrentStatus) {
            currentStatus = User.CurrentStatus;
            SetStatusLabel();
        }
    }

    void SetStatusLabel() {
        label = gameObject.GetComponent<UILabel>();
        label.text = StringUtil.GetEnumValue(currentStatus);
    }
}
