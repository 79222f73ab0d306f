/*
 * Lists the user's friends from one social provider, lets the user filter and tick them, and sends
 * invitations. Start opens a blocking system popup and requests friend IDs from the server. The
 * reply is turned into profiles, and Init rebuilds one SocialFriendItemController row per profile
 * and then closes the popup. Search and SelectAll only hide or tick rows, while Send invites the
 * visible ticked rows through the social SDK and then reports them to the server. A successful
 * report plays the reward animation and calls GetFriendsList again, which rebuilds the list from
 * scratch.
 */
using UnityEngine;
using System.Collections.Generic;
using MintSocial;
using Core.Server;
using Core.Server.Request;
using Core.Server.Response;
using Core.Server.Handlers;
using System;
using System.Text;
using Frankfort.Threading;
using UnitySlot;

public class InviteSocialFriendsController: MonoBehaviour
{
    public GameObject SocialFriendsTable;
    public GameObject SocialFriendItemPrefab;
    public UILabel SearchLabel;
    public UIToggle SelectAllCheckbox;
    public UIScrollView ScrollView;
    public UIButton InviteButton;
    public BoxCollider InviteButtonCollider;
    public GameObject ScrollContainer;
    public GameObject EmptyDescriptionContainer;

    /// <summary>
    /// Profiles loaded for the friend IDs from the last server reply; replaced on each successful
    /// fetch.
    /// </summary>
    private List<UserProfile> SocialFriendsIdList = new List<UserProfile>();
    private UITable table;
    /// <summary>
    /// Row controllers for the current profiles, recreated on every Init; Search, SelectAll and
    /// Send all read this list.
    /// </summary>
    private List<SocialFriendItemController> SocialFriendList;
    /// <summary>
    /// Count of loaded friends, set by SetLocalFriendsSum after each fetch.
    /// </summary>
    private int FriendSum;

    void Start() {
        PopupManager.OpenSystemPopup();
        GetFriendsList();
    }

    void GetFriendsList() {
        SocialFriendsHandler handler = new SocialFriendsHandler(
            new SocialFriendsRequest(SocialType.Ok, SocialUtil.GetAccessToken(Provider.ODNOKLASSNIKI)));
        handler
            .AddOkListener(response => {
            // The handler may call back off the main thread, and Unity objects may only be changed
            // on the main thread.
            Loom.DispatchToMainThread(() => {
                SocialFriendsIdList.Clear();
                // With no IDs the list stays cleared, and Init then shows the empty description.
                if (response.SocialFriendsIdList != null && response.SocialFriendsIdList.Count > 0) {
                    SocialFriendsIdList = SocialProfile.LoadFriendsByIDs(Provider.ODNOKLASSNIKI, response.SocialFriendsIdList);
                }
                SetLocalFriendsSum();
                Init(true);
            });
        });
        handler
            .AddErrorListener(exception => {
            Loom.DispatchToMainThread(() => {
                // On failure every popup is closed, including the one opened in Start.
                PopupManager.CloseAllPopups();
            });
        });
        handler.DoRequest();
    }

    void Init(bool needClear) {
        SocialFriendList = new List<SocialFriendItemController>();
        table = SocialFriendsTable.GetComponent<UITable>();
        // Existing rows are destroyed first so that a refetch after inviting does not duplicate
        // rows.
        if (needClear)
        {
            foreach(Transform item in table.GetChildList())
            {
                NGUITools.Destroy(item.gameObject);
            }
            if (table != null)
                table.Reposition();
        }
        if (SocialFriendsIdList != null && SocialFriendsIdList.Count > 0) {
            foreach (UserProfile user in SocialFriendsIdList) {
                GameObject friend = NGUITools.AddChild(SocialFriendsTable, SocialFriendItemPrefab);
                UIDragScrollView dragScrollView = friend.GetComponent<UIDragScrollView>();
                // Lets dragging a row scroll the list.
                if (dragScrollView != null) {
                    dragScrollView.scrollView = ScrollView;
                }
                SocialFriendItemController item = friend.GetComponent<SocialFriendItemController>();
                if (item != null) {
                    item.Name.text = user.FirstName;
                    item.Surname.text = user.LastName;
                    item.Id = user.ProfileId;
                    LogUtil.D("item.ProfileId: " + user.ProfileId);
                    item.Fullname = string.Format("{0} {1}", user.FirstName, user.LastName);
                    item.AvatarLink = user.AvatarLink;
                    SocialFriendList.Add(item);
                }
            }
        }
        if (table != null) {
            table.Reposition();
        }
        // Chooses between the list and the empty description, then removes the blocking popup
        // opened in Start or Send.
        CheckFriends();
        PopupManager.CloseSystemPopup();
    }

    void CheckFriends() {
        // An empty list hides the scroll area and disables the invite button.
        if (SocialFriendsIdList.Count == 0) {
            ShowEmptyDescription();
        } else {
            ShowScrollView();
        }
    }

    void ShowEmptyDescription() {
        ScrollContainer.SetActive(false);
        EmptyDescriptionContainer.SetActive(true);
        SetInviteButtonState(false);
    }

    void ShowScrollView() {
        ScrollContainer.SetActive(true);
        EmptyDescriptionContainer.SetActive(false);
        SetInviteButtonState(true);
    }

    void SetInviteButtonState(bool state) {
        if (InviteButton != null) {
            InviteButton.isEnabled = state;
        }
    }

    /* User Methods */
    public void Search() {
        string searchText = SearchLabel.text;
        LogUtil.D("searchText: " + searchText);
        // Empty input is replaced with a fixed phrase, and that phrase, whether typed or
        // substituted, makes every row visible.
        if (searchText.Equals(string.Empty)) {
            searchText = "Поиск друзей";
        }

        // Each space-separated word is a key, and a row matches when its name or surname starts
        // with any key, ignoring case. For "an pe", rows named Anna or with surname Petrov stay
        // visible. A double space yields an empty key, which matches every row.
        string[] searchArray = searchText.Split(new char[] { ' ' });

        bool isResult = false;
        foreach (SocialFriendItemController item in SocialFriendList) {
            isResult = false;
            foreach (string key in searchArray) {
                if (item.Name.text.ToLower().StartsWith(key.ToLower()) || item.Surname.text.ToLower().StartsWith(key.ToLower())) {
                    isResult = true;
                }
                LogUtil.D("NAME: " + item.Name.text + " | SURNAME: " + item.Surname.text + " | KEY: " + key);
            }
            if (searchText.Equals("Поиск друзей")) {
                isResult = true;
            }
            item.gameObject.SetActive(isResult);

            // Hidden rows are unticked so Send cannot invite someone the user can no longer see.
            if (!isResult) {
                item.Checkbox.value = false;
            }
        }
        if (table != null) {
            table.Reposition();
        }
    }

    public void SelectAll() {
        foreach (SocialFriendItemController item in SocialFriendList) {
            // Only visible rows follow the select-all checkbox.
            if (item.gameObject.activeSelf) {
                item.Checkbox.value = SelectAllCheckbox.value;
            }
        }
        if (table != null) {
            table.Reposition();
        }
    }

    public void Send() {
        Provider provider = Provider.ODNOKLASSNIKI;

        List<string> userList = new List<string>();
        foreach (SocialFriendItemController item in SocialFriendList) {
            if (item.gameObject.activeSelf) {
                if (item.Checkbox.value) {
                    LogUtil.D("item.Id: " + item.Id);
                    userList.Add(item.Id);
                }
            }
        }
        // Nothing happens when no visible row is ticked.
        if (userList != null && userList.Count > 0) {
            PopupManager.OpenSystemPopup();
            UserProfile userProfile = SocialProfile.GetCurrentProfile(provider);

            string inviteMessage = string.Format("{0} приглашает тебя в Фортуна! Тут оригинальные автоматы и большие выигрыши. Играй в Фортуна бесплатно с {0}!", userProfile.GetFullName());
            SocialProfile.Invite(provider, userList.ToArray(), inviteMessage, () => {
                // The server report runs only after the SDK reports a successful invite; on error
                // the popup is closed and a toast is shown.
                SendResultToServer(userList, provider);
            }, (String error) => {
                PopupManager.CloseSystemPopup();
                PhoneUtils.ShowToast("Произошла ошибка, попробуйте позже.");
            });
        }
    }

    void SendResultToServer(List<string> IdList, Provider provider) {
        LogUtil.D("Recipient list count: " + IdList.Count);
        if (IdList.Count > 0) {
            string accessToken = SocialUtil.GetAccessToken(provider);
            // Recipients are joined with commas, for example "11,22,33".
            string recipient = string.Join(",", IdList.ToArray());

            // The provider access token is sent Base64-encoded from its ASCII bytes.
            string token = Convert.ToBase64String(Encoding.ASCII.GetBytes(accessToken));
            InviteSocialFriendsRequest request = new InviteSocialFriendsRequest(SocialType.Ok, token, recipient);
            InviteSocialFriendsHandler handler = new InviteSocialFriendsHandler(request);
            handler
                .AddOkListener(response => {
                Loom.DispatchToMainThread(() => {
					BonusAnimation.Instance.StartLabelAnimation(response.Reward, new Vector3(0, -182, 0));

					// The analytics event is tagged by which popup opened this one, and any other
					// value sends no event.
					if(!String.IsNullOrEmpty(SessionData.Instance.ParentInvitePopup)) {
						switch (SessionData.Instance.ParentInvitePopup) {
							case "Friends":
								EventTracker.AmplitudeWithParam("FRIENDS_INVITE", "FRIENDS");
							break;
							case "Gifts":
								EventTracker.AmplitudeWithParam("FRIENDS_INVITE", "GIFTS");
							break;
						}
					}

                    // Refetching rebuilds the rows and, through Init, closes the system popup
                    // opened in Send.
                    GetFriendsList();
                });
            });
            handler
                .AddErrorListener(exception => {
                Loom.DispatchToMainThread(() => {
                    PopupManager.CloseSystemPopup();
                    PhoneUtils.ShowToast("Произошла ошибка, попробуйте позже.");
                });
            });
            handler.DoRequest();
        }
    }

    void SetLocalFriendsSum() {
        FriendSum = SocialFriendsIdList.Count;
    }

    public void ClosePopup() {
        if(!String.IsNullOrEmpty(SessionData.Instance.ParentInvitePopup)) {
            // When a parent popup is recorded, it becomes the previous popup before this one
            // closes.
            SessionData.Instance.PreviousPopup = SessionData.Instance.ParentInvitePopup;
        }
        PopupManager.Close("InviteSocialFriends");
    }
}
