/*
 * Drives the reel area of a five-reel, three-row slot: spin start and stop sounds, win-line frames
 * and overlays, the info text and the free-spin sequence. Each WinMessage appends a win to
 * winLinesInfo and adds its amount to totalScore, and Update then cycles the shown win every timer
 * seconds. After the wins, ShowWinLinesCompletedMessage counts symbol 15, adds free spins and runs
 * PostSpin, which holds GameState.CurrentGame.IsDone false until any free-spin start or end
 * animation has finished. The freespin counter, the first and last flags and totalScore persist
 * across spins until the series ends or CloseFreeSpinMessage clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace OliversBar
{
    public class ReelsDecor : MonoBehaviour
    {
        /// <summary>
        /// Reel symbols are stored reel by reel in blocks of rowsNum, so a cell id is reel * 3 +
        /// row; winningOverlay is indexed by the same ids.
        /// </summary>
        private const int reelsNum = 5;
        private const int rowsNum = 3;

        [SerializeField]
        private GameObject[] linesPl;
        [SerializeField]
        private GameObject freespinCenterInfoBack;
        [SerializeField]
        private GameObject freespinCenterStartInfo;
        [SerializeField]
        private GameObject freespinTop;

        /// <summary>
        /// The line sprite last lit by ApplyWinInfo, kept so HideAllFrames can switch it off.
        /// </summary>
        private SpriteRenderer currentLine;
        [SerializeField]
        private SpriteRenderer[] lines;
        [SerializeField]
        private Sprite[] frames;
        [SerializeField]
        private WinningIcon[] winningOverlay;
        [SerializeField]
        private LineScore lineScoreObject;
        [SerializeField]
        private GameObject transparentBack;
        private bool timerActive = false;
        private float time = 0.0f;
        private CurrentSlotInfo slotInfo;
        [SerializeField]
        private UILabel infobox;
        [SerializeField]
        private UILabel creditsLabel;
        [SerializeField]
        private WordEnding creditsAgreed;
        [SerializeField]
        private GameObject bigWinTextGameObject;
        [SerializeField]
        private UILabel bigWin;
        private RewardInfo rewardInfo = new RewardInfo();
        /// <summary>
        /// Index of the win on screen; -1 means none, so the first WinMessage moves it to 0,
        /// matching the entry it has just appended.
        /// </summary>
        private int currentInfoIndex = -1;
        /// <summary>
        /// Free spins remaining, decremented at the start of each spin.
        /// </summary>
        private int freespin = 0;
        /// <summary>
        /// freespin as it was before the last SpinStartMessage decrement;
        /// ReturnFreeSpinValueBeforeDisconnect restores it.
        /// </summary>
        private int oldFreespin;
        /// <summary>
        /// Total free spins awarded in the current series, used as the denominator of the "of"
        /// text.
        /// </summary>
        private int freespinFullCount = 0;
        /// <summary>
        /// first is set on the spin that starts a series; last is set when the counter reaches
        /// zero, marking the final free spin.
        /// </summary>
        private bool first = false;
        private bool last = false;
        /// <summary>
        /// Sum of win amounts; it is kept through a free-spin series and zeroed after an ordinary
        /// spin or after the end animation.
        /// </summary>
        private ulong totalScore = 0;
        private List<UnitySlot.WMWinInfo> infoList;
        private List<UnitySlot.WMWinInfo> winLinesInfo = new List<UnitySlot.WMWinInfo>();
        /// <summary>
        /// Seconds each win stays on screen before Update moves on to the next one.
        /// </summary>
        private float timer = 1.0f;

        [SerializeField]
        private string goodLuckText;
        [SerializeField]
        private string creditsWonText;
        [SerializeField]
        private string placeYourBetText;
        [SerializeField]
        private string freespinOfText;

        /// <summary>
        /// Clears all win and free-spin state, hides every overlay and panel, zeroes the info bar
        /// win and marks the game done. Coroutines and pending invokes are stopped first so a
        /// running free-spin animation cannot change the panels after they are hidden here.
        /// </summary>
        private void CloseFreeSpinMessage()
        {
            this.infobox.text = this.goodLuckText;
            this.freespin = 0;
            this.first = false;
            this.last = false;
            CommonHelper.SlotMenuInfoBar.Win = 0;
            this.StopAllCoroutines();
            this.CancelInvoke();
            this.HideAllFrames(true);
            this.infoList = null;
            this.currentInfoIndex = -1;
            this.winLinesInfo = new List<UnitySlot.WMWinInfo>();
            this.timerActive = false;
            this.time = 0.0f;
            this.totalScore = 0UL;
            this.transparentBack.SetActive(false);
            this.freespinCenterInfoBack.SetActive(false);
            this.freespinCenterStartInfo.SetActive(false);
            this.freespinTop.SetActive(false);
            this.creditsLabel.text = string.Empty;
            this.bigWinTextGameObject.SetActive(false);
            this.bigWin.text = string.Empty;
            this.freespinFullCount = 0;
            this.symbols = new List<int>();
            GameState.CurrentGame.IsDone = true;
        }

        private void Start()
        {
            var slotObject = GameObject.FindGameObjectWithTag("SlotContainer");
            slotInfo = slotObject.GetComponent<CurrentSlotInfo>();
            this.freespinCenterInfoBack.SetActive(false);
            this.freespinTop.SetActive(false);
            this.HideAllFrames(true);
            this.bigWinTextGameObject.SetActive(false);
            this.freespinCenterStartInfo.SetActive(false);
        }

        public void StopReelMessage(int key)
        {
            // Stop sounds play only outside free spins and not on the final free spin.
            if (this.freespin <= 0 && !last)
            {
                // Checks the three cells of reel key; for key 2 that is ids 6 to 8.
                bool scatter = GameState.CurrentGame.ReelSymbols.GetRange(key * rowsNum, rowsNum).Count(x => x == 15) > 0;
                SoundManager.Instance.Play(scatter ? "scatter" : "reel:stop");
                // The last reel (index 4) stopping ends the spin loop that SpinStartMessage starts
                // outside free spins.
                if (key == (reelsNum-1))
                {
                    SoundManager.Instance.Stop("reel:spin");
                }
            }
        }

        /// <summary>
        /// Snapshot of the reel symbols taken in WinSymbolsMessage; ApplyWinInfo reads it to frame
        /// the symbol 15 cells.
        /// </summary>
        private List<int> symbols = new List<int>();

        private void SpinMessage()
        {
            this.Reset();
            if (this.freespin <= 0 && !last)
            {
                this.infobox.text = this.goodLuckText;
            }
            SoundManager.Instance.Stop("risk:wait");
            // During free spins this shows the series total so far; after an ordinary spin
            // PostSpin has already zeroed it.
            CommonHelper.SlotMenuInfoBar.Win = this.totalScore;
        }

        private void MaxBetMessage()
        {
            StartCoroutine(ShowGameLines(false));
        }

        private void LinesMessage(int delta)
        {
            StartCoroutine(ShowGameLines(true));
        }

        private IEnumerator ShowGameLines(bool showLines)
        {
            // The line count is read only after the current frame ends.
            yield return new WaitForEndOfFrame();
            int count = GameState.CurrentGame.Lines;
            for (int i = 0; i < lines.Length; i++)
            {
                // Max bet passes false, so the line sprites stay hidden while their placeholders
                // still follow the count; linesPl must be at least as long as lines.
                lines[i].enabled = (i < count) && showLines;
                linesPl[i].SetActive(i < count);
            }
        }

        public void WinSymbolsMessage(List<UnitySlot.WMWinInfo> infoList)
        {
            this.infoList = infoList;
            symbols = GameState.CurrentGame.ReelSymbols;
            this.HideAllFrames(false);
        }

        private void PlayWinAnimation(WMWinInfo info)
        {
            for (int i = 0; i < reelsNum; i++)
            {
                // Only the first |winLinesCount| reels of the line take part and the sign is
                // dropped. Example: -3 animates the cells in info.symbols[0..2].
                if (i < Mathf.Abs(info.winLinesCount))
                {
                    // info.symbols holds cell ids, used as an index into both ReelSymbols and
                    // winningOverlay.
                    int id = info.symbols[i];
                    int sym = GameState.CurrentGame.ReelSymbols[id];
                    winningOverlay[id].PlayWinClip(sym);
                    winningOverlay[id].Show();
                }
            }

            if (info.line == 0 && GameState.FreeGame.ScatterScore > 0)
            {
                for (int i = 0; i < GameState.CurrentGame.ReelSymbols.Count; i++)
                {
                    if (GameState.CurrentGame.ReelSymbols[i] == 15)
                    {
                        winningOverlay[i].PlayWinClip(GameState.CurrentGame.ReelSymbols[i]);
                        winningOverlay[i].Show();
                    }
                }
            }
        }

        public void WinMessage(UnitySlot.WMWinInfo info)
        {
            PlayWinAnimation(info);
            this.timerActive = true;
            this.winLinesInfo.Add(info);

            if (info.line != 0)
            {
                string sound = Mathf.Abs(info.winLinesCount).ToString();
                sound = "win:" + sound;
                SoundManager.Instance.Play(sound);
            }

            // Keeps the index on the win just appended, so Update's cycle continues from it.
            ++this.currentInfoIndex;
            ulong win = info.amount;
            totalScore += win;
            // The text shows only this win's amount; PostSpin later replaces it with the total.
            this.infobox.text = string.Format(this.creditsWonText, StringUtil.FormatMoney(win), creditsAgreed.GetAgreedWord(win));
            CommonHelper.SlotMenuInfoBar.Win = this.totalScore;
            this.ApplyWinInfo(info);
            this.transparentBack.SetActive(true);
        }

        private void Update()
        {
            int count = this.winLinesInfo.Count;
            if (count > 0)
            {
                // Advances once per timer interval; ApplyWinInfo also resets time, so a new
                // WinMessage restarts the interval.
                this.time += Time.deltaTime;
                if (this.time >= this.timer)
                {
                    this.time = 0.0f;
                    ++this.currentInfoIndex;
                    // Wraps around: with 3 wins, index 2 becomes 0.
                    this.currentInfoIndex = this.currentInfoIndex % count;
                    this.ApplyWinInfo(this.winLinesInfo[this.currentInfoIndex]);
                }
            }
        }

        private void CalcFreeSpinCount()
        {
            int count = GameState.CurrentGame.ReelSymbols.Count((int i) => { return i == 15; });
            // Three or more 15 symbols anywhere on the reels award 20 spins; fewer award none.
            var newCount = count >= 3 ? 20 : 0;
            // first is true only when no free spins were left, so a win during a series only
            // extends it.
            first = freespin == 0 && newCount > 0;
            freespin += newCount;
            freespinFullCount += newCount;

            // A win on the final free spin (last set, counter at 0) restarts the counter. Both
            // flags are cleared, so neither the end nor the start animation plays and the series
            // continues, with freespinFullCount going from 20 to 40, for example.
            if (last && first)
            {
                last = first = false;
            }
        }

        private IEnumerator FirstFreeSpinAnimation()
        {
            SoundManager.Instance.Play("freespin:background");
            this.freespinCenterInfoBack.SetActive(true);
            this.freespinTop.SetActive(true);
            this.freespinCenterStartInfo.SetActive(true);
            // The start panels stay for 2.5 s, followed by a 0.8 s pause before FreeSpin's own 1 s
            // wait.
            yield return new WaitForSeconds(2.5f);
            this.freespinCenterStartInfo.SetActive(false);
            this.freespinCenterInfoBack.SetActive(false);
            yield return new WaitForSeconds(0.8f);
        }

        private IEnumerator AnimateEndFreeGame()
        {
            SoundManager.Instance.Stop("freespin:background");
            SoundManager.Instance.Play("freespin:end");
            // Puts the slot's normal icons back on the reels before the series total is shown.
            CommonHelper.SlotController.SlotReelsManager.FillIcons(this.slotInfo.icons);
            CommonHelper.SlotController.SlotReelsManager.RedrawReels();
            this.Reset();
            this.freespinTop.SetActive(true);
            this.freespinCenterInfoBack.SetActive(true);
            bigWin.text = StringUtil.FormatMoney(totalScore);
            creditsLabel.text = creditsAgreed.GetAgreedWord(totalScore);
            this.bigWinTextGameObject.SetActive(true);
            // The total stays visible for 3 s; then the series count and total are zeroed so the
            // next ordinary spin starts from nothing.
            yield return new WaitForSeconds(3);
            this.bigWin.text = string.Empty;
            this.bigWinTextGameObject.SetActive(false);
            this.freespinTop.SetActive(false);
            this.freespinCenterInfoBack.SetActive(false);
            this.freespinFullCount = 0;
            this.totalScore = 0;
        }

        private IEnumerator FreeSpin()
        {
            // first is still true on the spin that triggered the series, because CalcFreeSpinCount
            // recomputes it on every spin.
            if (first && !last)
            {
                yield return StartCoroutine(this.FirstFreeSpinAnimation());
            }
            else
            {
                // last is copied and cleared before the end animation, so the next spin no longer
                // treats the series as ending.
                var currentLast = this.last;
                if (currentLast)
                {
                    this.last = false;
                }

                if (currentLast)
                {
                    yield return this.StartCoroutine(this.AnimateEndFreeGame());
                }
            }

            yield return new WaitForSeconds(1);
        }

        private void OnEnable()
        {
            this.Reset();
            this.infobox.text = this.goodLuckText;
            this.StartCoroutine(this.PostEnable());
            SoundManager.Instance.Stop("risk:wait");
        }

        private IEnumerator PostEnable()
        {
            // The line count is read after two frame ends; only the placeholders follow it, and
            // the line sprites stay hidden after Reset.
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            int linesCount = GameState.CurrentGame.Lines;
            for (int i = 0; i < this.lines.Length; ++i)
            {
                this.linesPl[i].SetActive(i < linesCount);
            }
        }

        /// <summary>
        /// Hides the score badge, the lines and all overlays and forgets the shown wins, without
        /// touching free-spin state or totalScore.
        /// </summary>
        private void Reset()
        {
            this.lineScoreObject.gameObject.SetActive(false);
            this.timerActive = false;
            this.currentInfoIndex = -1;
            this.winLinesInfo = new List<UnitySlot.WMWinInfo>();
            this.HideAllFrames(true);
            this.transparentBack.SetActive(false);
        }

        private void SpinStartMessage()
        {
            // Saved so ReturnFreeSpinValueBeforeDisconnect can undo the decrement below.
            oldFreespin = freespin;
            Reset();
            if (freespin > 0)
            {
                this.freespin--;
                // Reaching zero marks this spin as the final free spin.
                if (this.freespin == 0)
                {
                    last = true;
                }

                // Example: with 20 awarded and 19 left after the decrement, the text shows spin 1
                // of 20.
                this.infobox.text = string.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);
            }
            else
            {
                // The spin loop sound plays only outside free spins; StopReelMessage stops it when
                // the last reel stops.
                SoundManager.Instance.Play("reel:spin");
                infobox.text = goodLuckText;
            }
        }

        public void ShowWinLinesCompletedMessage()
        {
            // Free spins are counted before PostSpin runs, because PostSpin branches on freespin
            // and last.
            this.CalcFreeSpinCount();
            this.StartCoroutine(this.PostSpin());
        }

        public void ReturnFreeSpinValueBeforeDisconnect()
        {
            freespin = oldFreespin;
        }
        private IEnumerator PostSpin()
        {
            // IsDone stays false until this coroutine finishes, including any free-spin animation.
            GameState.CurrentGame.IsDone = false;
            // The 1 s pause is given only when the spin had line wins or a symbol 15 win.
            if (GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0)
            {
                yield return new WaitForSeconds(1);
            }

            if (this.totalScore > 0)
            {
                this.infobox.text = string.Format(this.creditsWonText, StringUtil.FormatMoney(this.totalScore), this.creditsAgreed.GetAgreedWord(this.totalScore));
            }

            // Inside a series the wins are cleared at once so the free-spin animation runs on an
            // empty reel area; totalScore is kept.
            if (freespin > 0 || last)
            {
                this.HideAllFrames(true);
                this.winLinesInfo.Clear();
                CommonHelper.SlotController.SlotLinesManager.ResetState();
                // Writes the series total to the info bar after the current frame.
                this.StartCoroutine(this.OverrideInfoBar());
                yield return this.StartCoroutine(this.FreeSpin());
            }
            else
            {
                // On an ordinary spin the total has already been shown and is dropped; with no win
                // lines the bet prompt replaces it.
                this.totalScore = 0;

                if (GameState.CurrentGame.WinLines.Count == 0)
                {
                    this.infobox.text = this.placeYourBetText;
                }
            }
            GameState.CurrentGame.IsDone = true;
        }

        private IEnumerator OverrideInfoBar()
        {
            yield return new WaitForEndOfFrame();
            CommonHelper.SlotMenuInfoBar.Win = this.totalScore;
        }

        private void ApplyWinInfo(UnitySlot.WMWinInfo info)
        {
            this.time = 0.0f;
            this.HideAllFrames(false);
            // line is 1-based for frames and lines; 0 is the symbol 15 win.
            if (info.line > 0)
            {
                var frame = this.frames[info.line - 1];
                // This local shadows the symbols field; here it holds the win's cell ids.
                int[] symbols = info.symbols;
                this.currentLine = this.lines[info.line - 1];
                this.currentLine.enabled = true;

                if (!lineScoreObject.gameObject.activeSelf)
                {
                    this.lineScoreObject.gameObject.SetActive(true);
                }

                // The score badge sits over the line's first cell.
                this.lineScoreObject.Set(frame, StringUtil.FormatMoney(info.amount), this.winningOverlay[symbols[0]].transform);

                for (int i = 0; i < reelsNum; i++)
                {
                    if (i < Mathf.Abs(info.winLinesCount))
                    {
                        this.winningOverlay[symbols[i]].ShowFrame(frame);
                    }
                }
            }
            else
            {
                this.lineScoreObject.gameObject.SetActive(false);
                // The symbol 15 win always uses the second frame sprite and the snapshot taken in
                // WinSymbolsMessage.
                var frame = this.frames[1];
                for (int i = 0; i < this.symbols.Count; i++)
                {
                    if (this.symbols[i] == 15)
                    {
                        this.winningOverlay[i].ShowFrame(frame);
                    }
                }
            }
        }

        /// <summary>
        /// full also hides the score badge and turns the overlays off entirely; otherwise only
        /// their frames are removed and the win animations keep running.
        /// </summary>
        private void HideAllFrames(bool full = false)
        {
            if (this.currentLine != null)
            {
                this.currentLine.enabled = false;
                this.currentLine = null;
            }
            if (full)
            {
                this.lineScoreObject.gameObject.SetActive(false);
            }
            foreach (SpriteRenderer line in this.lines)
            {
                line.enabled = false;
            }
            foreach (WinningIcon winningIcon in this.winningOverlay)
            {
                if (full)
                    winningIcon.Hide();
                else winningIcon.HideFrame();
            }
        }
    }
}
