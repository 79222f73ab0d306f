/*
 * Shows the amount the player can double to, twice the current total win, whenever the risk screen
 * is enabled.
 */
using UnityEngine;
using SizzlingHotDeluxe;
using UnitySlot;

namespace SweetLife {
    public class InfoBoxDouble : MonoBehaviour {
        public GameObject infoRoot;
        public UILabel DoubleToValue;
        private bool firstStep = true;

        private void Start() {
            ResetState();
        }

        private void OnEnable() {
            ShowNextDouble();
        }

        private void OnDisable() {
            firstStep = true;
        }

        /// <summary>
        /// The first step after enable is skipped because OnEnable already showed the value; later
        /// steps refresh it after three seconds, so a total of 150 shows 300.
        /// </summary>
        private void DoubleNextStepMessage() {
            if (!firstStep) {
                Invoke("ShowNextDouble", 3f);
            }
            firstStep = false;
        }

        private void ShowNextDouble() {
            ShowDouble((ulong)GameState.CurrentGame.TotalWinScore * 2);
        }

        public void ShowDouble(ulong value) {
            DoubleToValue.text = StringUtil.FormatMoney(value);
            infoRoot.SetActive(true);
            DoubleToValue.enabled = true;
        }

        public void ResetState() {
            infoRoot.SetActive(false);
            DoubleToValue.enabled = false;
        }
    }
}
