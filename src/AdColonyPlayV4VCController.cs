/*
 * Shows a rewarded-video button in the "Gamehall" scene and credits the reward through the server.
 * Awake keeps one controller alive across scene loads, and Start configures the AdColony SDK once
 * per session and subscribes to its availability and reward events. Two coroutines keep polling:
 * one every 0.5 s finds and toggles the button, and one every 600 s asks the server again whether
 * the video is allowed. The button is shown only when the SDK, the server and several SessionData
 * flags all agree. A click goes to StartPlayVideo, and the SDK's reward callback goes to
 * UpdateUserBalance, which refetches the balance, animates the gain and resets the flags.
 */
using UnityEngine;
using System;
using System.Collections;
using Frankfort.Threading;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Response;
using Core.Server.Request;
using UnitySlot;


public class AdColonyPlayV4VCController : MonoBehaviour {
	
	#region Test project identifications

	private const string DEV_ANDROID_ZONE_ID = "YOUR_ANDROID_DEV_ZONE_ID";
	private const string DEV_IOS_ZONE_ID = "YOUR_IOS_DEV_ZONE_ID";

	#endregion

	#region Public fields

	public string androidAppId;
	public string androidZoneId;
	public string iosAppId;
	public string iosZoneId; 

	#endregion

	#region Private fields

	/// <summary>
	/// Seconds between server re-checks, so ten minutes; a check runs only while "Gamehall" is the
	/// active scene.
	/// </summary>
	private float DelayVideoCheck = 600f;
	private GameObject CumulativeBonusButton;
	private GameObject PlayController;

	private string appId;
	private string zoneId;

	private bool CanCheckAvailableVideo = false;
	/// <summary>
	/// Raised only by CheckVideoAvailable once every condition holds, and cleared after a result or
	/// a failed start; UpdateAdIcon needs it together with IsServerAvailableVideo to show the
	/// button again.
	/// </summary>
	private bool IsVideoAvailable = false;
	/// <summary>
	/// Holds the music setting captured just before the video, so that UpdateUserBalance can
	/// restore it afterwards.
	/// </summary>
	private bool IsMusicPlayed = false;
	/// <summary>
	/// The server's answer on whether the video is allowed; a failed request stores false.
	/// </summary>
	private bool IsServerAvailableVideo = false;
	private bool IsAdColonyAvailable = false;
	/// <summary>
	/// The zone id reported by the last availability event, compared against zoneId.
	/// </summary>
	private string AdColonyCurrentZoneId;
	/// <summary>
	/// Shared by every copy of the component, so only the first one to wake is kept.
	/// </summary>
	private static AdColonyPlayV4VCController instance;

	#endregion

	#region Unity life circle

	void Awake() {
		// The lobby's copy goes when a controller already lives, so the AdColony events have one
		// subscriber.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(this);
	}

	void Start() {

		// Only the Android ids are read here; when either one is empty, appId and zoneId stay null
		// and InitAdColony still runs with them.
		if(String.IsNullOrEmpty(androidAppId) || String.IsNullOrEmpty(androidZoneId)) {
			LogUtil.E(this, "AdColony - Applocation ID and Zone ID must be specified");
		} else {
			appId = androidAppId;
			zoneId = androidZoneId;
		}
		
		InitAdColony();

		// The periodic check waits before its first run, so the direct call below covers the first
		// server query at startup.
		StartCoroutine(CheckAdColonyAvailable());

		LoadAdColonyRequiredLevel();
	}

	private IEnumerator CheckAdColonyAvailable() {
		while (true) {
			yield return new WaitForSeconds(DelayVideoCheck);
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Gamehall") {
				LoadAdColonyRequiredLevel();
			}
		}
	}


	private IEnumerator UpdateAdIcon() {

		while (true) {
			yield return new WaitForSeconds(0.5f);
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Gamehall") {

				// The UI objects exist only while the Gamehall scene is loaded, so the lookup
				// repeats each tick until it finds them; destroyed Unity objects compare equal to
				// null, which triggers a new search after a scene change.
				CheckOrFindControllers();

				// A disabled bonus cashbox is what CheckVideoAvailable treats as "did deposit"; in
				// that case the button and this controller are destroyed and both SDK handlers
				// detached.
				if (!SessionData.Instance.IsBonusCashboxEnabled) {
					NGUITools.Destroy(PlayController);
					NGUITools.Destroy(gameObject);
					AdColony.OnAdAvailabilityChange -= OnAdAvailabilityChange;
					AdColony.OnV4VCResult -= UpdateUserBalance;
				}

				// When both the cumulative bonus button and the video button are active, the video
				// button is hidden; when both are hidden and both availability flags are set, it
				// is shown again.
				if (SessionData.Instance.IsAdColonyInitialized &&
				        CumulativeBonusButton != null &&
				        PlayController != null &&
				        !SessionData.Instance.IsShowAdColonyBeforeCumulativeBonus) {
					if (CumulativeBonusButton.activeSelf && PlayController.activeSelf) {
						PlayController.SetActive(false);
					} else if (!CumulativeBonusButton.activeSelf 
					           && !PlayController.activeSelf 
					           && IsVideoAvailable 
					           && IsServerAvailableVideo) {
						PlayController.SetActive(true);
					}
				} else if (PlayController != null && PlayController.activeSelf) {
					PlayController.SetActive(false);
				}

			}

		}

	}

	private void CheckOrFindControllers() {
		if (PlayController == null) {
			GameObject topBarPanelRight = GameObject.FindGameObjectWithTag("[GameHall]TopBarPanel");
			if (topBarPanelRight != null) {
				// The container is what gets toggled, and the button inside it is wired to
				// StartPlayVideo; NGUI's EventDelegate.Set replaces the onClick list, so repeated
				// lookups do not stack handlers.
				PlayController = topBarPanelRight.transform.FindChild("FreeMoneyContainer").gameObject;
				GameObject freeMoneyButton = PlayController.transform.FindChild("FreeMoneyButton").gameObject;
				if (freeMoneyButton != null) {
					UIButton button = freeMoneyButton.GetComponent<UIButton>();
					EventDelegate.Set(button.onClick, new EventDelegate.Callback(StartPlayVideo));
				}
			}
		}

		if (CumulativeBonusButton == null) {
			GameObject bonusContainer = GameObject.FindGameObjectWithTag("[GameHall]BonusContainer");
			if (bonusContainer != null) {
				CumulativeBonusButton = bonusContainer.transform.FindChild("GetBonusButton").gameObject;
			}
		}
	}

	private void LoadAdColonyRequiredLevel() {
		// Asks the server whether the AdColony bonus is enabled for this user; both outcomes are
		// applied on the main thread, where Unity objects may be touched, and then re-run
		// CheckVideoAvailable.
		GetAdColonyRequiredLevelHandler handler = new GetAdColonyRequiredLevelHandler(new EmptyRequest(), BonusesType.AdColony);
		handler.AddOkListener(delegate(AdColonyRequiredLevelResponse response) {
			Loom.DispatchToMainThread(delegate {

				LogUtil.D(this, "AdColony - set received required level == " + response.IsVideoAvailable);
				IsServerAvailableVideo = response.IsVideoAvailable;
				CheckVideoAvailable();
			});
		});
		handler.AddErrorListener(delegate(Exception error) {
			Loom.DispatchToMainThread(delegate {

				LogUtil.D(this, "AdColony - set default required level == 5");
				// A failed request disables the video until a later check succeeds.
				IsServerAvailableVideo = false;
				CheckVideoAvailable();
			});
		});
		handler.DoRequest();
	}
	
	#endregion

	#region Main functions

	private void InitAdColony() {

		// The stored build version string is passed as the first argument to Configure.
		string bdv = GamePrefs.GetString("buildDefVarsVersion");

		LogUtil.D(string.Format("[AdColony - Init]\nBuild version [{0}]\nUser id [{1}]\nApp id [{2}]\nZone id [{3}]", 
		                        bdv, User.ID, appId, zoneId));

		// The session flag limits Configure to once per session, but the two event subscriptions
		// below are added on every call.
		if (!SessionData.Instance.IsAdColonyInitialized) {
			AdColony.SetCustomID(User.ID.ToString());
			AdColony.Configure(bdv, appId, zoneId);
			SessionData.Instance.IsAdColonyInitialized = true;
		}
		
		AdColony.OnAdAvailabilityChange += OnAdAvailabilityChange;
		AdColony.OnV4VCResult += UpdateUserBalance;

		CanCheckAvailableVideo = true;

		StartCoroutine(UpdateAdIcon());
	}

	private void OnVideoStarted() {
		LogUtil.D(this, "AdColony - On Video Started");
	}

	private void OnVideoFinished(bool adWasShown) {
		LogUtil.D(this, "AdColony - On Video Finished, and Ad was shown: " + adWasShown);
	}

	/// <summary>
	/// SDK callback: it records availability and zone, then re-evaluates whether the button should
	/// show.
	/// </summary>
	public void OnAdAvailabilityChange(bool available, string currentZoneId) {
		LogUtil.D(this, "--------=============== AdColony - OnAdAvailabilityChange ===============--------");
		IsAdColonyAvailable = available;
		AdColonyCurrentZoneId = currentZoneId;

		CheckVideoAvailable();
	}
	
	#endregion

	#region Internal mechanisms

	void CheckVideoAvailable() {
		if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Equals("Gamehall")) {
			// An enabled bonus cashbox means no deposit; the inverted flag is one of the
			// conditions below.
			bool didDeposite = !SessionData.Instance.IsBonusCashboxEnabled;
			bool cumulativeBonusAvailable = CumulativeBonusButton != null ? CumulativeBonusButton.activeSelf : false;
			LogUtil.D(string.Format("[CheckVideoAvailable]\nAvailable [{0}]\nServer zone [{1}]\nCurrent zone id [{2}]\nIs did deposite [{3}]\nCumulative bonus available [{4}]",
			                        IsAdColonyAvailable, AdColonyCurrentZoneId, zoneId, didDeposite, cumulativeBonusAvailable));
			// All conditions must hold; for example, an SDK event for zone "z1" while zoneId is
			// "z2" keeps the button hidden even when the server allows the video.
			if (IsAdColonyAvailable && zoneId == AdColonyCurrentZoneId && IsServerAvailableVideo && !didDeposite && !cumulativeBonusAvailable &&
			    !SessionData.Instance.IsShowAdColonyBeforeCumulativeBonus) {
				if (PlayController != null) {
					PlayController.SetActive(true);
				}
				IsVideoAvailable = true;
			} else if (PlayController != null && PlayController.activeSelf) {
				PlayController.SetActive(false);
			}
				
		}
	}

	/// <summary>
	/// SDK reward callback. On success it fetches the fresh balance and animates the gain; on
	/// failure it only closes the popup and logs the event. Both paths then hide the button and
	/// clear the flags.
	/// </summary>
	public void UpdateUserBalance(bool success, string currencyName, int currencyAmount) {
		
		LogUtil.D(this, "AdColony - OnV4VCResult triggered.");
		LogUtil.D(this, "Was Successful: " + success);
		LogUtil.D(string.Format("Was Successful [{0}]\nCurrency name [{1}]\nCurrency awarded [{2}] ",
		                        success, currencyName, currencyAmount));
		LogUtil.D(this, "--------------------------------");

		if (success) {
			EventTracker.SimpleActionWithoutAmplitude("ADCOLONY_WATCHED_WITH_MONEY");

			BaseJsonHandler<EmptyRequest, UserDataResponse> userDataHandler = new UserDataHandler(new EmptyRequest());
			userDataHandler.AddOkListener(delegate(UserDataResponse response) {

				Loom.DispatchToMainThread(delegate {

					PopupManager.CloseSystemPopup();

					if (response != null) {
						// The gain is the server balance minus the locally known coins, for
						// example 1500 - 1000 = 500. The top bar shows the new balance only after
						// the label animation ends.
						long sum = response.Balance - User.Coins;

						BonusAnimation.Instance.StartLabelAnimation((int) sum, 1f, delegate {
							TopBar.Instance.RefreshCoins(response.Balance);
						});

						EventTracker.ResourceFlowEvent(ResourceFlowType.Source, sum, "ads", "ads");
					}
				});
			});
			userDataHandler.AddErrorListener(delegate(Exception exception) {
				Loom.DispatchToMainThread(delegate {

					LogUtil.D(this, "AdColony - Failed user data = " + exception.Message);
					PopupManager.CloseSystemPopup();
				});
			});
			userDataHandler.DoRequest();
		}
		else {
			PopupManager.CloseSystemPopup();
			EventTracker.SimpleActionWithoutAmplitude("ADCOLONY_WATCHED_WITHOUT_MONEY");
		}

		// Both availability flags are cleared, so the button stays hidden until a later server
		// check and SDK event raise them again.
		PlayController.SetActive(false);
		IsVideoAvailable = false;
		IsServerAvailableVideo = false;	
		CanCheckAvailableVideo = true;

		// Restores the music setting saved in StartPlayVideo. IsShowAdColonyBeforeCumulativeBonus
		// stays true, and both UpdateAdIcon and CheckVideoAvailable keep the button hidden while
		// it does.
		SessionData.Instance.IsPlayMusic = IsMusicPlayed;
	}

	public void StartPlayVideo() {
		// Asks the SDK again at click time, because the flags here can be stale.
		if(AdColony.IsVideoAvailable(zoneId)) {

			IsMusicPlayed = SessionData.Instance.IsPlayMusic;

			LogUtil.D(gameObject.name + " triggered playing a video ad.");

			EventTracker.SimpleActionWithoutAmplitude("ADCOLONY_OPEN");

			PlayController.SetActive(false);

			SessionData.Instance.IsPlayMusic = false;
			// This flag hides the button for the rest of the session. The system popup opened next
			// is closed in every branch of UpdateUserBalance.
			SessionData.Instance.IsShowAdColonyBeforeCumulativeBonus = true;

			PopupManager.OpenSystemPopup();

			AdColony.ShowV4VC(false, zoneId);
		} else {
			LogUtil.D(gameObject.name + " tried to trigger playing an ad, but the video is not available yet.");

			PlayController.SetActive(false);
			IsVideoAvailable = false;
		}
	}

	#endregion
}
