/*
 * Switches the main info box between four exclusive panels: play prompt, risk text, bonus notice
 * and win-line details. Before any panel is shown, ResetState hides all four and stops any pending
 * timer. SpinCompleteMessage only records that bonus games are pending. The next OnEnable then
 * shows the risk text if there was a win, and the play prompt otherwise.
 */
using System;
using UnityEngine;
using UnitySlot;

namespace FairyLand2 {
    public class InfoBoxMain : MonoBehaviour {
        [SerializeField]
        private GameObject bonusInfo;
        [SerializeField]
        private GameObject playToCredits;
        [SerializeField]
        private GameObject riskText;
        [SerializeField]
        private GameObject winLineInfo;
        [SerializeField]
        private UILabel lineNumberLabel;
        [SerializeField]
        private UILabel lineScoreLabel;


        /// <summary>
        /// Set by SpinCompleteMessage when bonus games are pending; read once and cleared by the
        /// next OnEnable.
        /// </summary>
        private bool bonus;
        /// <summary>
        /// Delayed action created by WinMessage. ResetState stops it, so an old switch to the risk
        /// text cannot replace a newer panel.
        /// </summary>
        private ExecuteOnTime timer;


        void OnEnable() {
            SoundManager.Instance.Stop("bonus:background");
            SoundManager.Instance.Stop("superbonus:background");
            ResetState();
            if (bonus && GameState.CurrentGame.TotalWinScore > 0) {
                ShowTakeOrWin();
            } else {
                ShowSprite();
            }
            bonus = false;
        }

        private void ShowTakeOrWin() {
            ResetState();
            riskText.SetActive(true);
        }

        private void ShowSprite() {
            ResetState();
            playToCredits.SetActive(true);
        }

        public void DoubleMessage() {
            ShowSprite();
        }

        private void ResetState() {
            bonusInfo.SetActive(false);
            riskText.SetActive(false);
            winLineInfo.SetActive(false);
            playToCredits.SetActive(false);
            if (timer != null) {
                timer.Stop();
            }
        }

        private void BonusMessage() {
            SoundManager.Instance.Play("main:bonus:start");
            ResetState();
            bonusInfo.SetActive(true);
        }

        public void WinMessage(WMWinInfo info) {
            ResetState();
            winLineInfo.SetActive(true);
            lineNumberLabel.text = info.line.ToString();
            lineScoreLabel.text = StringUtil.FormatMoney(info.amount);


            // Without pending bonus games, the win details give way to the risk text after one
            // second; with bonus games pending, the win details stay.
            if (GameState.CurrentGame.CurrentSuperGames.Count == 0)
            {
                timer = gameObject.AddDelayedActionToObject(new TimeSpan(0, 0, 1), (s, e) => ShowTakeOrWin());
            }
        }

        public void SpinMessage() {
            ShowSprite();
        }

        private void SpinStartMessage() {
            ShowSprite();
        }

        /// <summary>
        /// With bonus games pending, the current panel is left as is and only the flag is set.
        /// </summary>
        private void SpinCompleteMessage() {
            if (GameState.CurrentGame.CurrentSuperGames.Count > 0) {
                bonus = true;
                return;
            }
            ShowSprite();
        }

    }
}
