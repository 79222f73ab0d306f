/*
 * Chooses what the main info box shows: a random idle hint, a line win with its number and amount,
 * or the take-or-risk prompt. A line win switches to the prompt after one second, replacing any
 * pending switch. SpinCompleteMessage flags a bonus when no line won but super games started, and
 * the next enable shows the prompt if a total win exists.
 */
using System;
using UnityEngine;
using UnitySlot;

namespace SweetLife {
    public class InfoBoxMain : MonoBehaviour {
        [SerializeField]
        private SpriteRenderer infoSprite;

        [SerializeField]
        private Sprite wildSprite;
        [SerializeField]
        private Sprite bonusSprite;

        [SerializeField]
        private GameObject playToCredits;
        [SerializeField]
        private GameObject riskText;
        [SerializeField]
        private GameObject winLineInfo;

        [SerializeField]
        private SpriteRenderer lineNumberLabel;
        [SerializeField]
        private Sprite[] lineNumberFont;

        [SerializeField]
        private UILabel lineScoreLabel;

        private bool bonus;
        private ExecuteOnTime timer;

        private void OnEnable() {
            ResetState();
            if (bonus && GameState.CurrentGame.TotalWinScore > 0) {
                ShowTakeOrWin();
                bonus = false;
            } else {
                ShowSprite();
            }
        }

        private void ShowTakeOrWin() {
            ResetState();
            riskText.SetActive(true);
        }

        private void ShowSprite() {
            ResetState();
            // Two coin flips: half the time the play-to-credits text, otherwise wild or bonus with
            // equal chance, so each sprite shows a quarter of the time.
            if (UnityEngine.Random.value > 0.5f) {
                playToCredits.SetActive(true);
            } else {
                infoSprite.sprite = (UnityEngine.Random.value > 0.5f) ? wildSprite : bonusSprite;
                infoSprite.enabled = true;
            }
        }

        public void DoubleMessage() {
            ShowSprite();
        }

        private void ResetState() {
            riskText.SetActive(false);
            winLineInfo.SetActive(false);
            infoSprite.enabled = false;
            playToCredits.SetActive(false);
        }

        public void WinMessage(WMWinInfo info) {
            ResetState();
            winLineInfo.SetActive(true);
            lineNumberLabel.sprite = lineNumberFont[info.line];
            lineScoreLabel.text = StringUtil.FormatMoney(info.amount);
            // Stopping the earlier timer keeps rapid wins from each firing their own switch to the
            // prompt.
            if (timer != null) {
                timer.Stop();
            }
            timer = gameObject.AddDelayedActionToObject ( new TimeSpan (0, 0, 1), (s, e) => {
                ShowTakeOrWin();
            });
        }

        public void SpinMessage() {
            ShowSprite();
        }

        private void SpinCompleteMessage() {
            if (GameState.CurrentGame.WinLines.Count == 0 && GameState.CurrentGame.CurrentSuperGames.Count > 0) {
                bonus = true;
            }
        }

    }
}
