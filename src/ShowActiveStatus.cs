/*
 * For each configured status, shows its active object and hides its normal one if it is the user's
 * current status, and does the reverse for every other status. This state is applied on wake and
 * again whenever a per-frame check sees the current status change.
 */
using System.Collections.Generic;
using Core.Server;
using UnitySlot;
using UnityEngine;

[System.Serializable]
public class StatusObjectSetting {
    public string Name;
    public StatusType StatusType;
    public GameObject ActiveStatusObject;
    public GameObject NormalStatusObject;
}

public class ShowActiveStatus : MonoBehaviour {
    public List<StatusObjectSetting> statusObjectSettingList;

    private StatusType currentStatus;

    void Awake() {
        SetVisibleForObjects();
    }

    void Update() {
        if (!currentStatus.Equals(User.CurrentStatus)) {
            SetVisibleForObjects();
        }
    }

    private void SetVisibleForObjects() {
        // The status is stored before the loop, so Update compares against the status that was
        // last applied.
        currentStatus = User.CurrentStatus;

        foreach (var objectSetting in statusObjectSettingList) {
            objectSetting.ActiveStatusObject.SetActive(false);
            objectSetting.NormalStatusObject.SetActive(true);

            if (objectSetting.StatusType.Equals(currentStatus)) {
                objectSetting.ActiveStatusObject.SetActive(true);
                objectSetting.NormalStatusObject.SetActive(false);
            }
        }
    }
}
