/*
 * Drives the double-up character by setting an integer "state" on one of two figure Animators, and
 * passes each risk call on to an optional sub-animator. Idle states 1 or 2 are picked at random
 * and reset to 0 after 0.5 s. Win, lose and forward states wait 0.5 s first and are left set.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class DoubleManAnimator : CharacterAnimator
	{
		[SerializeField]
		private Animator[] mans;

		[SerializeField]
		private CharacterAnimator subAnimator;

		private int actualMan;

		private bool firstOnEnableSound;

		private void OnEnable()
		{
			// Figure 1 is the one shown on each enable, and figure 0 is hidden.
			actualMan = 1;
			mans[actualMan].gameObject.SetActive(true);
			mans[1 - actualMan].gameObject.SetActive(false);
			PlayAnimation(Random.Range(1, 3));
			if (!firstOnEnableSound)
			{
				firstOnEnableSound = true;
			}
		}

		private Animator GetActualMan()
		{
			return mans[actualMan];
		}

		public override void RiskWinAnimate()
		{
			PlayAnimation(4, false, true);
			if (subAnimator != null)
			{
				subAnimator.RiskWinAnimate();
			}
		}

		public override void RiskLoseAnimate()
		{
			PlayAnimation(3, false, true);
			if (subAnimator != null)
			{
				subAnimator.RiskLoseAnimate();
			}
		}

		public override void ResetState()
		{
			PlayAnimation(Random.Range(1, 3));
			if (subAnimator != null)
			{
				subAnimator.ResetState();
			}
		}

		public override void RiskWinForward()
		{
			PlayAnimation(5, false, true);
			SoundManager.Instance.Play("risk:win");
			if (subAnimator != null)
			{
				subAnimator.RiskWinForward();
			}
		}

		protected virtual void DoubleNextStepMessage()
		{
			SoundManager.Instance.Play("risk:open");
			PlayAnimation(Random.Range(1, 3));
		}

		private void PlayAnimation(int state, bool returnStateToZero = true, bool pauseBefore = false)
		{
			// Unity cannot start coroutines on an inactive object, so calls made while hidden are
			// dropped; OnEnable plays a fresh idle state.
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			StartCoroutine(PlayAnimationCoroutine(state, returnStateToZero, pauseBefore));
		}

		private IEnumerator PlayAnimationCoroutine(int state, bool returnStateToZero, bool pauseBefore)
		{
			if (pauseBefore)
			{
				yield return new WaitForSeconds(0.5f);
			}
			GetActualMan().SetInteger("state", state);
			yield return new WaitForSeconds(0.5f);
			if (returnStateToZero)
			{
				GetActualMan().SetInteger("state", 0);
			}
		}
	}
}
