/*
 * Animates the red/black double-up round. RedThrow and BlackThrow read the result from GameState,
 * pick the side the bear touches and start SetResult's timed sequence of Invoke calls. A win moves
 * the tree. A loss triggers a beehive, the bear's fall and the leaves. DoubleNextStepMessage
 * clears the win and lose flags and starts the arrows blinking until OnMadeChoice stops them.
 * OnEnable restores the bear's height and the arrows for a new round.
 */
using System.Collections;
using SweetLife;
using UnitySlot;
using UnityEngine;

namespace SweetLife
{
    public class RedBlackAnimator : RedBlackAnimatorBase
    {
        [SerializeField]
        private GameObject arrows;
        [SerializeField]
        private DoubleTreeAnimator tree;
        [SerializeField]
        private Animator bear;
        [SerializeField]
        private Animator leftBeehave;
        [SerializeField]
        private Animator rightBeehave;
        [SerializeField]
        private Animator Leaves;
        private GameObject leavesObject;
        [SerializeField]
        private InfoBoxDouble infoBoxDouble;

        private Transform bearTransform;
        /// <summary>
        /// left is true when the bear touches the left side; it also picks the beehive that plays
        /// Lose.
        /// </summary>
        private bool left;
        /// <summary>
        /// Tracks OnEnable and OnDisable, and sets the arrow delay in DoubleNextStepMessage.
        /// </summary>
        private bool enabledSelf;

        #region RedBlackAnimatorMessages

        private void Awake()
        {
            this.bearTransform = this.bear.transform;
            this.leavesObject = this.Leaves.gameObject;
        }

        private void SwitchArrowsState()
        {
            this.arrows.SetActive(!this.arrows.activeSelf);
        }

        private void OnEnable()
        {
            this.enabledSelf = true;
            var pos = this.bearTransform.position;
            // Puts the bear back at y 0, undoing any Fall from an earlier lost round.
            pos.y = 0.0f;
            this.bearTransform.position = pos;
            this.arrows.SetActive(true);
            this.Leaves.gameObject.SetActive(false);
            ResetState();
        }

        private void OnDisable()
        {
            this.enabledSelf = false;
            // Cancels every pending Invoke, so no step of the last sequence fires while disabled.
            CancelInvoke();
        }

        /// <summary>
        /// Times from the throw: hit sound at 0.2 s. On a win: win sound at 1 s and tree move at
        /// 2.5 s. On a loss: beehive at 0.5 s, buzz at 0.7 s, fall at 2.5 s and leaves at 2.7 s.
        /// </summary>
        private void SetResult(bool win)
        {
            string dir = this.left ? "Left" : "Right";
            this.bear.Play(dir + "Touch");
            Invoke("PlayHitSound", 0.2f);

            if(win)
            {
                Invoke("PlayWinSound", 1.0f);
                this.bear.SetBool("Win", true);
                Invoke("TreeMove", 2.5f);
            }
            else
            {
                this.bear.SetBool("Lose", true);
                Invoke("PlayLoseSound", 0.7f);
                Invoke("StartLoseBeehaveAnimations", 0.5f);
                Invoke("BearFall", 2.5f);
                Invoke("LeavesAnimation", 2.7f);
            }
        }

        public override Sprite RedThrow()
        {
            // Red touches the left side on a win and the right side on a loss; BlackThrow does the
            // reverse.
            this.left = this.isWin;
            SetResult(this.isWin);

            // Returns no sprite; the result is shown only through animations.
            return null;
        }

        public override Sprite BlackThrow()
        {
            this.left = !this.isWin;
            SetResult(this.isWin);

            return null;
        }

        private void TreeMove()
        {
            this.tree.Move();
        }

        private void StartLoseBeehaveAnimations()
        {
            Animator tmpAnimator = this.left ? this.leftBeehave : this.rightBeehave;
            tmpAnimator.Play("Lose");
        }

        private void LeavesAnimation()
        {
            this.leavesObject.SetActive(true);
            this.Leaves.Play("Leaves");
        }

        private void DoubleNextStepMessage()
        {
            // Clears both flags and hides the leaves before the next step.
            this.bear.SetBool("Win", false);
            this.bear.SetBool("Lose", false);
            this.leavesObject.SetActive(false);

            var wait = 1f;

            // Arrows start toggling every second, after 3 s when this component is enabled or
            // after 1 s otherwise.
            if (this.enabledSelf)
            {
                wait = 3f;
                this.bear.SetBool("Win", false);
            }

            InvokeRepeating("SwitchArrowsState", wait, 1.0f);
        }

        public override void ResetState()
        {
            this.bear.Play("Static");
        }

        #endregion

        /// <summary>
        /// Read from GameState on each access, so every throw sees the current round's result.
        /// </summary>
        private bool isWin
        {
            get { return UnitySlot.GameState.CurrentGame.IsDoubleWin; }
        }

        private void BearFall()
        {
            StartCoroutine(Fall());
        }

        /// <summary>
        /// Animate bear falling.
        /// </summary>
        private IEnumerator Fall()
        {
            // Lowers the bear 3 units per second after each frame until y is at or below -3. From
            // y 0 that takes about one second.
            var y = -3.0f;

            while(this.bearTransform.position.y > y)
            {
                yield return new WaitForEndOfFrame();

                var pos = this.bearTransform.position;
                pos.y -= 3.0f * Time.deltaTime;
                this.bearTransform.position = pos;
            }
        }

        public void OnMadeChoice()
        {
            // Stops the arrow blinking, hides the arrows and resets the info box once the player
            // has chosen.
            CancelInvoke("SwitchArrowsState");
            this.arrows.SetActive(false);
            this.infoBoxDouble.ResetState();
        }

        private void PlayHitSound()
        {
            UnitySlot.SoundManager.Instance.Play("risk:hit");
        }

        private void PlayLoseSound()
        {
            UnitySlot.SoundManager.Instance.Play("risk:buzz");
        }

        private void PlayWinSound()
        {
            UnitySlot.SoundManager.Instance.Play("risk:win");
        }

        private void PlayNextSound()
        {
            UnitySlot.SoundManager.Instance.Play("risk:next");
        }
    }
}
