/*
 * Shows the info button in the game hall and the back button elsewhere, decided once at Start from
 * SessionData.
 */
using UnityEngine;

public class TopContainerButtons : MonoBehaviour
{
	public GameObject infoButton;
	public GameObject backButton;

	private void Start()
	{
		SetButtonState ();
	}

	private void SetButtonState()
	{
		infoButton.SetActive (Core.Server.SessionData.Instance.IsGameHall);
		backButton.SetActive (!Core.Server.SessionData.Instance.IsGameHall);
	}
}
