/*
 * On click, marks the new-level or new-status animation as pending in session data, and other
 * popup types change nothing.
 */
using UnityEngine;
using Core.Server;

public class PlayAnimateAfterNewLevelOrStatus : MonoBehaviour
{
	public PopupType popupType;

	void OnClick() {
		SessionData sessionData = SessionData.Instance;
		switch (popupType) {
			case PopupType.NewLevel:
				sessionData.IsNewLevelAnimate = true;
				break;
			case PopupType.NewStatus:
				sessionData.IsNewStatusAnimate = true;
				break;
		}
	}
}
