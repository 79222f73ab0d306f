/*
 * Drives the display around the 5×3 reels: the info-box text, the payline sprites and markers, the
 * per-cell win overlays, the score badge and the reel sounds. Each WinMessage plays cell
 * animations, adds the win to a list and shows it at once. Update then cycles through that list,
 * one entry per timer period, via ApplyWinInfo. Reset runs on enable and at spin start; it empties
 * the list and hides frames, lines and the badge. totalScore collects the amounts of one spin
 * until PostSpin shows it and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace JustJewels {
    public class ReelsDecor : MonoBehaviour {
        private const int reelsNum = 5;

        /// <summary>
        /// ReelSymbols is read reel by reel, with rowsNum entries per reel, so reel k holds indexes
        /// 3k to 3k+2.
        /// </summary>
        private const int rowsNum = 3;

        private const int Scatter = 8;

        [SerializeField]
        private WordEnding ending;

        [SerializeField]
        private CurrentSlotInfo slotInfo;

        [SerializeField]
        private GameObject[] linesPl;

        [SerializeField]
        private UILabel infobox;

        /// <summary>
        /// Holds the sum of info.amount from every WinMessage since the last PostSpin.
        /// </summary>
        private ulong totalScore;

        [SerializeField]
        private string goodLuckText;

        [SerializeField]
        private string creditsWonText;

        [SerializeField]
        private string placeYourBetText;

        private SpriteRenderer currentLine;

        [SerializeField]
        private SpriteRenderer[] lines;

        [SerializeField]
        private Sprite[] frames;

        [SerializeField]
        private GameObject transparentBack;

        [SerializeField]
        private WinningIcon[] winningOverlay;

        /// <summary>
        /// Starts at -1 before any win, so the first increment in WinMessage makes it 0.
        /// </summary>
        private int currentInfoIndex = -1;

        /// <summary>
        /// Holds the wins received this spin, which Update cycles through. Reset replaces it with a
        /// new empty list.
        /// </summary>
        private List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();

        /// <summary>
        /// Holds the reel symbol ids in cell order; a cell index here also indexes winningOverlay.
        /// </summary>
        private List<int> symbols = new List<int>();

        private bool timerActive;

        /// <summary>
        /// The number of seconds each listed win stays on screen before Update moves to the next
        /// one.
        /// </summary>
        private float timer = 1f;

        private float time;

        [SerializeField]
        private LineScore lineScoreObject;

        private List<WMWinInfo> infoList;

        private void OnEnable() {
            this.Reset();
            this.infobox.text = this.goodLuckText;
            base.StartCoroutine(this.PostEnable());
            SoundManager.Instance.Stop("risk:wait");
        }

        private IEnumerator PostEnable() {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            int linesCount = GameState.CurrentGame.Lines;
            for (int i = 0; i < 5; i++) {
                // Only the first five markers are set; with 3 lines, markers 0–2 show and markers
                // 3–4 hide.
                this.linesPl[i].SetActive(i < linesCount);
            }
        }

        private void Update() {
            int count = this.winLinesInfo.Count;
            if (count <= 0) {
                return;
            }
            this.time += Time.deltaTime;
            if (this.time >= this.timer) {
                this.time = 0f;
                this.currentInfoIndex++;
                // The index wraps around, so with 3 listed wins it runs 0, 1, 2, 0 and so on.
                this.currentInfoIndex %= count;
                this.ApplyWinInfo(this.winLinesInfo[this.currentInfoIndex]);
            }
        }

        private void Reset() {
            this.lineScoreObject.gameObject.SetActive(false);
            this.timerActive = false;
            this.currentInfoIndex = -1;
            this.winLinesInfo = new List<WMWinInfo>();
            // A full hide also stops the overlay animations and hides the score badge.
            this.HideAllFrames(true);
            this.transparentBack.SetActive(false);
        }

        public void ShowWinLinesCompletedMessage() {
            base.StartCoroutine(this.PostSpin());
        }

        private IEnumerator PostSpin() {
            // IsDone stays false through the optional one-second pause and the total-score
            // display, then becomes true.
            GameState.CurrentGame.IsDone = false;
            if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0d) {
                yield return new WaitForSeconds(1f);
            }
            
            if (this.totalScore > 0UL) {
                this.ShowScore(this.totalScore);
            }
            this.totalScore = 0UL;
            
            // With no win lines, the box prompts for a bet; otherwise the text last set by
            // ShowScore stays.
            if (GameState.CurrentGame.WinLines.Count == 0) {
                this.infobox.text = this.placeYourBetText;
            }
            
            GameState.CurrentGame.IsDone = true;
        }

        public void WinSymbolsMessage(List<WMWinInfo> infoList) {
            this.infoList = infoList;
            // PlayWinAnimation, ApplyWinInfo and the sound choice in WinMessage all index symbols,
            // so they use whatever this method last stored.
            this.symbols = GameState.CurrentGame.ReelSymbols;
            this.HideAllFrames(false);
        }

        private void PlayWinAnimation(WMWinInfo info) {
            for (int i = 0; i < reelsNum; i++) {
                int litCount = Mathf.Abs(info.winLinesCount);
                // A line win whose winLinesCount is 0 lights the three cells info.symbols[1] to
                // [3]. Any other win lights the first |winLinesCount| entries; for example, -4
                // lights entries 0 to 3.
                if (info.line != 0 && info.winLinesCount == 0) {
                    if (i < 3) {
                        int cell = info.symbols[i + 1];
                        this.winningOverlay[cell].PlayWinClip(this.symbols[cell]);
                        this.winningOverlay[cell].Show();
                    }
                } else {
                    var indexes = new List<int>(info.symbols);
                    if (i < litCount)
                    {
                        int cell = indexes[i];
                        this.winningOverlay[cell].PlayWinClip(this.symbols[cell]);
                        this.winningOverlay[cell].Show();
                    }
                }
            }

            if (info.line == 0 && GameState.FreeGame.ScatterScore > 0d) {
                for (int i = 0; i < symbols.Count; i++) {
                    if (symbols.Any() && symbols[i] == Scatter) {
                        this.winningOverlay[i].PlayWinClip(this.symbols[i]);
                        this.winningOverlay[i].Show();        
                    }
                }
            }
            this.infoList = null;
        }

        private void ShowScore(ulong score) {
            // creditsWonText is a format string: {0} receives the formatted amount and {1} the
            // word form that agrees with the number.
            this.infobox.text = string.Format(this.creditsWonText, StringUtil.FormatMoney(score), this.ending.GetAgreedWord(score));
            CommonHelper.SlotMenuInfoBar.Win = score;
        }

        public void WinMessage(WMWinInfo info) {
            this.PlayWinAnimation(info);
            this.timerActive = true;
            this.winLinesInfo.Add(info);
            // currentInfoIndex now points at this entry, so the next step in Update moves to the
            // following win. ApplyWinInfo resets time, giving this win a full period.
            this.currentInfoIndex++;
            this.ApplyWinInfo(info);
            this.totalScore += info.amount;
            // This shows only this win's amount; the spin total is shown later by PostSpin.
            this.ShowScore(info.amount);
            this.transparentBack.SetActive(true);
            int winCount = Mathf.Abs(info.winLinesCount);
            string soundName = winCount.ToString();
            // Counts below 3 are clamped to win:3. A scatter win with a count of 3 or more uses
            // the number of scatter symbols on the reels instead, so four scatters play win:4.
            if (winCount < 3) {
                soundName = "3";
            }
            else if (info.line == 0 && this.symbols.Any()) {
                soundName = this.symbols.Count((int x) => x == Scatter).ToString();
            }
            soundName = "win:" + soundName;
            SoundManager.Instance.Play(soundName);
        }

        private void SpinMessage() {
            this.Reset();
            SoundManager.Instance.Stop("risk:wait");
            this.infobox.text = this.goodLuckText;
            CommonHelper.SlotMenuInfoBar.Win = this.totalScore;
        }

        private void MaxBetMessage() {
            base.StartCoroutine(this.ShowGameLines(false));
        }

        private void LinesMessage(int delta) {
            base.StartCoroutine(this.ShowGameLines(true));
        }

        /// <summary>
        /// After one frame, this enables the first Lines line sprites (only when showLines is true)
        /// and the matching markers. With 3 lines and showLines false, every line sprite hides and
        /// markers 0–2 show. linesPl needs at least as many entries as lines.
        /// </summary>
        private IEnumerator ShowGameLines(bool showLines) {
            yield return new WaitForEndOfFrame();
            int count = GameState.CurrentGame.Lines;
            for (int i = 0; i < this.lines.Length; i++) {
                this.lines[i].enabled = (i < count && showLines);
                this.linesPl[i].SetActive(i < count);
            }
        }

        private void SpinStartMessage() {
            this.Reset();
            SoundManager.Instance.Stop("risk:wait");
            this.infobox.text = this.goodLuckText;
            SoundManager.Instance.Play("reel:spin");
        }

        public void StopReelMessage(int key) {
            // Reel key covers ReelSymbols entries 3·key to 3·key+2, so key 2 checks entries 6–8. A
            // scatter there plays scatter:key instead of reel:stop.
            bool hasScatter = GameState.CurrentGame.ReelSymbols.GetRange(rowsNum * key, rowsNum).Count((int x) => x == Scatter) > 0;
            SoundManager.Instance.Play((!hasScatter) ? "reel:stop" : ("scatter:" + key));
            // Key 4 is the last of five reels, so the spin loop sound stops there.
            if (key == 4) {
                SoundManager.Instance.Stop("reel:spin");
            }
        }

        private void ApplyWinInfo(WMWinInfo info) {
            this.time = 0f;
            this.HideAllFrames(false);
            if (info.line > 0) {
                Sprite sprite = this.frames[info.line - 1];
                this.currentLine = this.lines[info.line - 1];
                this.currentLine.enabled = true;
                if (!this.lineScoreObject.gameObject.activeSelf) {
                    this.lineScoreObject.gameObject.SetActive(true);
                }
                var indexes = new List<int>(info.symbols);
                int frameLineIndex = 0;
                // The badge sits on entry 0 for positive counts, on entry 5+count for negative
                // counts (-3 gives 2), and on entry 1 for zero. This matches the range of cells
                // PlayWinAnimation lit.
                if (info.winLinesCount < 0) {
                    frameLineIndex = reelsNum + info.winLinesCount;
                }
                if (info.winLinesCount == 0) {
                    frameLineIndex = 1;
                }
                this.lineScoreObject.Set(sprite, StringUtil.FormatMoney(info.amount), this.winningOverlay[indexes[frameLineIndex]].transform);
                for (int i = 0; i < reelsNum; i++) {
                    if (i < Mathf.Abs(info.winLinesCount)) {
                        this.winningOverlay[indexes[i]].ShowFrame(sprite);
                    }
                    if (info.winLinesCount == 0 && i < 3) {
                        this.winningOverlay[indexes[i + 1]].ShowFrame(sprite);
                    }
                }
            } else {
                if (!this.lineScoreObject.gameObject.activeSelf) {
                    this.lineScoreObject.gameObject.SetActive(true);
                }
                bool first = true;
                Sprite frame = this.frames[1];
                for (int counter = 0; counter < this.symbols.Count; counter++) {
                    if (this.symbols[counter] == Scatter) {
                        this.winningOverlay[counter].ShowFrame(frame);
                        if (first) {
                            first = false;
                            this.lineScoreObject.Set(frame, StringUtil.FormatMoney(info.amount), this.winningOverlay[counter].transform);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With full false, this only removes frame sprites and lowers the sorting order, so the
        /// win animations keep playing. With full true, it also stops the animations and hides the
        /// badge.
        /// </summary>
        private void HideAllFrames(bool full = false) {
            this.currentLine = null;
            if (full) {
                this.lineScoreObject.gameObject.SetActive(false);
            }
            for (int i = 0; i < this.lines.Length; i++) {
                this.lines[i].enabled = false;
            }
            for (int i = 0; i < this.winningOverlay.Length; i++) {
                WinningIcon winningIcon = this.winningOverlay[i];
                if (full) {
                    winningIcon.Hide();
                }
                else {
                    winningIcon.HideFrame();
                }
            }
        }
    }
}
