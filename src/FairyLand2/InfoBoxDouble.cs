/*
 * Shows the amount a double would pay, which is twice the current total win, and plays a waiting
 * sound on enable. Both message handlers compute the same value; ShowDouble formats it and reveals
 * the text and the value label.
 */
using UnityEngine;
using UnitySlot;

namespace FairyLand2 {
    public class InfoBoxDouble : MonoBehaviour {

        public GameObject DoubleToText;
        public UILabel DoubleToValue;

        void OnEnable() {
            SoundManager.Instance.Play("risk:wait");
        }

        public void DoubleNextStepMessage()
        {
            ShowDouble((ulong)GameState.CurrentGame.TotalWinScore * 2);
        }

        public void DoubleMessage() {
            ShowDouble((ulong)GameState.CurrentGame.TotalWinScore * 2);
        }

        public void ShowDouble(ulong value) {
            DoubleToValue.text = StringUtil.FormatMoney(value);
            DoubleToText.SetActive(true);
            DoubleToValue.enabled = true;
        }
    }
}
