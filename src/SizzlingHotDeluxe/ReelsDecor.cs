/*
 * Presents spin results on a five-reel, three-row slot: infobox text, pay line sprites, frames
 * around winning cells, a line score marker and win sounds. Game messages drive it:
 * WinSymbolsMessage caches the reel symbols, each WinMessage animates one win and adds it to a
 * rotation that Update cycles once per second, and ShowWinLinesCompletedMessage shows the summed
 * total. Spin messages reset everything.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Collections;
using UnitySlot;

namespace SizzlingHotDeluxe {

    public class ReelsDecor : MonoBehaviour {
        private const int reelsNum = 5;
        private const int rowsNum = 3;
        /// <summary>
        /// Symbol id of the scatter; a scatter win is shown on every cell holding it rather than
        /// along a line.
        /// </summary>
        private const int Scatter = 8;

        [SerializeField] private WordEnding ending;

        [SerializeField] private CurrentSlotInfo slotInfo;
        [SerializeField] private GameObject[] linesPl;
        [SerializeField] private UILabel infobox;
        ulong totalScore;

        [SerializeField] private string goodLuckText;
        [SerializeField] private string creditsWonText;
        [SerializeField] private string placeYourBetText;

        SpriteRenderer currentLine;
        [SerializeField] private SpriteRenderer[] lines;
        [SerializeField] private Sprite[] frames;
        [SerializeField] private GameObject transparentBack;

        [SerializeField] private WinningIcon[] winningOverlay;

        bool timerActive;
        private List<int> symbols = new List<int>();
        private List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();
        /// <summary>
        /// Seconds each collected win stays shown before Update moves to the next.
        /// </summary>
        private float timer = 1.0f;
        private float time = 0.0f;
        /// <summary>
        /// -1 means nothing shown yet; WinMessage and Update pre-increment it, so the first win
        /// lands on index 0.
        /// </summary>
        private int currentInfoIndex = -1;

        [SerializeField] private LineScore lineScoreObject;
        private List<WMWinInfo> infoList;

        void OnEnable() {
            Reset();
            infobox.text = goodLuckText;
            StartCoroutine(PostEnable());
            SoundManager.Instance.Stop("risk:wait");
        }

        /// <summary>
        /// Waits two frames before reading GameState.CurrentGame.Lines, then activates one marker
        /// per active line among the first reelsNum entries of linesPl.
        /// </summary>
        IEnumerator PostEnable() {
            yield return new WaitForEndOfFrame();
            //RISK fix first frame
            yield return new WaitForEndOfFrame();

            int linesCount = GameState.CurrentGame.Lines;
            for (int i = 0; i < reelsNum; ++i) {
                linesPl[i].SetActive(i < linesCount);
            }
        }

        /// <summary>
        /// With three wins and index 2, the next tick wraps to 0 through the modulo; with no
        /// collected wins nothing changes.
        /// </summary>
        void Update() {
            int count = winLinesInfo.Count;
            if (count > 0) {
                time = time + Time.deltaTime;

                if (time >= timer) {
                    time = 0.0f;
                    ++currentInfoIndex;
                    currentInfoIndex = currentInfoIndex % count;
                    ApplyWinInfo(winLinesInfo[currentInfoIndex]);
                }
            }
        }

        void Reset() {
            lineScoreObject.gameObject.SetActive(false);
            timerActive = false;
            currentInfoIndex = -1;
            winLinesInfo = new List<WMWinInfo>();
            // Full hide also deactivates the line score marker and returns every overlay cell to
            // its resting state.
            HideAllFrames(true);
            transparentBack.SetActive(false);
        }

        public void ShowWinLinesCompletedMessage() {
            StartCoroutine(PostSpin());
        }

        /// <summary>
        /// IsDone stays false while the summary runs: a one-second pause when any line or scatter
        /// won, then the summed total is shown and cleared, and with no win lines the infobox asks
        /// for a bet. IsDone is set true last.
        /// </summary>
        IEnumerator PostSpin() {
            GameState.CurrentGame.IsDone = false;
            if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0) {
                yield return new WaitForSeconds(1);
            }

            if (totalScore > 0)
                ShowScore(totalScore);
            totalScore = 0;

            if (GameState.CurrentGame.WinLines.Count == 0) {
                infobox.text = placeYourBetText;
	        }

            GameState.CurrentGame.IsDone = true;
        }

        /// <summary>
        /// Must precede WinMessage for the same spin, since PlayWinAnimation and ApplyWinInfo index
        /// the cached symbols by cell.
        /// </summary>
        public void WinSymbolsMessage(List<WMWinInfo> infoList) {
            this.infoList = infoList;
            symbols = GameState.CurrentGame.ReelSymbols;
            HideAllFrames();
        }

        private void PlayWinAnimation(WMWinInfo info) {
            for (int i = 0; i < reelsNum; ++i) {
                if (i < Math.Abs(info.winLinesCount)) {
                    int index = info.symbols[i];
                    winningOverlay[index].PlayWinClip(symbols[index]);
                    winningOverlay[index].Show();
                }
            }

            if (info.line == 0 && GameState.FreeGame.ScatterScore > 0) {
                for (int i = 0; i < symbols.Count; ++i) {
                    if (symbols[i] == Scatter) {
                        winningOverlay[i].PlayWinClip(Scatter);
                        winningOverlay[i].Show();
                    }
                }
            }
        }

        void ShowScore(ulong score) {
            // creditsWonText is a format string taking the formatted amount and the word form that
            // ending picks for it.
            infobox.text = String.Format(creditsWonText, StringUtil.FormatMoney(score), ending.GetAgreedWord(score));
            CommonHelper.SlotMenuInfoBar.Win = score;
        }

        /// <summary>
        /// Each win is animated, appended to the rotation, shown at once and added to totalScore;
        /// the infobox shows this win's amount, while PostSpin later shows the sum.
        /// </summary>
        public void WinMessage(WMWinInfo info) {
            PlayWinAnimation(info);
            timerActive = true;
            winLinesInfo.Add(info);

            ++currentInfoIndex;

            ApplyWinInfo(info);
            totalScore += info.amount;
            ShowScore(info.amount);
            transparentBack.SetActive(true);

            string soundName = Mathf.Abs(info.winLinesCount).ToString( );
            // Two symbols play the same sound as three. Other counts map directly, for example 4
            // gives "win4"; a count from the right plays as its length.
            if (Mathf.Abs(info.winLinesCount) == 2)
            {
              soundName = "3";
            }
            soundName = "win" + soundName;
            SoundManager.Instance.Play(soundName);
        }

        #region Messages
        void SpinMessage() {
            Reset();
            SoundManager.Instance.Stop("risk:wait");
            infobox.text = goodLuckText;
            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }

        void MaxBetMessage() {
            StartCoroutine(ShowGameLines(false));
        }

        void LinesMessage(int delta) {
            StartCoroutine(ShowGameLines(true));
        }

        /// <summary>
        /// Reads the line count one frame later; pay lines stay hidden after a max-bet change and
        /// show after a line change, while markers follow the count either way.
        /// </summary>
        IEnumerator ShowGameLines(bool showLines) {
            yield return new WaitForEndOfFrame();
            int count = GameState.CurrentGame.Lines;
            for (int i = 0; i < lines.Length; ++i) {
                lines[i].enabled = i < count && showLines;
                linesPl[i].SetActive(i < count);
            }
        }

        void SpinStartMessage() {
            Reset();
            SoundManager.Instance.Play("reel:spin");
        }
        #endregion

        private void ApplyWinInfo(WMWinInfo info) {
            // Restarts the rotation clock so each applied win, including one applied straight from
            // WinMessage, gets a full timer period.
            time = 0.0f;
            HideAllFrames();

            if (info.line > 0) {
                Sprite frame = frames[info.line-1];
                int[] symbolIndexes = info.symbols;

                currentLine = lines[info.line-1];
                currentLine.enabled = true;

                if (!lineScoreObject.gameObject.activeSelf) {
                    lineScoreObject.gameObject.SetActive(true);
                }
                // The score marker anchors on the first cell of the line.
                lineScoreObject.Set(frame, StringUtil.FormatMoney(info.amount), winningOverlay[symbolIndexes[0]].transform);
                for (int k = 0; k < reelsNum; k++) {
                    if (k < Mathf.Abs(info.winLinesCount)) {
                        winningOverlay[symbolIndexes[k]].ShowFrame(frame);
                    }
                }
            } else {
                if (!lineScoreObject.gameObject.activeSelf) {
                    lineScoreObject.gameObject.SetActive(true);
                }
                // Every scatter cell gets frames[1], and the score marker goes only on the first
                // scatter found in cell order.
                bool notUpdatedMarker = true;
                Sprite scatterFrame = frames[1];
                for (int i = 0; i < symbols.Count; ++i) {
                    if (symbols[i] == Scatter) {
                        winningOverlay[i].ShowFrame(scatterFrame);
                        if (notUpdatedMarker) {
                            notUpdatedMarker = false;
                            lineScoreObject.Set(scatterFrame, StringUtil.FormatMoney(info.amount), winningOverlay[i].transform);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without full, only frames and pay lines clear, so cells keep their win clips and their
        /// 5/6 sort order.
        /// </summary>
        private void HideAllFrames(bool full = false) {
            currentLine = null;
            if (full) {
                lineScoreObject.gameObject.SetActive(false);
            }

            foreach (SpriteRenderer line in lines) {
                line.enabled = false;
            }

            foreach (WinningIcon icon in winningOverlay) {
                if (full) {
                    icon.Hide();
                } else {
                    icon.HideFrame();
                }
            }
        }
    }
}
