/*
 * Shows only the labels whose configured status matches the user's current status and hides every
 * other label. This runs once, when the component wakes, so later status changes are not picked up
 * here.
 */
using System.Collections.Generic;
using Core.Server;
using UnitySlot;
using UnityEngine;

[System.Serializable]
public class StatusTextLabelSetting {
    public StatusType statusType;
    public UILabel label;
}

public class CurrentStatusTextLabel : MonoBehaviour {
    public List<StatusTextLabelSetting> statusTextLabelSetting;

    void Awake() {
        SetStatusLabelVisible();
    }

    void SetStatusLabelVisible() {
        for (int i = 0; i < statusTextLabelSetting.Count; i++ ) {
            var statusTextLabelSettingSet = statusTextLabelSetting[i];
            var statusTextLabel           = statusTextLabelSettingSet.label.gameObject;
            // When several entries share one status, each of their labels is shown.
            if (statusTextLabelSettingSet.statusType.Equals(User.CurrentStatus)) {
                statusTextLabel.SetActive(true);
            } else {
                statusTextLabel.SetActive(false);
            }
        }
    }
}
