/*
 * Picks a random red or black result, plays its Animator state and returns that result's history
 * sprite; Awake caches the Animator, so it must run before any throw or reset.
 */
using UnityEngine;

namespace UnitySlot
{
	public class RedBlackAnimator : RedBlackAnimatorBase
	{
		[SerializeField] protected RiskResult[] redResults;
		[SerializeField] protected RiskResult[] blackResults;

		[SerializeField] protected string resetStateName;

		[System.Serializable]
		protected class RiskResult
		{
			public string AnimatorStateName;
			public Sprite IconForHistory;
		}


		private Animator animator;
		private void Awake()
		{
			animator = GetComponent<Animator>();
		}


		private Sprite ThrowDice(RiskResult[] possibleResults, bool playAnimation = true)
		{
			// Integer Random.Range excludes the upper bound, so every index is valid; an empty
			// array makes the lookup throw.
			int i = Random.Range(0, possibleResults.Length);
			RiskResult selectedResult = possibleResults[i];
			if (playAnimation)
			{
				animator.Play(selectedResult.AnimatorStateName);
			}
			return selectedResult.IconForHistory;
		}

		public override Sprite GetRandomIcon()
		{
			// Values above 0.5 pick red and the rest pick black, roughly even; no animation plays,
			// only a sprite is drawn.
			if (Random.value > 0.5f)
			{
				return ThrowDice(redResults, false);
			}
			return ThrowDice(blackResults, false);
		}

		public override Sprite BlackThrow()
		{
			return ThrowDice(blackResults);
		}

		public override Sprite RedThrow()
		{
			return ThrowDice(redResults);
		}

		public override void ResetState()
		{
			animator.Play(resetStateName);
		}

		/// <summary>
		/// Plays the same reset state as ResetState.
		/// </summary>
		private void DoubleNextStepMessage ()
		{
			animator.Play(resetStateName);
		}
	}
}
