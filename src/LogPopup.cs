/*
 * Sends analytics events through EventTracker.AmplitudeWithoutParam for a popup's open, close,
 * accept and deny actions. Each action uses bonus or plain notification event names, chosen by
 * LogPopupType.
 */
using UnityEngine;

public class LogPopup : MonoBehaviour
{
	public LogPopupType LogPopupType;


	void Start()
	{
		// Start logs the open event. In this method and the three below, any other LogPopupType
		// value falls through the switch and sends nothing.
		switch (LogPopupType) {
		case LogPopupType.BONUS_NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_BONUS_OPEN");
			break;

		case LogPopupType.NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_NOT_OPEN");
			break;
		}
	}

	/// <summary>
	/// These public methods only log an event; none of them closes the popup or changes
	/// notification settings itself.
	/// </summary>
	public void ClosePopup()
	{
		switch (LogPopupType) {
		case LogPopupType.BONUS_NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_BONUS_CLOSE");
			break;
		
		case LogPopupType.NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_NOT_CLOSE");
			break;
		}
	}

	public void AllowNotification()
	{
		switch (LogPopupType) {
		case LogPopupType.BONUS_NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_BONUS_ACCEPT");
			break;
		
		case LogPopupType.NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_NOT_ACCEPT");
			break;
		}
	}

	public void DeniedNotification()
	{
		switch (LogPopupType) {
		case LogPopupType.BONUS_NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_BONUS_CANCEL");
			break;
		
		case LogPopupType.NOTIFICATION:
			EventTracker.AmplitudeWithoutParam("POPUP_NOT_CANCEL");
			break;
		}
	}
}
