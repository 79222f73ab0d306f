/*
 * Activates the first N line objects, where N is the current line count. It refreshes on lines and
 * max-bet messages, and two end-of-frame waits after each enable.
 */
using System.Collections;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Dolphins {
	public class LineNumController : MonoBehaviour {
		[SerializeField] private GameObject[] linesPl;

		#region Unity event functions

		private void OnEnable() {
            StartCoroutine(PostEnable());
		}

	    private IEnumerator PostEnable() {
            // Two end-of-frame waits delay the first refresh after enabling by two frames.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            LinesMessage();
	    }

        private void MaxBetMessage() {
			LinesMessage();
		}

		private void LinesMessage() {
			for (var i = 0; i < linesPl.Length; i++) {
				linesPl[i].SetActive(i < UnitySlot.GameState.CurrentGame.Lines);
			}
		}

		#endregion
	}
}
