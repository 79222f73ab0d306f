/*
 * Switches the reel info box between an idle object and a win-line object, filling in the line
 * number and amount on each win. It also plays the free-game sound when the current super game is
 * a free game.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Haunter {
    public class ReelsInfoBoxController : MonoBehaviour {
        public static bool AfterBonusBoxesFlag = false;
        /// <summary>
        /// The values index stateObjects: Idle shows element 0 and WinLine element 1. Passing
        /// Unknown (-1) would hide every element.
        /// </summary>
        private enum State {
            Unknown = -1,
            Idle,
            WinLine,
            Count
        }

        [SerializeField]
        private GameObject[] stateObjects;
        public UILabel LineNumberLabel;
        public UILabel LineScoreLabel;
        private ReelsInfoBoxController.State prevState;
        private void OnEnable() {
            this.SetState(ReelsInfoBoxController.State.Idle);
        }

        private void Start() {
            this.SetState(ReelsInfoBoxController.State.Idle);
        }

        private void OnDisable() {
        }

        public void SpinStartMessage() {
            this.SetState(ReelsInfoBoxController.State.Idle);
        }

        public void ShowWinLinesCompletedMessage() {
        }

        public void BonusMessage() {
            // Only the first entry of CurrentSuperGames is checked, so the list must not be empty.
            if (GameState.CurrentGame.CurrentSuperGames[0].Keyword == "freeGame") {
                SoundManager.Instance.Play("main:win:freegame");    
            }
        }

        public void WinMessage(WMWinInfo info) {
            this.SetState(ReelsInfoBoxController.State.WinLine);
            this.LineNumberLabel.text = info.line.ToString();
            this.LineScoreLabel.text = StringUtil.FormatMoney(info.amount);
        }

        private void SetState(ReelsInfoBoxController.State state) {
            for (int i = 0; i < this.stateObjects.Length; i++) {
                // Exactly one object stays active, the one whose index equals the state value.
                this.stateObjects[i].SetActive(i == (int)state);
            }
            this.prevState = state;
        }
    }
}
