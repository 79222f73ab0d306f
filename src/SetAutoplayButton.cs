/*
 * On click, restarts autoplay by broadcasting AutoplayMessage to the slot game container. This
 * happens only if autoplay was stopped and no new status or level is pending; the stopped flag is
 * then cleared.
 */
using Core.Server;
using UnityEngine;

public class SetAutoplayButton : MonoBehaviour
{
	private void OnClick()
	{
		SessionData sessionData = SessionData.Instance;

		if (sessionData.IsAutoplayWasStopped)
		{
			GameObject gameContainer = GameObject.FindGameObjectWithTag("SlotMenuGameContainer");
			if (gameContainer != null && !sessionData.IsNewStatus && !sessionData.IsNewLevel)
			{
				gameContainer.BroadcastMessage("AutoplayMessage");
				sessionData.IsAutoplayWasStopped = false;
			}
		}
	}
}
