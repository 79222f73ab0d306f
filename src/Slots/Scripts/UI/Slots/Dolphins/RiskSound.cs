/*
 * Plays the risk-game win or loss sound from two private, parameterless handlers.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Dolphins
{
    public class RiskSound : MonoBehaviour
    {
	    private void DoubleWinMessage() {
			UnitySlot.SoundManager.Instance.Play("risk:good");
		}

		private void DoubleLoseMessage() {
			UnitySlot.SoundManager.Instance.Play("risk:lost");
		}
    }
}
