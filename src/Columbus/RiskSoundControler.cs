/*
 * Plays the risk-game sounds. started is set in Start, so the start sound plays on later enables
 * but not on the first, which runs before Start.
 */
using System;
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace Columbus
{
	public class RiskSoundControler : MonoBehaviour
	{
		private Boolean started;

		private void Start()
		{
			started = true;
		}

		private void OnEnable()
		{
			if (started)
			{
				SoundManager.Instance.Play("risk:start");
			}
		}

		private IEnumerator PlayWaitSoundOnEnable()
		{
			yield return new WaitForEndOfFrame();
			SoundManager.Instance.Play("risk:wait");
		}

		public void DoubleNextStepMessage()
		{
			SoundManager.Instance.Play("risk:wait");
		}

		/// <summary>
		/// Throwing stops the wait sound.
		/// </summary>
		public void PlayThrowSound()
		{
			SoundManager.Instance.Stop("risk:wait");
		}

		public void DoubleWinMessage()
		{
			SoundManager.Instance.Play("risk:win");
		}
	}
}
