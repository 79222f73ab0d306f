/*
 * Runs the invite-friends popup, with invite, community and mailing containers. On Awake it shows
 * the one saved in SessionData.InviteFriendsPopupActiveTab, and it saves each later switch back.
 * Invite buttons record an EventTracker event; email, SMS and group joins first open the system
 * popup and do their work in a WaitAndInvoke coroutine. Update polls each frame: it closes the
 * system popup SystemPopupShowTime after a flagged send, and reapplies button states when a bonus
 * flag in SessionData changes. UnitySlot.Loader starts a slot loader object unless one named
 * SlotMenuLoader already exists.
 */
using UnitySlot;
using Core.Server;

public class InviteController : UnityEngine.MonoBehaviour {
	private const string EMAIL_INVITE = "email";
	private const string SMS_INVITE = "sms";
	private const string WHATSAPP_INVITE = "whatsapp";
	private const string VK_INVITE = "vk";
	private const string OK_INVITE = "ok";
	public UnityEngine.GameObject InviteContainer;
	public UnityEngine.GameObject CommunityAndroidContainer;
	public UnityEngine.GameObject CommunityIOSContainer;
	public UnityEngine.GameObject MaillingContainer;
	public UIButton OkInviteButton;
	public UIButton IOsOkFollowButton;
	public UIButton AndroidOkFollowButton;
	public UIButton GooglePlusButton;
	public UIButton EmailInviteButton;
	public UIButton SmsInviteButton;

	// Set to true when system Popup setted
	private bool IsSystemPopupShowed = false;

	// System popup show time
	public float SystemPopupShowTime = 3f;

	// Time of InvitePopup opening
	private float SystemPopupDelayTime = 0f;

	// Social class for join to groups
	private JoinToSocialNetworkGroup joinGroup;

	// bool state of GooglePlus reward
	private bool isGooglePlusBonusObtained = false;

	// bool state of VK follow reward
	private bool isVkFollowBonusObtained = false;

	// bool state of OK follow reward
	private bool isOkFollowBonusObtained = false;

	/// <summary>
	/// Button states and the visible container are set on Awake, before any Update. joinGroup is
	/// read only inside later coroutine callbacks.
	/// </summary>
	void Awake() {
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
		SetCommunityButtonsState();
		SetActiveContainer();
		joinGroup = GetComponent<JoinToSocialNetworkGroup>();
	}

	void Update() {
		Core.Server.SessionData sessionData = Core.Server.SessionData.Instance;
		if (IsSystemPopupShowed) {
			// A delay time of 0 means "not started". The first frame after the flag is set stamps
			// the time; for example, a stamp of 12.0 with SystemPopupShowTime 3 closes the popup
			// on the first frame at or after 15.0, and then resets both fields.
			if (SystemPopupDelayTime == 0) {
				SystemPopupDelayTime = UnityEngine.Time.time;
			}
			if (UnityEngine.Time.time - SystemPopupDelayTime >= SystemPopupShowTime) {
				SystemPopupDelayTime = 0f;
				PopupManager.CloseSystemPopup();
				IsSystemPopupShowed = false;
			}
		}

		// The cached copies track the last applied values, so buttons are only reapplied on a
		// change. The VK flag is included, so a VK change also reapplies every button.
		if (sessionData.IsVkFollowBonusObtained != isVkFollowBonusObtained ||
		    sessionData.IsOkFollowBonusObtained != isOkFollowBonusObtained ||
		    sessionData.IsGooglePlusBonusObtained != isGooglePlusBonusObtained) {
			isVkFollowBonusObtained = sessionData.IsVkFollowBonusObtained;
			isOkFollowBonusObtained = sessionData.IsOkFollowBonusObtained;
			isGooglePlusBonusObtained = sessionData.IsGooglePlusBonusObtained;
			SetCommunityButtonsState();
		}
	}

	/// <summary>
	/// A null or unrecognised value, including the "GetGifts" and "SendGifts" values
	/// GiftsController stores, shows the invite container.
	/// </summary>
	private void SetActiveContainer() {
		switch (Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab) {
		case "Invite":
			ShowInviteContainer();
			break;
		case "Community":
			ShowCommunityContainer();
			break;
		case "Mailling":
			ShowMaillingContainer();
			break;
		default:
			ShowInviteContainer();
			break;
		}
	}

	public void ShowInviteContainer() {
		HideAllContainers();
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Invite";
		InviteContainer.SetActive(true);
	}

	public void ShowCommunityContainer() {
		HideAllContainers();
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
		// Only an exact "ios" user agent shows the iOS container; any other value shows the
		// Android one.
		bool isIos = Core.Server.SessionData.Instance.UserAgentHeaderVal.Equals("ios");
		CommunityAndroidContainer.SetActive(!isIos);
		CommunityIOSContainer.SetActive(isIos);
	}

	public void ShowMaillingContainer() {
		HideAllContainers();
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Mailling";
		MaillingContainer.SetActive(true);
	}

	/// <summary>
	/// Hides all four containers so that each Show method leaves exactly the one it activates.
	/// </summary>
	private void HideAllContainers() {
		InviteContainer.SetActive(false);
		CommunityAndroidContainer.SetActive(false);
		CommunityIOSContainer.SetActive(false);
		MaillingContainer.SetActive(false);
	}

	// Показ приглашения "Добавить в Google+"
	public void AddGPlus() {
		Core.Server.SessionData.Instance.PreviousPopup = "InviteFriends";
		// Stored before AddGplus runs, so the popup's state records the community tab at that
		// point.
		Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
		gameObject.GetComponent<AddGplusOne>().AddGplus("InviteFriends");
	}

	// Показ приглашения "Электронная почта"
	public void AddEmailInvite() {
		PopupManager.OpenSystemPopup();
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
		{
			Core.Server.SessionData.Instance.PreviousPopup = "InviteFriends";
			Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Mailling";
			// The flag is raised inside the callback, so Update's SystemPopupShowTime timer starts
			// only once the email composer has been launched, and Update closes the popup
			// afterwards.
			IsSystemPopupShowed = true;
			PhoneUtils.SendEmailMessage("Сыграй со мной в клубе \"Фортуна\"!", string.Format("Привет!\nПриглашаю тебя в клуб \"Фортуна\"! Тут оригинальные автоматы и большие выигрыши. Установи клуб \"Фортуна\" бесплатно, играй вместе со мной! \nAndroid: {0} \niOS: {1}", "https://app.example/android", "https://app.example/ios"));
			EventTracker.Invite(EMAIL_INVITE);
		}));
	}

	// Показ приглашения "SMS"
	public void AddSMSInvite() {
		PopupManager.OpenSystemPopup();
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
		{
			Core.Server.SessionData.Instance.PreviousPopup = "InviteFriends";
			Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Mailling";
			// As with email, Update closes the system popup SystemPopupShowTime after this flag is
			// raised.
			IsSystemPopupShowed = true;
			PhoneUtils.SendSmsMessage(string.Format("Установи клуб \"Фортуна\", играй вместе со мной! Android: {0} iOS: {1}", "https://app.example/android", "https://app.example/ios"));
			EventTracker.Invite(SMS_INVITE);
		}));
	}

	// Показ приглашения "WhatsApp"
	public void AddWhatsAppInvite() {
		// Unlike email and SMS, no system popup is opened here; the callback only updates session
		// fields and records the event.
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
		{
			Core.Server.SessionData.Instance.PreviousPopup = "InviteFriends";
			Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Mailling";
			EventTracker.Invite(WHATSAPP_INVITE);
		}));
	}

	// Показ приглашение "ВКонтакте"
	public void AddVKInvite() {
		EventTracker.Invite(VK_INVITE);
	}

	// Показ приглашения "КЛАССМЕЙТЫ(прежнее название Одноклассники)"
	public void AddOKInvite() {
		EventTracker.Invite(OK_INVITE);
	}

	// Показ приглашения "Группа ВКонтакте"
	public void AddVKFollowInvite() {
		PopupManager.OpenSystemPopup();
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => 
		{
			// If there is no JoinToSocialNetworkGroup component on this object, the callback does
			// nothing.
			if (joinGroup != null) {
				Core.Server.SessionData.Instance.PreviousPopup = "InviteFriends";
				Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
				joinGroup.JoinGroup(Core.Server.SocialType.Vk);
			}
		}));
	}

	// Показ приглашения "Классмейты (прежнее название Одноклассники)"
	public void AddOKFollowInvite() {
		PopupManager.OpenSystemPopup();
		// Время ожидания закрытия сисемного попапа если не удалось вызвать системный попап
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
		{
			PopupManager.CloseSystemPopup();
		}, 10f));
		// Scheduled separately from the close above, so the group join runs whether or not the
		// popup has already been closed.
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
		{
			if (joinGroup != null) {
				Core.Server.SessionData.Instance.PreviousPopup = "InviteFriends";
				Core.Server.SessionData.Instance.InviteFriendsPopupActiveTab = "Community";
				joinGroup.JoinGroup(Core.Server.SocialType.Ok);
			}
		}));
	}

	/// <summary>
	/// Устанавливает состояния кнопок сообщества следующим образом :
	/// если кнопка была нажата и бонус был получен она становится неактивна
	/// иначе она становится активной доступной к нажатию
	/// </summary>
	private void SetCommunityButtonsState() {
		Core.Server.SessionData sessionData = Core.Server.SessionData.Instance;
		SetButtonState(GooglePlusButton, sessionData.IsGooglePlusBonusObtained);
		SetButtonState(IOsOkFollowButton, sessionData.IsOkFollowBonusObtained);
		SetButtonState(AndroidOkFollowButton, sessionData.IsOkFollowBonusObtained);
	}

	private void SetButtonState(UIButton button, bool state) {
		// In this controller every community button, OK follow included, is disabled once its
		// bonus is obtained, and its "Done" child, if present, is shown.
		button.isEnabled = !state;
		UnityEngine.Transform doneTransform = button.transform.Find("Done");
		if (doneTransform != null) {
			doneTransform.transform.gameObject.SetActive(state);
		}
	}
}

namespace UnitySlot
{
	public static class Loader
	{
		/// <summary>
		/// The lookup by name keeps one loader at a time: the new object is named "SlotMenuLoader",
		/// so a repeated call finds it and only logs. Popups are closed only when a new loader
		/// starts.
		/// </summary>
		public static void LoadSlot()
		{
			if (UnityEngine.GameObject.Find("SlotMenuLoader") == null) {
				var load = new UnityEngine.GameObject { name = "SlotMenuLoader"};
				load.AddComponent<SlotLoader>().enabled = true;
				PopupManager.CloseAllPopups();
			}
			else
			{
				LogUtil.D("Already loading game. Tap is ignored.");
			}
		}
	}
}
