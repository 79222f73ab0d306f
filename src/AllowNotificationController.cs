using UnityEngine;
using Core.Server;
using UnitySlot;
using UnitySlot.Model;

public class AllowNotificationController : MonoBehaviour {

	/// <summary>
	/// Sets all three notification flags at once, so the change is both recorded and applied.
	/// </summary>
	public void AllowNotification() {

		SessionData.Instance.IsShowNotification = true;
		SessionData.Instance.IsNotificationSettingChanged = true;
		SessionData.Instance.IsApplyNotification = true;
	}

	/// <summary>
	/// Opens the android application setting.
	/// Then enabled notification, when user returned from settings
	/// </summary>
	public void OpenApplicationSetting() {
		// Only the show flag is set here; the rest happens when the user returns from settings.
		SessionData.Instance.IsShowNotification = true;
		NotificationCenter.Instance.OpenApplicationSetting();
	}
}
