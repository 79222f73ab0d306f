/*
 * Animates the character and a cloud during double-up. Win, loss and forward results all put the
 * character in the Win state and set the cloud animator to 2, 1 or 3 respectively; win and forward
 * also play a sound. AniAfterWin then restores a random spin pose and hides the cloud. Enabling
 * starts in a random spin pose with the cloud hidden.
 */
using System;
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Haunter
{
    public class ManDoubleAnimator : CharacterAnimator {
        private enum State {
            Idle,
            Win,
            Spin1,
            Spin2,
            Spin3,
            Count
        }

        [SerializeField]
        private Animator manAnimator;
        private ManDoubleAnimator.State state;
        [SerializeField]
        private Animator cloudAnimator;
        private bool firstOnEnableSound;

        private void OnEnable() {
            // Range(2, 5) yields 2, 3 or 4, the three Spin states.
            this.SetState((ManDoubleAnimator.State)UnityEngine.Random.Range(2, 5));
            this.cloudAnimator.gameObject.SetActive(false);
            this.firstOnEnableSound = true;
        }

        private void Start() {
            // Start runs after the first OnEnable, so on first appearance the random pose is
            // replaced by Idle. Later enables keep their random pose.
            this.SetState(ManDoubleAnimator.State.Idle);
        }

        private void SetState(ManDoubleAnimator.State state) {
            this.state = state;
            this.manAnimator.SetInteger("state", (int)state);
        }

        public override void RiskWinAnimate() {
            this.SetState(ManDoubleAnimator.State.Win);
            this.cloudAnimator.gameObject.SetActive(true);
            this.cloudAnimator.SetInteger("state", 2);
            base.StopAllCoroutines();
            base.StartCoroutine(this.AniAfterWin());
            SoundManager.Instance.Play("risk:win");
        }

        public override void RiskLoseAnimate() {
            this.SetState(ManDoubleAnimator.State.Win);
            this.cloudAnimator.gameObject.SetActive(true);
            this.cloudAnimator.SetInteger("state", 1);
            base.StopAllCoroutines();
            base.StartCoroutine(this.AniAfterWin());
        }

        public override void ResetState() {
        }

        public override void RiskWinForward() {
            this.SetState(ManDoubleAnimator.State.Win);
            this.cloudAnimator.gameObject.SetActive(true);
            this.cloudAnimator.SetInteger("state", 3);
            base.StopAllCoroutines();
            base.StartCoroutine(this.AniAfterWin());
            SoundManager.Instance.Play("risk:forward");
        }

        /// <summary>
        /// After 3.5 s in total, the character returns to a random spin pose and the cloud is
        /// hidden. Each call stops the coroutine of the one before, so only the latest result
        /// resets the state.
        /// </summary>
        private IEnumerator AniAfterWin() {
            yield return new WaitForSeconds(0.5f);
            yield return new WaitForSeconds(3f);
            this.SetState((ManDoubleAnimator.State)UnityEngine.Random.Range(2, 5));
            this.cloudAnimator.gameObject.SetActive(false);
        }
    }
}
