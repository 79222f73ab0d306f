/*
 * Restores the game after a lost connection. TryReconnect shows a three-second progress popup and,
 * when the network is available, calls TryConnect. TryConnect picks a restore path by active scene
 * name, clears IsLoggedIn and starts ReconnectScene. That coroutine polls the login flag and, once
 * it is true, clears the error state, reinitialises the stored scene controller and closes the
 * connection popups. SetGameState marks the running game as finished with an error and ends its
 * risk and bonus games.
 */
using UnityEngine;
using System.Collections;
using Core.Server;
using UnitySlot;

public class Reconnect : BaseController
{
	public GameObject PopupContainer;
	private BaseController controller;

	private SlotController _sc;
	/// <summary>
	/// Looks up the slot controller on the tagged container and caches it once found; it stays null
	/// outside a slot scene.
	/// </summary>
	protected SlotController slotController
	{
		get
		{
			if (_sc == null) {
				GameObject slotMenuGameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
				if (slotMenuGameContainer != null) {
					_sc = slotMenuGameContainer.GetComponent<SlotController>();
				}
			}
			return _sc;
		}
	}

	public override void Init()
	{
	}

	void Start()
	{
		SetGameState();
	}

	public void TryReconnect()
	{
		StartCoroutine(ShowProgressAndTryConnect());
	}

	private void TryConnect()
	{
		LogUtil.D("Application.loadedLevelName: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		controller = null;
		switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name) {
			case "SplashScreen":
				{
					LogUtil.D("Reconnect SplashScreen");
					InitSessionToken();
					PrepareApplication prepareApplicationController = GameObject.Find("UI Root (2D)").GetComponent<PrepareApplication>();
					PrepareGameCenter prepareGameCenter = GameObject.Find("GameCenter").GetComponent<PrepareGameCenter>();
					if (prepareGameCenter != null) {
						prepareGameCenter.Init();
					}
					if (prepareApplicationController != null) {
						SessionData.Instance.IsLoggedIn = false;
						controller = prepareApplicationController;
						StartCoroutine(ReconnectScene());
					} else {
						PopupManager.CloseAllPopups();
					}
				}
				break;
			case "Gamehall":
				{
					LogUtil.D("Reconnect Gamehall");
					InitSessionToken();
					GameHallController gameHallController = GameObject.Find("UI Root (2D)").GetComponent<GameHallController>();
					if (gameHallController != null) {
						SessionData.Instance.IsLoggedIn = false;
						controller = gameHallController;
						StartCoroutine(ReconnectScene());
					} else {
						PopupManager.CloseAllPopups();
					}
				}
				break;
			// Any other scene is treated as a slot scene: there is no scene controller to
			// reinitialise, and the running game is ended first.
			default:
				{
					LogUtil.D("Reconnect Slotmenu");
					InitSessionToken();
					SessionData.Instance.IsLoggedIn = false;
					controller = null;
					SetGameState();
					StartCoroutine(ReconnectScene());
				}
				break;
		}
	}

	private void SetGameState()
	{
		GameState.CurrentGame.IsDone = true;
		GameState.CurrentGame.IsError = true;
		if (slotController != null) {
			slotController.RiskGameEnded();
			slotController.BonusGameEnded();
			// Free spins are handed back only when no request has been sent.
			if (!SessionData.Instance.IsRequestSended) {
				slotController.BroadcastMessage("ReturnFreeSpinValueBeforeDisconnect", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	private IEnumerator ShowProgressAndTryConnect()
	{
		// The progress popup is shown even when the network is unavailable, and in that case no
		// reconnect is attempted.
		if (UnitySlot.PhoneUtils.IsNetworkAvailable()) {
			TryConnect();
		}
		LogUtil.D("Start fake progress...");
		// The popup container is hidden while the system popup is shown and restored afterwards.
		PopupContainer.SetActive(false);
		PopupManager.OpenSystemPopup();
		yield return new WaitForSeconds(3);
		PopupManager.CloseSystemPopup();
		PopupContainer.SetActive(true);
		LogUtil.D("Start fake progress...ok");
		yield return 0;
	}

	private IEnumerator ReconnectScene()
	{
		LogUtil.D("ReconnectScene Start");
		while (true) {
			LogUtil.D("ReconnectScene Loop");
			// Checked every 1.5 seconds until IsLoggedIn becomes true; TryConnect clears the flag
			// before this coroutine starts.
			if (SessionData.Instance.IsLoggedIn) {
				GameState.CurrentGame.IsError = false;
				LogUtil.D(this, "Restore game session");
				if (controller != null) {
					LogUtil.D(this, "Restore game controller");
					controller.Init();
				}
				PopupManager.Close("LostConnection");
				PopupManager.Close("RuptureSession");
				PopupManager.Close("WheelOfFortune");
				PopupManager.CloseAllPopups();

				yield return 0;
			} else {
				yield return new WaitForSeconds(1.5f);
			}
		}
	}

}
