/*
 * Drives the main-game character through the animator's integer "state", which matches the State
 * enum. The character is Idle on enable, start and reset, takes a random spin pose at spin start,
 * and holds Win for 1.125 s after a win before returning to Idle. The risk overrides do nothing
 * here.
 */
using System;
using System.Collections;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Haunter {
    public class ManAnimator : CharacterAnimator {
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
        private ManAnimator.State state;

        private void OnEnable() {
            this.SetState(ManAnimator.State.Idle);
            // Enabling the character also stops the bonus tick sound.
            SoundManager.Instance.Stop("bonus:stage2:tiktak");
        }

        private void Start() {
            this.SetState(ManAnimator.State.Idle);
        }

        private void SetState(ManAnimator.State state) {
            this.state = state;
            this.manAnimator.SetInteger("state", (int)state);
        }

        public void SpinStartMessage() {
            // A pending return to Idle from the last win would override the spin pose.
            base.StopAllCoroutines();
            // Range(2, 5) with ints excludes 5, so the pose is Spin1, Spin2 or Spin3.
            this.SetState((ManAnimator.State)UnityEngine.Random.Range(2, 5));
        }

        public void WinMessage() {
            this.SetState(ManAnimator.State.Win);
            // Each win starts another timer, and only a spin start stops the earlier ones.
            base.StartCoroutine(StopFunAni());
        }

        IEnumerator StopFunAni() {
            yield return new WaitForSeconds(1.125f);
            this.SetState(ManAnimator.State.Idle);
        }


        private void Update() {
        }

        public override void RiskWinAnimate() {
        }

        public override void RiskLoseAnimate() {
        }

        public override void ResetState() {
            this.SetState(ManAnimator.State.Idle);
        }

        public override void RiskWinForward() {
        }
    }
}
