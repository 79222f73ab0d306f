using UnityEngine;
using UnityEngine.SceneManagement;

public class BackButton : MonoBehaviour
{
	private AsyncOperation ao;

	void Update()
	{
		// GetKey stays true while Escape is held, so navigation may run on several frames in a
		// row.
		if (Input.GetKey (KeyCode.Escape)) 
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
