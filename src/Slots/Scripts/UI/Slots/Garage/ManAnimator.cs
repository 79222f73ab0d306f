/*
 * Controls a character Animator and passes each risk call on to its child CharacterAnimators. Its
 * own Animator goes to idle (0) on enable, start and reset, and to win (2) only through
 * WinMessage. The risk calls themselves go only to the children.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Garage {
    public class ManAnimator : CharacterAnimator {
        [SerializeField] private Animator manAnimator;
        [SerializeField] private CharacterAnimator[] childAnimators;

        enum State {
            Idle = 0,
            Idle1 = 1,
            Win = 2
        };

        void OnEnable() {
            SetState(State.Idle);
        }

        void Start() {            
            SetState(State.Idle);
        }

        void SetState(State state) {
            // The Animator may be left unset.
            if (manAnimator != null)
                manAnimator.SetInteger("state", (int)state);
        }

        public void WinMessage() {
            SetState(State.Win);
        }

        void Update() { }

        public override void RiskWinAnimate() {
            foreach (var child in childAnimators) {
                child.RiskWinAnimate();
            }
        }

        public override void RiskLoseAnimate() {
            foreach (var child in childAnimators) {
                child.RiskLoseAnimate();
            }
        }

        /// <summary>
        /// Resets itself first and then every child.
        /// </summary>
        public override void ResetState() {
            SetState(State.Idle);
            foreach (var child in childAnimators) {
                child.ResetState();
            }
        }

        public override void RiskWinForward()
        {
            foreach (var child in childAnimators)
            {
                child.RiskWinForward();
            }
        }
    }
}
