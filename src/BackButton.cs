/*
 * Returns the player to the game hall on an Escape press or a click. It clears popup history,
 * opens the system popup, destroys any SlotMenuLoader object, then loads GameHallLoader.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButton : MonoBehaviour
{
	private AsyncOperation ao;

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{ 
			GoToGamehall ();
		} 
	}

	void OnClick()
	{
		GoToGamehall ();
	}

	private void GoToGamehall()
	{
		// очистка массива вызванных окон
		PopupManager.ClearPreviousList ();

		//load system popup
		PopupManager.OpenSystemPopup ();

		GameObject go = GameObject.Find ("SlotMenuLoader");
		if (go != null) 
		{
			NGUITools.Destroy (go);
		}

		SceneManager.LoadScene("GameHallLoader");
	}
}
