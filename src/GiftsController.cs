/*
 * Drives the gifts popup, which has a tab for received gifts, a tab for sending gifts and a
 * community tab. Start checks the Odnoklassniki session through GetGiftsList. When the session is
 * valid, it asks the server for received gifts and then chains into GetFriendsForGiftList for the
 * friends who can be sent one. Both paths turn server ids into social profiles through
 * CastToGiftUserInfo and pass the rows to the two GiftsFriendsList views. The chosen tab is
 * written to SessionData.InviteFriendsPopupActiveTab so the next Start reopens on it, and the
 * system popup covers each network step.
 */
using System;
using System.Collections.Generic;
using MintSocial;
using Frankfort.Threading;
using Core.Server.Request;
using Core.Server.Response;
using Core.Server.Handlers;

public class GiftsController : UnityEngine.MonoBehaviour {
	private const string OK_INVITE = "ok";
	private const string EMAIL_INVITE = "email";
	private const string SMS_INVITE = "sms";
	/// <summary>
	/// Each tab has a plain object and an active object, and each tab owns one or two content
	/// containers; CloseAllTabs and the Open methods keep exactly one tab in its active look.
	/// </summary>
	public UnityEngine.GameObject GetGiftsTab;
	public UnityEngine.GameObject GetGiftsActiveTab;
	public UnityEngine.GameObject SendGiftsTab;
	public UnityEngine.GameObject SendGiftsActiveTab;
	public UnityEngine.GameObject CommunityTab;
	public UnityEngine.GameObject CommunityActiveTab;
	/// <summary>
	/// Shown in place of the get or send container while isLoggedInSocialNetwork is false.
	/// </summary>
	public UnityEngine.GameObject AuthContainer;
	public UnityEngine.GameObject GetGiftsContainer;
	public UnityEngine.GameObject SendGiftsContainer;
	public UnityEngine.GameObject CommunityAndroidContainer;
	public UnityEngine.GameObject CommunityIOSContainer;

	/// <summary>
	/// Receives the rows built from the server's list of received gifts, including "system" gifts.
	/// </summary>
	public GiftsFriendsList GetGiftsFriends;

	/// <summary>
	/// Receives the rows for friends the server says can be sent a gift.
	/// </summary>
	public GiftsFriendsList SendGiftsFriends;

	// bool value describe logged on any social network
	private bool isLoggedInSocialNetwork = false;

	// System popup show time
	public float SystemPopupShowTime = 3f;

	void Start() {
		// Starts false so that without a valid session both gift tabs fall back to AuthContainer.
		isLoggedInSocialNetwork = false;
		// Must run before SetActiveContainer: GetGiftsList sets isLoggedInSocialNetwork
		// synchronously, before its request is sent, so the tab opened next already knows whether
		// to show the gift container or the auth container.
		GetGiftsList(MintSocial.Provider.ODNOKLASSNIKI);
		SetActiveContainer();
	}

	private void SetActiveContainer() {
		// A null or unrecognised value, such as "Invite" stored by InviteController, falls to the
		// default and opens the GetGifts tab.
		switch (Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab) {
		case "GetGifts":
			OpenGetGiftsTab();
			break;
		case "SendGifts":
			OpenSendGiftsTab();
			break;
		case "Community":
			OpenCommunityTab();
			break;
		default:
			OpenGetGiftsTab();
			break;
		}
	}

	// Показ Вкладки "ПОЛУЧИТЬ ПОДАРОК"
	public void OpenGetGiftsTab() {
		// Resets every tab and container first, so switching from any tab leaves only this tab's
		// objects active.
		CloseAllTabs();
		GetGiftsTab.SetActive(false);
		GetGiftsActiveTab.SetActive(true);
		// For example, with a valid session this shows GetGiftsContainer; without one it shows
		// AuthContainer under the same active tab.
		if (isLoggedInSocialNetwork) {
			GetGiftsContainer.SetActive(true);
		} else {
			AuthContainer.SetActive(true);
		}
		// Stored so that the next Start, through SetActiveContainer, reopens this tab.
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "GetGifts";
	}

	// Показ Вкладки "ПОДАРИТЬ ДРУЗЬЯМ"
	public void OpenSendGiftsTab() {
		CloseAllTabs();
		SendGiftsTab.SetActive(false);
		SendGiftsActiveTab.SetActive(true);
		if (isLoggedInSocialNetwork) {
			SendGiftsContainer.SetActive(true);
		} else {
			AuthContainer.SetActive(true);
		}
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "SendGifts";
	}

	// Показ Вкладки "СООБЩЕСТВО"
	public void OpenCommunityTab() {
		// The community tab ignores the login flag and shows one of the two platform containers.
		CloseAllTabs();
		CommunityTab.SetActive(false);
		CommunityActiveTab.SetActive(true);
		// The iOS user agent shows the iOS community container, any other the Android one.
		bool isIos = Core.Server.SessionData.Instance.UserAgentHeaderVal.Equals("ios");
		CommunityAndroidContainer.SetActive(!isIos);
		CommunityIOSContainer.SetActive(isIos);
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
	}

	// Закрытие всех вкладок и контейнеров
	private void CloseAllTabs() {
		// Puts every tab in its plain look and hides all five containers; the Open methods then
		// switch on only what they need.
		GetGiftsTab.SetActive(true);
		GetGiftsActiveTab.SetActive(false);
		SendGiftsTab.SetActive(true);
		SendGiftsActiveTab.SetActive(false);
		CommunityTab.SetActive(true);
		CommunityActiveTab.SetActive(false);
		AuthContainer.SetActive(false);
		GetGiftsContainer.SetActive(false);
		SendGiftsContainer.SetActive(false);
		CommunityAndroidContainer.SetActive(false);
		CommunityIOSContainer.SetActive(false);
	}

	// Показ приглашения "Классмейты(прежнее название Одноклассники)"
	public void AddOKInvite() {
		// Only records the invite event; no message is composed here.
		EventTracker.Invite(OK_INVITE);
	}

	// Показ приглашения "Электронная почта"
	public void AddEmailInvite() {
		// The system popup stays open until the coroutine's action runs, and that action closes it
		// before handing off to the email composer.
		PopupManager.OpenSystemPopup();
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => {
			PopupManager.CloseSystemPopup();
			Core.Server.SessionData.Instance.PreviousPopup = "Gifts";
			// Marks Community as the active tab, so a later Start of this popup opens the
			// community tab.
			Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
			// The format arguments fill {0} with the Android link and {1} with the iOS link in the
			// message body.
			UnitySlot.PhoneUtils.SendEmailMessage("Сыграй со мной в клубе \"Фортуна\"!", string.Format("Привет!\nПриглашаю тебя в клуб \"Фортуна\"! Тут оригинальные автоматы и большие выигрыши. Установи клуб \"Фортуна\" бесплатно, играй вместе со мной! \nAndroid: {0} \niOS: {1}", "https://app.example/android", "https://app.example/ios"));
			EventTracker.Invite(EMAIL_INVITE);
		}));
	}

	// Показ приглашения "SMS"
	public void AddSMSInvite() {
		PopupManager.OpenSystemPopup();
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => {
			PopupManager.CloseSystemPopup();
			Core.Server.SessionData.Instance.PreviousPopup = "Gifts";
			Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
			UnitySlot.PhoneUtils.SendSmsMessage(string.Format("Установи клуб \"Фортуна\", играй вместе со мной! Android: {0} iOS: {1}", "https://app.example/android", "https://app.example/ios"));
			EventTracker.Invite(SMS_INVITE);
		}));
	}

	/// <summary>
	/// Обработчик получения списка подарков доступных для получения
	/// </summary>
	/// <param name="provider"></param>
	public void GetGiftsList(MintSocial.Provider provider) {
		// Typed as the generic base handler so the OK and error listeners can be attached to it
		// before DoRequest.
		BaseJsonHandler<Core.Server.Request.EmptyRequest, Core.Server.Response.GetGiftsListResponse> getGiftsListHandle;

		PopupManager.OpenSystemPopup();
		// Schedules a close of the system popup with the 10f argument, so the popup also goes away
		// on paths where no listener closes it.
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => {
			PopupManager.CloseSystemPopup();
		}, 10f));
		if (SocialProfile.IsSessionValid(provider)) {
			// Set before the request is sent. Start relies on this because it reads the flag right
			// after this call returns.
			isLoggedInSocialNetwork = true;
			getGiftsListHandle = new Core.Server.Handlers.GetGiftsListHandler(new Core.Server.Request.EmptyRequest()).AddOkListener(response =>
			                                                                                                                      {
				// The listener's work is routed through Loom to Unity's main thread, where the UI
				// and GameObject calls below must run.
				Loom.DispatchToMainThread(() =>
				                          {
					List<string> GiftIdsList = new List<string>();
					Core.Server.SessionData.Instance.GiftReward = response.Reward;
					// GiftsSum counts every item in the response, "system" gifts and gifts without
					// a matching profile included; for example, 3 items give 3.
					Core.Server.SessionData.Instance.GiftsSum = response.GetGiftsItemList.Items.Count;
					if (response.GetGiftsItemList.Items.Count > 0) {
						// Collects the SocialId of each item, so any "system" ids are passed to
						// LoadFriendsByIDs as well.
						foreach (Core.Server.GetGiftsItem item in response.GetGiftsItemList.Items) {
							GiftIdsList.Add(item.SocialId);
						}
					}

					// An empty gift list skips profile loading, so GetGiftsFriends keeps whatever
					// rows it already holds.
					if (GiftIdsList != null && GiftIdsList.Count > 0) {
						List<MintSocial.UserProfile> userProfileList = SocialProfile.LoadFriendsByIDs(provider, GiftIdsList);
						if (userProfileList != null && GetGiftsFriends != null) {
							// Uses the GetGiftsItem overload, which keeps each gift's Uuid and
							// Date and adds "system" gifts without looking up a profile.
							List<GiftUserInfo> GiftsUserList = CastToGiftUserInfo(userProfileList, response.GetGiftsItemList.Items);
							GetGiftsFriends.SetGiftItems(GiftsUserList, Core.Server.SessionData.Instance.GiftReward);
						}
					}
					// Runs after every successful gift response, even one with no gifts, so the
					// send list is always requested. The system popup is closed only there, not in
					// this listener.
					GetFriendsForGiftList(provider);
				});
			});
			// On error the popup is closed and GetFriendsForGiftList is not reached, so the send
			// list is not refreshed.
			getGiftsListHandle.AddErrorListener(exception =>
			                                    {
				Loom.DispatchToMainThread(() =>
				                          {
					PopupManager.CloseSystemPopup();
				});
			});
			// Sent only after both listeners are attached.
			getGiftsListHandle.DoRequest();
		} else {
			PopupManager.CloseSystemPopup();
		}
	}

	public void GetFriendsForGiftList(MintSocial.Provider provider) {
		// Without an access token no request is made and the system popup is closed.
		if (SocialUtil.GetAccessToken(provider) != null) {
			Core.Server.Request.FriendsForGiftsRequest request = new Core.Server.Request.FriendsForGiftsRequest(SocialUtil.GetAccessToken(provider));
			BaseJsonHandler<Core.Server.Request.FriendsForGiftsRequest, Core.Server.Response.FriendsForGiftResponse> handler = new Core.Server.Handlers.FriendsForGiftHandler(request).AddOkListener(response =>
			{
				Loom.DispatchToMainThread(() => 
				{
					// A null item list is treated like an empty one.
					List<string> friendIds = response.FriendsForGiftItemsList != null ? response.FriendsForGiftItemsList.Items : null;
					if (friendIds != null && friendIds.Count > 0) {
						List<MintSocial.UserProfile> userProfileList = SocialProfile.LoadFriendsByIDs(provider, friendIds);
						if(userProfileList != null && SendGiftsFriends != null) {
							// Uses the string overload: friend ids with no loaded profile are
							// dropped, and the rows carry no gift Uuid or Date.
							List<GiftUserInfo> GiftsUserList = CastToGiftUserInfo(userProfileList, friendIds);
							SendGiftsFriends.SetGiftItems(GiftsUserList, Core.Server.SessionData.Instance.GiftReward);
							PopupManager.CloseSystemPopup();
						}
					}
					// Closes the system popup on every success path, including an empty or missing
					// friend list.
					PopupManager.CloseSystemPopup();
				});
			});

			handler.AddErrorListener(exception => {
				Loom.DispatchToMainThread(() => {
					PopupManager.CloseSystemPopup();	
				});
			});
			handler.DoRequest();
		} else {
			PopupManager.CloseSystemPopup();
		}
	}

	/// <summary>
	/// Вернуть полноценный список друзей из списка друзей в виде идентификаторов соц. сети
	/// </summary>
	/// <param name="UserProfileList">Список пользовательских профилей из соц. сети</param>
	/// <param name="GiftUsersList">Список идентификаторов друзей с которых принят подарок</param>
	/// <returns></returns>
	private List<GiftUserInfo> CastToGiftUserInfo(List<MintSocial.UserProfile> UserProfileList, List<string> GiftUsersList) {
		// Rows follow the order of GiftUsersList, and ids without a matching profile are skipped;
		// for example, ids [a, b, c] with profiles for a and c only give rows [a, c].
		List<GiftUserInfo> giftUsersItemsList = new List<GiftUserInfo>();
		if (GiftUsersList != null && GiftUsersList.Count > 0) {
			foreach (string giftUserId in GiftUsersList) {
				GiftUserInfo GiftUserInfoItem = new GiftUserInfo();
				MintSocial.UserProfile userProfile = GetUserProfileById(giftUserId, UserProfileList);
				if (userProfile != null) {
					GiftUserInfoItem.ProfileId = userProfile.ProfileId;
					GiftUserInfoItem.Email = userProfile.Email;
					GiftUserInfoItem.Username = userProfile.Username;
					GiftUserInfoItem.FirstName = userProfile.FirstName;
					GiftUserInfoItem.LastName = userProfile.LastName;
					GiftUserInfoItem.AvatarLink = userProfile.AvatarLink;
					giftUsersItemsList.Add(GiftUserInfoItem);
				}
			}
		}
		return giftUsersItemsList;
	}

	/// <summary>
	/// Вернуть полноценный список друзей из списка друзей с подарками (с их UUID и GiftDate)
	/// </summary>
	/// <param name="UserProfileList">Список пользовательских профилей из соц. сети</param>
	/// <param name="GiftInfoList">Список друзей с подарками</param>
	/// <returns></returns>
	private List<GiftUserInfo> CastToGiftUserInfo(List<MintSocial.UserProfile> UserProfileList, List<Core.Server.GetGiftsItem> GiftInfoList) {
		List<GiftUserInfo> giftUsersItemsList = new List<GiftUserInfo>();

		// Null or empty input returns an empty list, never null.
		if (GiftInfoList != null && GiftInfoList.Count > 0) {
			foreach (Core.Server.GetGiftsItem GiftInfoItem in GiftInfoList) {
				// "system" gifts need no social profile: they get fixed name fields and the
				// AvatarLink "system", which the list row receives as its avatar link.
				if (GiftInfoItem.SocialId.Equals("system")) {
					GiftUserInfo systemGiftInfo = new GiftUserInfo();
					systemGiftInfo.ProfileId = "system";
					systemGiftInfo.Email = string.Empty;
					systemGiftInfo.Username = string.Empty;
					systemGiftInfo.FirstName = "Фортуна";
					systemGiftInfo.LastName = string.Empty;
					systemGiftInfo.AvatarLink = "system";
					// The gift's Uuid and Date are copied so each row keeps the identity and date
					// of its own gift.
					systemGiftInfo.GiftUuid = GiftInfoItem.Uuid;
					systemGiftInfo.GiftDate = GiftInfoItem.Date;
					giftUsersItemsList.Add(systemGiftInfo);
				} else {
					GiftUserInfo GiftUserInfoItem = new GiftUserInfo();
					// A gift from a sender whose profile was not loaded produces no row.
					MintSocial.UserProfile userProfile = GetUserProfileById(GiftInfoItem.SocialId, UserProfileList);
					if (userProfile != null) {
						GiftUserInfoItem.ProfileId = userProfile.ProfileId;
						GiftUserInfoItem.Email = userProfile.Email;
						GiftUserInfoItem.Username = userProfile.Username;
						GiftUserInfoItem.FirstName = userProfile.FirstName;
						GiftUserInfoItem.LastName = userProfile.LastName;
						GiftUserInfoItem.AvatarLink = userProfile.AvatarLink;
						GiftUserInfoItem.GiftUuid = GiftInfoItem.Uuid;
						GiftUserInfoItem.GiftDate = GiftInfoItem.Date;
						giftUsersItemsList.Add(GiftUserInfoItem);
					}
				}
			}
		}

		return giftUsersItemsList;
	}

	/// <summary>
	/// Верунть пользовательский профиль по идентификатору пользователя
	/// </summary>
	/// <param name="userId">Идентификатор пользователя соц.сети</param>
	/// <param name="UserProfileList">Список пользовательских профилей из соц. сети</param>
	/// <returns></returns>
	private MintSocial.UserProfile GetUserProfileById(string userId, List<MintSocial.UserProfile> UserProfileList) {
		// Scans the whole list without stopping, so if several profiles share the id the last one
		// is returned; it returns null when there is no match or the list is null or empty.
		MintSocial.UserProfile userProfileItem = null;
		if (UserProfileList != null && UserProfileList.Count > 0) {
			foreach (MintSocial.UserProfile userProfile in UserProfileList) {
				if (userProfile.ProfileId.Equals(userId)) {
					userProfileItem = userProfile;
				}
			}
		}
		return userProfileItem;
	}
}
