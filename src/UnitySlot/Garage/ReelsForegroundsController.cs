/*
 * Toggles two object lists whenever GameState.CurrentGame.IsDone changes, which is checked on
 * every FixedUpdate.
 */
using UnityEngine;

namespace UnitySlot.Garage {
	public class ReelsForegroundsController : MonoBehaviour {

		bool reelsIsStopped = false;

		[SerializeField] GameObject[] enableIfReelsStopped;
		[SerializeField] GameObject[] disableIfReelsStopped;

        public ReelsForegroundsController()
        {
        }

		void FixedUpdate () {
			// Acts only on a change; since the flag starts false, nothing is set while the game is
			// not done.
			if (reelsIsStopped != GameState.CurrentGame.IsDone) {
				reelsIsStopped = GameState.CurrentGame.IsDone;

				foreach (var go in enableIfReelsStopped)
					go.SetActive (reelsIsStopped);
				foreach (var go in disableIfReelsStopped)
					go.SetActive (!reelsIsStopped);
			}
		}
	}
}
