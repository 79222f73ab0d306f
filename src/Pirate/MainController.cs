/*
 * Drives a pirate character's Animator and sounds: a pistol shot on a win, a bonus start sound
 * picked from the first super game or the reel symbols, and a random idle animation every seven
 * seconds.
 */
using System;
using System.Linq;
using UnitySlot;
using static UnitySlot.GameState;
using UnityEngine;

namespace Pirate
{
	public class MainController : MonoBehaviour
	{
		private const float idleTimer = 7f;

		private float idleTime;

		private Animator animator;

		private void Awake()
		{
			animator = GetComponent<Animator>();
		}

		private void WinMessage()
		{
			animator.Play("PistolShot");
		}

		private void BonusMessage()
		{
			if (CurrentGame.CurrentSuperGames[0].Keyword == "superBarrels")
			{
				SoundManager.Instance.Play("main:barrel:start");
				// Invoke finds the method by its name string, so renaming StopBarrelStartSound
				// silently stops this cutoff.
				Invoke("StopBarrelStartSound", 3f);
				return;
			}
			var reelSymbols = CurrentGame.ReelSymbols;
			// The suffix is never below 5: three symbols of 10 play "main:chest:start:5", while
			// seven play "main:chest:start:7".
			int chestCount = Mathf.Max(5, reelSymbols.Count((int x) => x == 10));
			SoundManager.Instance.Play("main:chest:start:" + chestCount);
		}
		private void StopBarrelStartSound()
		{
			SoundManager.Instance.Stop("main:barrel:start");
		}
		
		private void Update()
		{
			idleTime += Time.deltaTime;
			if (idleTime >= idleTimer)
			{
				idleTime = 0f;
				// The integer Range excludes its upper bound, so IdleState gets 0 to 3.
				animator.SetInteger("IdleState", UnityEngine.Random.Range(0, 4));
			}
		}
	}
}
