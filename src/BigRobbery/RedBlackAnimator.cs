/*
 * Animates a left-or-right bag choice in the risk round. SetLeft or SetRight records the side,
 * points the arrows and freezes the main animator. BlackThrow or RedThrow then decides win or lose
 * from that side and plays the outcome on the chosen bag, and ResetState undoes it. The left flag
 * is the only shared state and must be set before a throw.
 */
using UnitySlot;
using UnityEngine;

namespace BigRobbery
{
    public class RedBlackAnimator : RedBlackAnimatorBase
    {
        [SerializeField] Animator animator, rightBag, leftBag;
        [SerializeField] SpriteRenderer arrows;
        bool left;

        void OnEnable()
        {
            SoundManager.Instance.Play("risk:wait");
        }

        public void SetLeft()
        {
            left = true;
            ArrowLeft();
            // Speed 0 holds the main animator on its current frame; ResetState sets it back to 1.
            animator.speed = 0;
            animator.SetBool("Left", true);
        }

        public void SetRight()
        {
            left = false;
            ArrowRight();
            animator.speed = 0;
            animator.SetBool("Right", true);
        }

        public void ArrowLeft()
        {
            arrows.flipX = false;
        }

        public void ArrowRight()
        {
            arrows.flipX = true;
        }

        /// <summary>
        /// Black counts as a win only when the left bag was picked; the returned sprite is always
        /// null.
        /// </summary>
        public override Sprite BlackThrow()
        {
            if (left)
                Win();
            else
                Lose();
            return null;
        }

        public override Sprite RedThrow()
        {
            if (!left)
                Win();
            else
                Lose();
            return null;
        }

        void Win()
        {
            if (left)
                leftBag.Play("win");
            else
                rightBag.Play("win");
            // The sound is delayed by 0.2 seconds through Invoke, which finds the method by name,
            // so the string must match PlayRewardSound.
            Invoke("PlayRewardSound", 0.2f);
        }

        void PlayRewardSound()
        {
            SoundManager.Instance.Play("reward");
        }

        void PlayLoseSound()
        {
            SoundManager.Instance.Play("risk:lose");
        }

        void Lose()
        {
            if (left)
                leftBag.Play("lose");
            else
                rightBag.Play("lose");
            Invoke("PlayLoseSound", 0.2f);
        }

        void DoubleNextStepMessage()
        {
            ResetState();
        }

        public override void ResetState()
        {
            animator.speed = 1;
            animator.SetBool("Left", false);
            animator.SetBool("Right", false);
            if (left)
                leftBag.Play("reset");
            else
                rightBag.Play("reset");
        }
    }
}
