/*
 * Animates the reel-side character, whose Animator "state" always holds the current State value.
 * While the character is searching, FixedUpdate counts finished clip loops, and after a random 1
 * to 9 loops it plays the photo state for 1 s. A win plays WinLine and then WinLineFinal after 0.5
 * s. Spin start and spin end switch a steam Animator on and off, and the extinguisher Animator
 * runs only while this object is enabled.
 */
using System.Collections;
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class ManAnimator : MonoBehaviour
	{
		[SerializeField]
		private Animator manAnimator;

		[SerializeField]
		private Animator fireExAnimator;

		[SerializeField]
		private Animator steam;

		private State state;

		private int photoAfterLoops = 10;

		private void OnEnable()
		{
			SetState(State.FindDocument);
			photoAfterLoops = Random.Range(1, 10);
			fireExAnimator.SetInteger("state", 1);
		}

		private void OnDisable()
		{
			fireExAnimator.SetInteger("state", 0);
		}

		private void Start()
		{
			SetState(State.FindDocument);
		}

		private void SetState(State state)
		{
			this.state = state;
			manAnimator.SetInteger("state", (int)state);
		}

		public void SpinMessage()
		{
			// A running photo is not cut short; AniPhoto returns to searching by itself.
			if (state == State.PhotoDocument)
			{
				return;
			}
			photoAfterLoops = Random.Range(1, 10);
			SetState(State.FindDocument);
		}

		private void SpinStartMessage()
		{
			steam.SetInteger("state", 1);
		}

		private void SpinCompleteMessage()
		{
			steam.SetInteger("state", 0);
		}

		public void WinMessage(UnitySlot.WMWinInfo winInfo)
		{
			StopCoroutine(WinLineAni());
			StartCoroutine(WinLineAni());
		}

		private IEnumerator WinLineAni()
		{
			SetState(State.WinLine);
			yield return new WaitForSeconds(0.5f);
			SetState(State.WinLineFinal);
		}

		private void FixedUpdate()
		{
			AnimatorStateInfo currentAnimatorStateInfo = manAnimator.GetCurrentAnimatorStateInfo(0);
			// The whole part of normalized time is the number of finished loops, so 3.4 counts as
			// three.
			int completedLoops = (int)currentAnimatorStateInfo.normalizedTime;
			if (state == State.FindDocument && completedLoops >= photoAfterLoops)
			{
				// AniPhoto sets PhotoDocument before its first wait, so this check fails on the
				// next tick and the photo starts only once.
				StartCoroutine(AniPhoto());
			}
		}

		private IEnumerator AniPhoto()
		{
			SetState(State.PhotoDocument);
			yield return new WaitForSeconds(1f);
			SetState(State.FindDocument);
			photoAfterLoops = Random.Range(1, 10);
		}

		private enum State
		{
			FindDocument,
			PhotoDocument,
			WinLine,
			WinLineFinal,
			Count
		}
	}
}
