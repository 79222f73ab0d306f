/*
 * On click, stores the inspector-set PreviousPopup as the invite popup's parent in SessionData,
 * closes every popup and opens InviteSocialFriends.
 */
using UnityEngine;
using Core.Server;

public class OpenInviteSocialFriendPopup : MonoBehaviour
{
    public string PreviousPopup;

    private void OnClick()
    {
        SessionData.Instance.ParentInvitePopup = PreviousPopup;
        PopupManager.CloseAllPopups();
        PopupManager.Open("InviteSocialFriends");
    }
}
