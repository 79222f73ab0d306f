/*
 * Drives the character animator for the double-up risk game and shows a sprite that numbers the
 * current step. Win and forward calls advance nextRiskIndex. DoubleNextStepMessage copies that
 * index to currentRiskIndex and swaps the sprite. OnEnable restarts at step zero.
 */
using UnitySlot;
using UnityEngine;

namespace Monkey
{
    public class DoubleAnimator : CharacterAnimator
    {
        [SerializeField]
        Sprite[] riskNumbers;
        [SerializeField]
        SpriteRenderer riskNumberRenderer;
        int nextRiskIndex;
        int currentRiskIndex;
        Animator animator;
        void OnEnable()
        {
            if (animator == null)
            {
                animator = GetComponent<Animator>();
            }
            animator.SetBool("helmet", MainAnimator.IsHelmetActive);
            animator.SetTrigger("Reset");
            nextRiskIndex = 0;
            DoubleNextStepMessage();
        }

        public override void RiskWinAnimate()
        {
            animator.SetTrigger("Win");
            ++nextRiskIndex;
        }

        public override void RiskLoseAnimate()
        {
            animator.SetTrigger("Lose");
        }
        public override void ResetState()
        {
            animator.SetTrigger("Reset");
        }

        public override void RiskWinForward()
        {
            animator.SetTrigger("Forward");
            ++nextRiskIndex;
        }

        /// <summary>
        /// Past the end of riskNumbers the sprite is left as it was; with three sprites, for
        /// example, index 3 keeps the third one.
        /// </summary>
        void DoubleNextStepMessage()
        {
            currentRiskIndex = nextRiskIndex;
            if (currentRiskIndex < riskNumbers.Length)
                riskNumberRenderer.sprite = riskNumbers[currentRiskIndex];
        }
    }
}
