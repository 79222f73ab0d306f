/*
 * Shows a risk info box with one of three panels (waiting, loss or win) and a step indicator.
 * curRiskValue starts at 1, grows with each win and each forward move, and appears on screen only
 * at the next ResetState. Enabling the object sets it back to 1.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Garage {
    public class DoubleInfoBoxAnimator : CharacterAnimator {
        [SerializeField] private GameObject waitForPlayer;
        [SerializeField] private GameObject showWhenLoss;
        [SerializeField] private GameObject showWhenWin;
        [SerializeField] private GameObject[] stepRiskValues;

        private int curRiskValue = 1;
        /// <summary>
        /// Static; set to true on every enable after the first, and nothing in this class sets it
        /// back to false.
        /// </summary>
        public static bool DoubleActive = false;
        private bool skipFirstEnable = true;


        /// <summary>
        /// The first OnEnable is skipped, so DoubleActive is not raised when the object first
        /// appears.
        /// </summary>
        void OnEnable() {
            curRiskValue = 1;
            if (!skipFirstEnable) {
                DoubleActive = true;
            } else {
                skipFirstEnable = false;
            }
        }

        void Start() {
            ResetState();
        }

        /// <summary>
        /// Activates only the element whose one-based position equals v; for example, v = 2 shows
        /// element 1, and a v past the array hides them all.
        /// </summary>
        void SetStepRiskValue(int v) {
            for (int i = 0; i < stepRiskValues.Length; i++) {
                stepRiskValues[i].SetActive(((i + 1) == v));
            }
        }

        public override void RiskWinAnimate() {
            LogUtil.D("DoubleInfoBoxAnimator RiskWinAnimate");
            waitForPlayer.SetActive(false);
            showWhenLoss.SetActive(false);
            showWhenWin.SetActive(true);

            // The new value reaches the display at the next ResetState.
            ++curRiskValue;            
        }

        public override void RiskLoseAnimate() {
            waitForPlayer.SetActive(false);
            showWhenLoss.SetActive(true);
            showWhenWin.SetActive(false);

            LogUtil.D("DoubleInfoBoxAnimator RiskLoseAnimate");
        }

        public override void ResetState() {
            LogUtil.D("DoubleInfoBoxAnimator ResetState");
            waitForPlayer.SetActive(true);
            showWhenLoss.SetActive(false);
            showWhenWin.SetActive(false);

            SetStepRiskValue(curRiskValue);
        }

        public override void RiskWinForward() {
            SoundManager.Instance.Play("risk:forward");
            ++curRiskValue;
            LogUtil.D("DoubleInfoBoxAnimator RiskWinForward");
        }
    }
}
