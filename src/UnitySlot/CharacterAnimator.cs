/*
 * Base for risk-round characters; the default risk reactions only play a sound, and subclasses
 * must supply ResetState.
 */
using UnityEngine;

namespace UnitySlot
{
	public abstract class CharacterAnimator : MonoBehaviour 
	{
		public abstract void ResetState();

		public virtual void RiskWinAnimate()
		{
			SoundManager.Instance.Play("risk:win");
		}

		public virtual void RiskLoseAnimate()
		{
			SoundManager.Instance.Play("risk:lose");
		}

		public virtual void RiskWinForward()
		{
			SoundManager.Instance.Play("risk:forward");
		}
	}
}
