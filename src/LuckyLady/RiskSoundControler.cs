/*
 * Plays the risk-game sounds: a start sound on re-enable, a wait sound between steps that stops on
 * a throw, and a win sound.
 */
using UnityEngine;
using System.Collections;

namespace LuckyLady {
	public class RiskSoundControler : MonoBehaviour {
		
		bool started = false;
		
		void Start () {
			started = true;
		}
		
		/// <summary>
		/// Unity calls OnEnable before Start on first activation, so the start sound plays only on
		/// later enables.
		/// </summary>
		void OnEnable () {
			if (started) {
				UnitySlot.SoundManager.Instance.Play("risk:start");
			}
		}
		
		IEnumerator PlayWaitSoundOnEnable () {
			yield return new WaitForEndOfFrame();
			UnitySlot.SoundManager.Instance.Play("risk:wait");
		}
		
		public void DoubleNextStepMessage () {
			UnitySlot.SoundManager.Instance.Play("risk:wait");
		}
		
		public void PlayThrowSound () {
			UnitySlot.SoundManager.Instance.Stop("risk:wait");
		}
		
		public void DoubleWinMessage () {
			UnitySlot.SoundManager.Instance.Play("risk:win");
		}
	}
}
