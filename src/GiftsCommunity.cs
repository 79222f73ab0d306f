/// <summary>
/// Community tab of the gifts popup. It mirrors the follow bonuses from SessionData onto its
/// buttons.
/// </summary>
public class GiftsCommunity : UnityEngine.MonoBehaviour {
	private const string OK_INVITE = "ok";
	public UIButton IOsOkFollowButton;
	public UIButton AndroidOkFollowButton;
	public UIButton GooglePlusButton;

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

	void Start() {
		// Survives scene loads, so Start runs once and later button updates come only from Update.
		UnityEngine.Object.DontDestroyOnLoad(transform.gameObject);
		SetCommunityButtonsState();
		joinGroup = GetComponent<JoinToSocialNetworkGroup>();
	}

	void Update() {
		Core.Server.SessionData sessionData = Core.Server.SessionData.Instance;
		if (IsSystemPopupShowed) {
			if (SystemPopupDelayTime == 0) {
				SystemPopupDelayTime = UnityEngine.Time.time;
			}
			if (UnityEngine.Time.time - SystemPopupDelayTime >= SystemPopupShowTime) {
				SystemPopupDelayTime = 0f;
				PopupManager.CloseSystemPopup();
				IsSystemPopupShowed = false;
			}
		}

		// Buttons refresh only when a bonus flag changes. A change in the VK flag alone also
		// triggers a refresh, though no VK button is set here.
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
	/// Устанавливает состояния кнопок сообщества следующим образом :
	/// если кнопка была нажата и бонус был получен она становится неактивна
	/// иначе она становится активной доступной к нажатию
	/// </summary>
	private void SetCommunityButtonsState() {
		Core.Server.SessionData sessionData = Core.Server.SessionData.Instance;
		SetButtonState(GooglePlusButton, sessionData.IsGooglePlusBonusObtained, false);
		// isIgnoreState keeps the OK follow buttons clickable after the bonus is obtained; only
		// their Done marker shows it.
		SetButtonState(IOsOkFollowButton, sessionData.IsOkFollowBonusObtained, true);
		SetButtonState(AndroidOkFollowButton, sessionData.IsOkFollowBonusObtained, true);
	}

	private void SetButtonState(UIButton button, bool state, bool isIgnoreState) {
		// A missing "Done" child is tolerated.
		button.isEnabled = isIgnoreState ? true : !state;
		UnityEngine.Transform doneTransform = button.transform.Find("Done");
		if (doneTransform != null) {
			doneTransform.transform.gameObject.SetActive(state);
		}
	}

	// Показ приглашения "КЛАССМЕЙТЫ(прежнее название Одноклассники)"
	public void AddOKFollowInvite() {
		PopupManager.OpenSystemPopup();
		IsSystemPopupShowed = true;
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
		{
			if (joinGroup != null) {
				Core.Server.SessionData.Instance.PreviousPopup =  "Gifts";
				joinGroup.JoinGroup(Core.Server.SocialType.Ok);
			}
		}));
	}

	// Показ приглашения "Добавить в Google+"
	public void AddGPlus() {
		Core.Server.SessionData.Instance.PreviousPopup = "Gifts";
		// The same "Gifts" key is stored as the previous popup and passed to AddGplus.
		gameObject.GetComponent<AddGplusOne>().AddGplus("Gifts");
	}
}
