/*
 * Quits the application when NGUI sends OnClick to this object.
 */
using UnityEngine;

public class AppQuitButton : MonoBehaviour {
	private void OnClick() {
		Application.Quit();
	}
}
