/*
 * Drives a cloud Animator for risk results. Win, lose and forward show the cloud and set its state
 * to 2, 1 and 3, while a reset sets state 0 and hides it.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Garage {
    public class DoubleCloudAnimator : CharacterAnimator {
        [SerializeField] private Animator cloud;

        enum State {
            Lose = 1,
            Win = 2,
            Forward = 3
        }

        /// <summary>
        /// The cloud starts out hidden.
        /// </summary>
        void Start() {            
            ResetState();
        }

        public override void RiskWinAnimate() {
            LogUtil.D("DoubleCloudAnimator RiskWinAnimate");
            PlayState(State.Win);
        }

        public override void RiskLoseAnimate() {
            LogUtil.D("DoubleCloudAnimator RiskLoseAnimate");
            PlayState(State.Lose);
        }

        public override void ResetState() {
            LogUtil.D("DoubleCloudAnimator ResetState");
            cloud.SetInteger("state", 0);
            cloud.gameObject.SetActive(false);
        }

        public override void RiskWinForward() {
            LogUtil.D("DoubleCloudAnimator RiskWinForward");
            PlayState(State.Forward);
        }

        /// <summary>
        /// This does the same as ResetState, so the cloud is hidden again.
        /// </summary>
        public void DoubleNextStepMessage() {
            ResetState();
        }

        void PlayState(State state) {
            cloud.gameObject.SetActive(true);
            cloud.SetInteger("state", (int)state);
        }
    }
}
