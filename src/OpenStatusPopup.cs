/*
 * On click, fetches the user's status details and then the list of all statuses from the server,
 * one request after the other, and opens the short status info popup. A system popup stays open
 * from the first request until the second one finishes or either one fails. Both replies are
 * handled on the main thread through Loom, because they write shared User and SessionData state
 * and touch the UI.
 */
using System;
using System.Collections.Generic;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using UnitySlot;
using UnityEngine;

public class OpenStatusPopup : MonoBehaviour {
    public string popupName;

    void OnClick () {
        // Needs a popup name and no popup already open; otherwise the click is only logged.
        if (!String.IsNullOrEmpty(popupName) && !PopupManager.IsOpenedPopupExist()) {
            GetStatusInfo();
        } else {
            LogUtil.D(this, "No name popup");
        }
    }

	#region Handlers
    void GetStatusInfo(){
        PopupManager.OpenSystemPopup();
        // The flag is saved before the request is sent, so it is recorded even if the request then
        // fails.
        GamePrefs.Add("isStatusInfoPopupShowed", true);
        BaseJsonHandler<EmptyRequest, StatusInfoResponse> request = new StatusInfoHandler(new EmptyRequest()).AddOkListener((StatusInfoResponse response) => Loom.DispatchToMainThread(() => {
            User.CurrentStatus = response.CurrentStatus;
            User.ClearTempUserStatusData ();
            User.NextStatus = response.NextStatus;
            User.PreviousStatusPoints = response.PreviousStatusPoints;
            User.CurrentStatusPoints = response.CurrentStatusPoints;
            User.NextStatusPoints = response.NextStatusPoints;
            // The statuses list is requested only after the status info request succeeds.
            GetStatusesList();
        }, false, true));
        request.AddErrorListener((Exception exception) => Loom.DispatchToMainThread(() => { PopupManager.CloseSystemPopup( ); }, false, true));
        request.DoRequest();
    }
    void GetStatusesList() {
        var request = new StatusesListHandler(new EmptyRequest()).AddOkListener((StatusesListResponse response) => Loom.DispatchToMainThread(() => {
            var list = new List<StatusesListItem>();
            // An empty list from the server leaves the previously stored SessionData list in
            // place.
            if (response.StatusesList.Items.Count > 0) {
                foreach (var item in response.StatusesList.Items) {
                    var newItem = new StatusesListItem();
                    newItem.Status = item.Status;
                    newItem.Id = item.Id;
                    newItem.Points = item.Points;
                    list.Add(newItem);
                }
                SessionData.Instance.StatusesListItem = list;
            }
            PopupManager.CloseSystemPopup();
            // After the system popup closes, the short info popup is skipped if the new status
            // popup is the one open.
            if (!PopupManager.GetOpenedPopupName().Equals("NewStatus")) {
                PopupManager.Open("StatusShortInfo") ;
            }
        }, false, true));
        request.AddErrorListener((Exception exception) => Loom.DispatchToMainThread(() => { PopupManager.CloseSystemPopup(); }, false, true));
        request.DoRequest();
    }
	#endregion
}
