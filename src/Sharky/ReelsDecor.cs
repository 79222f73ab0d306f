/*
 * Runs the on-reel presentation of a five-reel, three-row slot: stop sounds, win-line frames with
 * a rotating win display, compass scatter wins, and a free-spin feature in which boats sit on the
 * grid, drift right each spin, can be lost, and collect chest payouts. SpinStartMessage runs at
 * spin start and counts down free spins. StopReelMessage runs as each reel stops, and on the last
 * reel it starts ComputeStep, which runs the boat steps, line wins, compass wins, free-spin
 * counting and the start or end animation in order. totalScore, boatPoints, the free-spin counters
 * and winLinesInfo are shared across these steps, and Update cycles winLinesInfo.
 * GameState.CurrentGame.IsDone is false from the last reel stop until ComputeStep finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;

namespace Sharky
{
    public class ReelsDecor : MonoBehaviour
    {
        #region Const

        /// <summary>
        /// Symbol ids compared against GameState.CurrentGame.ReelSymbols.
        /// </summary>
        private const int CHEST           = 7;
        private const int SHIP            = 10;
        private const int ISLAND          = 11;
        private const int COMPASS         = 12;
        /// <summary>
        /// Cells are indexed reel by reel, so cell = reel × rowsNum + row; reel 2, row 1 is index
        /// 7, and the 5×3 grid spans indices 0 to 14.
        /// </summary>
        private const int reelsNum        = 5;
        private const int rowsNum         = 3;

        #endregion
        #region Siriali

        [SerializeField]
        private GameObject[] linesPl;
        [SerializeField]
        private GameObject freespinCenterInfoBack;
        [SerializeField]
        private GameObject freespinCenterStartInfo;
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

        #endregion

        #region Finlds

        private SpriteRenderer currentLine;

        /// <summary>
        /// While true and winLinesInfo is not empty, Update steps through the collected wins.
        /// </summary>
        private bool timerActive       = false;

        private float time             = 0;

        private CurrentSlotInfo slotInfo;

        #region Strings

        [SerializeField]
        private string goodLuckText;
        [SerializeField]
        private string creditsWonText;
        [SerializeField]
        private string placeYourBetText;
        [SerializeField]
        private string freespinOfText;

        #endregion

        /// <summary>
        /// Wins collected for the current display cycle; Reset and CloseFreeSpinMessage replace it
        /// with a new list, and ComputeStep clears it between free spins.
        /// </summary>
        private List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();

        private List<WMWinInfo> infoList;

        /// <summary>
        /// Free-spin count saved at spin start, so ReturnFreeSpinValueBeforeDisconnect can undo
        /// that spin's decrement.
        /// </summary>
        private int oldFreespin;
            
        /// <summary>
        /// Free spins still to play after the current one.
        /// </summary>
        private int freespin           = 0;
            
        /// <summary>
        /// Total spins awarded in the current free game; it is the denominator of the "X of Y" info
        /// text and grows on retriggers.
        /// </summary>
        private int freespinFullCount  = 0;
            
        /// <summary>
        /// Set by CalcFreeSpinCount when spins are awarded while none remained; ComputeStep then
        /// plays the start animation.
        /// </summary>
        private bool first             = false;
            
        /// <summary>
        /// Set when the final free spin starts, so that spin's result is still handled as a free
        /// game until ComputeStep plays the end animation.
        /// </summary>
        private bool last              = false;
        
        /// <summary>
        /// Win accumulated over a base spin, or over the whole free game, shown in the info bar and
        /// the end-of-feature total.
        /// </summary>
        private ulong totalScore       = 0;
        
        /// <summary>
        /// Seconds each win stays shown before Update moves to the next one.
        /// </summary>
        float timer                   = 1;
        #endregion

        #region GamePlay Finlds

        /// <summary>
        /// Cell indices of boats on the grid, kept across free spins; MoveBoats shifts each one
        /// reel to the right.
        /// </summary>
        private List<int> boatPoints   = new List<int>();
        
        /// <summary>
        /// Working copy of the free-game chest payouts, consumed from the front as chests are
        /// reached.
        /// </summary>
        List<int> fgScores                             = new List<int>();

        #endregion

        /// <summary>
        /// Index into winLinesInfo of the win on display; -1 means none yet. WinMessageLocal moves
        /// it to each newly added win, and Update moves it cyclically.
        /// </summary>
        private int currentInfoIndex = -1;

        #region GamePlay Property

        /// <summary>
        /// Stays true during the last free spin, where freespin is already 0 but last is set.
        /// </summary>
        private bool freespinIsActive
        {
            get
            {
                return freespin > 0 || last;
            }
        }
        
        private List<int> symbols
        {
            get
            {
                return GameState.CurrentGame.ReelSymbols;
            }
        }

        #endregion
        
        #region GamePlay

        /// <summary>
        /// Returns everything to base-game state in one step: it stops running coroutines and
        /// invokes, clears the counters and flags, hides all overlays, boats, swims and chest
        /// scores, empties the labels, and marks the game done.
        /// </summary>
        private void CloseFreeSpinMessage()
        {
            infobox.text = goodLuckText;
            freespin                                    = 0;
            first                                       = false;
            last                                        = false;
            CommonHelper.SlotMenuInfoBar.Win            = 0;
            StopAllCoroutines();
            CancelInvoke();
            HideAllFrames(true);
            infoList                                    = null;
            currentInfoIndex                            = -1;
            winLinesInfo                                = new List<WMWinInfo>();
            timerActive                                 = false;
            time                                        = 0;
            totalScore                                  = 0;
            transparentBack.SetActive(false);
            freespinCenterInfoBack.SetActive(false);
            freespinCenterStartInfo.SetActive(false);   
            creditsLabel.text                           = string.Empty;
            bigWinTextGameObject.SetActive(false);
            bigWin.text                                 = string.Empty;
            freespinFullCount                           = 0;
            boatPoints.Clear();
            foreach (var icon in winningOverlay)
            {
                icon.HideChestScore();
                icon.HideBoat();
                icon.ClearSwim();
            }
            GameState.CurrentGame.IsDone                = true;
        }

        /// <summary>
        /// Looks up CurrentSlotInfo on the object tagged "SlotContainer"; AnimateEndFreeGame later
        /// uses its icons to redraw the reels.
        /// </summary>
        void Start()
        {
            var slotContainer = GameObject.FindGameObjectWithTag("SlotContainer");
            slotInfo          = slotContainer.GetComponent<CurrentSlotInfo>();
            freespinCenterInfoBack.SetActive(false);
            HideAllFrames(true);
            bigWinTextGameObject.SetActive(false);
            freespinCenterStartInfo.SetActive(false);
        }
        
        #region Events

        /// <summary>
        /// key is the stopped reel's index, 0 to 4. In the base game each stop plays a sound. The
        /// last reel also stops the spin loop, starts ComputeStep and resets the line manager.
        /// </summary>
        public void StopReelMessage(int key)
        {
            bool freeGame = freespin > 0 || last;
            
            if (!freeGame)
            {
                // Takes the three cells of reel key; for key 2 that is indices 6 to 8.
                bool island = symbols.GetRange(rowsNum * key, rowsNum).Any(x => x == ISLAND);
                bool ship   = symbols.GetRange(rowsNum * key, rowsNum).Any(x => x == SHIP);

                // Island takes priority over ship, and ship over the plain stop sound.
                SoundManager.Instance.Play(island ? "island" : ship ? "ship" : "reel:stop");
                
                if (key == reelsNum - 1)
                {
                    SoundManager.Instance.Stop("reel:spin");
                }
            }
            else if(key == reelsNum - 1)
            {
                SoundManager.Instance.Stop("freespin:reel"); 
            }

            if(key == reelsNum - 1)
            {
                GameState.CurrentGame.IsDone = false;
                StartCoroutine(ComputeStep());
                CommonHelper.SlotController.SlotLinesManager.ResetState();
            }
        }

        /// <summary>
        /// Runs at the start of each free spin. It animates every boat, waits 1.2 s for the
        /// animation, then hides the boats and shows them again one reel further right.
        /// </summary>
        private IEnumerator MoveBoats()
        {
            List<int> points = new List<int>();
            
            if (boatPoints.Count > 0)
            {
                SoundManager.Instance.Play("freespin:moveboat");
            }
            
            foreach (int point in boatPoints)
            {
                winningOverlay[point].PlayMoveBoat();
                points.Add(point + rowsNum);
            }

            // Boats pushed past the last reel are dropped; a boat at 13 moves to 16 and is
            // removed.
            points.RemoveAll(x => x > 14);

            yield return new WaitForSeconds(1.2f);

            foreach (int point in boatPoints)
            {
                winningOverlay[point].HideBoat();
            }

            // Replaced only after the wait, so the move animation plays at the old positions.
            boatPoints = points;

            foreach (int point in boatPoints)
            {
                winningOverlay[point].ShowBoat();
            }

            SoundManager.Instance.Stop("freespin:moveboat");
        }
        
        /// <summary>
        /// Looks only at the first SHIP cell (IndexOf). It reveals the first ISLAND, plays the boat
        /// arrival, and after 1.9 s registers that cell as a boat.
        /// </summary>
        private IEnumerator CheckNewBoat()
        {
            int point = symbols.IndexOf(SHIP);
            
            if(point >= 0)
            {
                int island = symbols.IndexOf(ISLAND);
                if (island >= 0)
                {
                    winningOverlay[island].ShowIsland();
                }
                SoundManager.Instance.Play("freespin:boat");
                winningOverlay[point].PlayShowBoat();
                yield return new WaitForSeconds(1.9f);
                winningOverlay[point].ShowBoat();
                boatPoints.Add(point);
            }
            yield break;
        }

        /// <summary>
        /// Every boat standing on a cell whose symbol is 13 plays the shark clip and is removed
        /// from boatPoints; the 1 s pause happens only if at least one boat was lost.
        /// </summary>
        private IEnumerator CheckLoseBoat()
        {
            bool lose = false;
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i] == 13 && boatPoints.Contains(i))
                {
                    lose = true;
                    winningOverlay[i].PlaySharky();
                    winningOverlay[i].HideBoat();
                    boatPoints.Remove(i);
                }
            }
            if (lose)
            {
                SoundManager.Instance.Play("freespin:sharky");
                yield return new WaitForSeconds(1f);
            }
            yield return new WaitForEndOfFrame();
        }

        private IEnumerator PlayLines()
        {
            List<WMWinInfo> wmWinInfoList   = new List<WMWinInfo>();
            List<int> wlines                = GameState.CurrentGame.WinLines;
            for (int index = 0; index < wlines.Count; index++)
            {
                int line = wlines[index];
                if(line == 0)
                {
                    continue;
                }
                double score            = GameState.CurrentGame.LinesScore[line];
                SlotReelsManager reelsManager   = CommonHelper.SlotController.SlotReelsManager;
                CurrentSlotInfo slotInfo        = reelsManager.GetSlotInfo();
                Vector2 reelsSize               = reelsManager.GetReelsSize();
                List<int> lineSymbols           = new List<int>();
                
                // The line's cells are stored as a bit mask: bit i set means cell i is on the
                // line. Ascending indices therefore list the cells from the leftmost reel to the
                // rightmost.
                int pos = slotInfo.linesIndex[line - 1];
                
                for (int i = 0;i < reelsSize.x * reelsSize.y; i++)
                {
                    if ((1 << i & pos) != 0)
                    {
                        lineSymbols.Add(i);
                    }
                }
                
                int winLength = GameState.CurrentGame.WinLinesLength[index];

                // A negative length reverses the cells, so the first |winLength| cells used for
                // animation and framing come from the right-hand reels.
                if (winLength < 0)
                {
                    lineSymbols.Reverse();
                }

                // The score is cast from double to ulong, dropping any fraction.
                wmWinInfoList.Add(new WMWinInfo{line = line, amount = (ulong) score, symbols = lineSymbols.ToArray(), winLinesCount = winLength});
            }
            // WinSymbolsMessage clears the frames but keeps the overlays, so each win then adds
            // its own animation.
            yield return new WaitForSeconds(.5f);
            WinSymbolsMessage(wmWinInfoList);
            for (int i = 0; i < wmWinInfoList.Count; i++)
            {
                WinMessageLocal(wmWinInfoList[i]);
                yield return new WaitForSeconds(1f);
            }
        }

        /// <summary>
        /// Lets a boat take a chest on a neighbouring cell. up = 1 moves one row toward index 0 and
        /// right moves by whole reels. It stops early when no payouts are left, the target is off
        /// the grid or wraps into another reel, or the target is not a CHEST. Otherwise it swims
        /// over, awards the next payout, and swims back.
        /// </summary>
        private IEnumerator SwimTo(int boat, int up, int right)
        {
            if (fgScores.Count == 0)
            {
                yield break;
            }
            
            // Boat 4 (reel 1, row 1) with up = -1 and right = 1 gives 4 + 1 + 3 = 8, which is reel
            // 2, row 2.
            int target = boat - up + right * rowsNum;
            
            if (target < 0 || target > 14)
            {
                yield break;
            }
            
            // Moving up from the top row wraps into the previous reel's bottom row: boat 3 with up
            // = 1, right = 0 gives 2, and 2 % 3 == 2, so the move is rejected.
            if (up == 1 && target % rowsNum == rowsNum - 1)
            {
                yield break;
            }
            
            // Moving down from the bottom row wraps into the next reel's top row; target % 3 == 0
            // catches that case.
            if (up == -1 && target % rowsNum == 0)
            {
                yield break;
            }
            
            if (symbols[target] != CHEST)
            {
                yield break;
            }
            
            winningOverlay[boat].SetBoatEmpty();
            winningOverlay[boat].PlaySwim(up, right);
            yield return new WaitForSeconds(2f);
            winningOverlay[boat].ClearSwim();
            winningOverlay[target].PlayChest();
            // The front payout is consumed here, so the order of boats and directions decides
            // which chest receives which amount.
            ulong score = (ulong) fgScores[0];
            winningOverlay[target].ShowChestScore(score);
            infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(score), creditsAgreed.GetAgreedWord(score));
            totalScore += score;
            fgScores.RemoveAt(0);
            yield return new WaitForSeconds(1f);
            winningOverlay[target].HideChestScore();
            winningOverlay[target].PlaySwim(-up, -right);
            yield return new WaitForSeconds(2f);
            winningOverlay[target].ClearSwim();
            winningOverlay[boat].ShowBoat();
            yield return new WaitForEndOfFrame();
        }

        /// <summary>
        /// Hands out GameState.FreeGame.FgScores in order. Boats are taken in boatPoints order.
        /// Each boat first collects from a chest on its own cell, then tries the eight neighbours
        /// in a fixed order: the row above, then its own row, then the row below, each from left to
        /// right. The loop ends once the payouts run out.
        /// </summary>
        private IEnumerator SwimToChest()
        {
            if (GameState.FreeGame.FgScores.Count > 0)
            {
                // A copy is made so that removing consumed payouts leaves GameState untouched.
                fgScores = new List<int>(GameState.FreeGame.FgScores);
                for (int i = 0; i < boatPoints.Count; i++)
                {
                    int boat = boatPoints[i];
                    if(fgScores.Count == 0)
                    {
                        break;
                    }
                    if (symbols[boat] == CHEST)
                    {
                        yield return new WaitForSeconds(1f);
                        winningOverlay[boat].PlayChest();
                        ulong score = (ulong) fgScores[0];
                        winningOverlay[boat].ShowChestScore(score);
                        infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(score), creditsAgreed.GetAgreedWord(score));
                        totalScore += score;
                        fgScores.RemoveAt(0);
                        yield return new WaitForSeconds(1f);
                        winningOverlay[boat].HideChestScore();
                    }
                    yield return StartCoroutine(SwimTo(boat, -1, -1));
                    yield return StartCoroutine(SwimTo(boat, -1, 0));
                    yield return StartCoroutine(SwimTo(boat, -1, 1));
                    yield return StartCoroutine(SwimTo(boat,  0, -1));
                    yield return StartCoroutine(SwimTo(boat,  0, 1));
                    yield return StartCoroutine(SwimTo(boat,  1, -1));
                    yield return StartCoroutine(SwimTo(boat,  1, 0));
                    yield return StartCoroutine(SwimTo(boat,  1, 1));
                }                
            }
        }

        /// <summary>
        /// Runs only when the free-game scatter score is positive. Compass symbols anywhere on the
        /// grid announce the remaining scatter amount as a line-0 win whose count is the number of
        /// compasses.
        /// </summary>
        private IEnumerator PlayCompas()
        {
            ulong scatterScore = (ulong) GameState.FreeGame.ScatterScore;
            if (scatterScore > 0)
            {
                // With both island and ship on screen, a bonus of 5 × Bet × Lines is counted in
                // totalScore and the info bar, and subtracted from the scatter amount shown for
                // compasses.
                bool island = symbols.Any(x => x == ISLAND);
                bool ship   = symbols.Any(x => x == SHIP);
            
                if (island && ship)
                {
                    ulong reward = (ulong) (5 * GameState.CurrentGame.Bet * GameState.CurrentGame.Lines);
                    totalScore += reward;
                    scatterScore  -= reward;
                    CommonHelper.SlotMenuInfoBar.Win = totalScore;
                }

                int compassCount = symbols.Count(x => x == COMPASS);
            
                if (compassCount > 0)
                {
                    SoundManager.Instance.Play("compass:win");
                    WinMessageLocal(new WMWinInfo{amount = scatterScore, winLinesCount = compassCount});
                    yield return new WaitForSeconds(1f);
                }
            }
            yield break;
        }

        /// <summary>
        /// Runs after the last reel stops. It waits 0.4 s, then awaits each stage in order: the
        /// boat stages (only in a free game), line wins, compass wins, free-spin counting, and then
        /// the start or end animation. IsDone is set back to true only after every stage has
        /// finished.
        /// </summary>
        private IEnumerator ComputeStep()
        {
            yield return new WaitForSeconds(.4f);
            GameState.CurrentGame.IsDone = false;
            if (freespinIsActive)
            {
                yield return StartCoroutine(CheckNewBoat());
                yield return StartCoroutine(CheckLoseBoat());
                yield return StartCoroutine(SwimToChest());
            }
            yield return StartCoroutine(PlayLines());
            yield return StartCoroutine(PlayCompas());

            if (totalScore > 0)
            {
                infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(totalScore), creditsAgreed.GetAgreedWord(totalScore));
            }
            
            // Reads the grid after the wins are shown and sets first, which the next step uses.
            CalcFreeSpinCount();

            if (first)
            {
                // Not awaited, so the triggering spin's ship becomes a boat while the start
                // animation plays. The boat stages above were skipped on this spin because no free
                // game was active yet.
                StartCoroutine(CheckNewBoat());
                yield return StartCoroutine(FirstFreeSpinAnimation());
            }
            else
            {
                // last is cleared before the end animation. As a result, freespinIsActive is false
                // after it, and the check below takes the base-game path.
                bool currentLast = last;
                if (currentLast)
                {
                    last = false;
                }
                if (currentLast)
                {
                    yield return StartCoroutine(AnimateEndFreeGame());
                } 
            }

            // Between free spins, the collected wins are dropped and the info bar is refreshed one
            // frame later with the running total.
            if (freespin > 0 || last)
            {
                HideAllFrames(true);
                winLinesInfo.Clear();
                StartCoroutine(OverrideInfoBar());
            }
            else
            {
                totalScore = 0;
                // The bet prompt appears only when the spin paid nothing.
                if (GameState.CurrentGame.WinLines.Count == 0 && GameState.FreeGame.ScatterScore == 0)
                {
                    infobox.text = placeYourBetText;
                }
            }
            GameState.CurrentGame.IsDone = true;
        }

        /// <summary>
        /// Clears the previous win display. It keeps the free-spin text on screen and writes the
        /// running total to the info bar.
        /// </summary>
        private void SpinMessage()
        {
            Reset();

            if (freespin <= 0 && !last)
            {
                infobox.text = goodLuckText;
            }

            SoundManager.Instance.Stop("risk:wait");

            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }

        /// <summary>
        /// Both handlers refresh the payline markers; max bet leaves the line sprites off, and a
        /// lines change shows them.
        /// </summary>
        private void MaxBetMessage()
        {
            StartCoroutine(ShowGameLines(false));
        }

        private void LinesMessage(int delta)
        {
            StartCoroutine(ShowGameLines(true));
        }

        /// <summary>
        /// Waits one frame, presumably so that GameState.CurrentGame.Lines already holds the new
        /// count. Line sprite i is shown only if i &lt; Lines and showLines is true; marker i is
        /// active if i &lt; Lines.
        /// </summary>
        IEnumerator ShowGameLines(bool showLines)
        {
            yield return new WaitForEndOfFrame();
            int count = GameState.CurrentGame.Lines;
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i].enabled = i < count && showLines;
                linesPl[i].SetActive(i < count);
            }
        }

        /// <summary>
        /// Stores the list and hides the frames without hiding the overlays.
        /// </summary>
        public void WinSymbolsMessage(List<WMWinInfo> infoList)
        {
            this.infoList = infoList;

            HideAllFrames(false);
        }

        private void PlayWinAnimation(WMWinInfo info)
        {
            if (info.line == 0 && GameState.FreeGame.ScatterScore > 0)
            {
                for(int i = 0; i < GameState.CurrentGame.ReelSymbols.Count; i++)
                {
                    if(GameState.CurrentGame.ReelSymbols[i] == COMPASS)
                    {
                        winningOverlay[i].PlayWinClip(GameState.CurrentGame.ReelSymbols[i]);
                        winningOverlay[i].Show();
                    }
                }
            }
            else
            {
                for (int i = 0; i < reelsNum; i++)
                {
                    if (i < Mathf.Abs(info.winLinesCount))
                    {
                        int position = info.symbols[i];
                        int symbol = GameState.CurrentGame.ReelSymbols[position];
                        if (boatPoints.Contains(position))
                        {
                            winningOverlay[position].PlayRower();
                        }
                        else
                        {
                            winningOverlay[position].PlayWinClip(symbol);
                        }
                        winningOverlay[position].Show();
                    }
                }
            }
        }

        /// <summary>
        /// Animates the win and appends it to winLinesInfo. It then makes the win current and
        /// starts the Update cycle. A positive amount is added to totalScore and written to the
        /// info text and the info bar.
        /// </summary>
        public void WinMessageLocal (WMWinInfo info)
        {
            PlayWinAnimation(info);

            timerActive = true;

            winLinesInfo.Add(info);

            if (info.line != 0)
            {
                // The sound key is "win:" plus the number of matching symbols, so a 3-symbol win
                // plays "win:3".
                string name = Mathf.Abs(info.winLinesCount).ToString();
                name = "win:" + name;
                SoundManager.Instance.Play(name);
            }

            // Moves the index to the entry just added, which ApplyWinInfo shows right away.
            currentInfoIndex++;
            
            ulong score  = info.amount;

            if (score > 0)
            {
                totalScore += score;
                infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(score), creditsAgreed.GetAgreedWord(score));
                CommonHelper.SlotMenuInfoBar.Win = totalScore;
            }
            
            ApplyWinInfo(info);
            transparentBack.SetActive(true);
        }

        /// <summary>
        /// Every timer seconds it shows the next collected win and wraps at the end: with 3 wins
        /// and index 2, the next step is 3 % 3 = 0.
        /// </summary>
        void Update ()
        {
            int infosCount = winLinesInfo.Count;
            if(infosCount > 0 && timerActive)
            {
                time += Time.deltaTime;
                if(time >= timer)
                {
                    time = 0;
                    currentInfoIndex++;
                    currentInfoIndex %= infosCount;
                    ApplyWinInfo(winLinesInfo[currentInfoIndex]);
                }
            }
        }
        #endregion

        #region GamePlay methods

        /// <summary>
        /// Exactly two SHIP or ISLAND symbols on the grid award 10 free spins. first is set only
        /// when no free spins remained before the award.
        /// </summary>
        private void CalcFreeSpinCount()
        {
            int counter = symbols.Count(i => i == SHIP || i == ISLAND );
            int freespins = counter == 2 ? 10 : 0;
            first = freespin == 0 && freespins > 0;
            freespin += freespins;
            freespinFullCount += freespins;
            // A retrigger on the final spin leaves freespin at 0 and last true before the award.
            // The award then sets first and adds 10 spins. Both flags are cleared, so neither the
            // start nor the end animation plays and the free game continues.
            if (last && first)
            {
                last = first = false;
            }
        }
        #region freespin corutine

        /// <summary>
        /// Adds a zero-amount line-0 win, which ApplyWinInfo shows as frames around the ship and
        /// island. After 2 s it stops the win cycle and shows the start panel for 2.5 s. A 0.8 s
        /// pause follows before ComputeStep continues.
        /// </summary>
        IEnumerator FirstFreeSpinAnimation()
        {
            SoundManager.Instance.Play("freespin:open");
            WinMessageLocal(new WMWinInfo
            {
                amount = 0,
                winLinesCount = 0,
            });

            yield return new WaitForSeconds(2f);

            timerActive = false;
            lineScoreObject.gameObject.SetActive(false);
            freespinCenterInfoBack.SetActive(true);
            freespinCenterStartInfo.SetActive(true);
            yield return new WaitForSeconds(2.5f);
            freespinCenterStartInfo.SetActive(false);
            freespinCenterInfoBack.SetActive(false);
            yield return new WaitForSeconds(.8f);

        }

        /// <summary>
        /// Removes every boat and redraws the reels from slotInfo.icons. It then shows the
        /// free-game total for 3 s before clearing the total and the awarded-spin count.
        /// </summary>
        IEnumerator AnimateEndFreeGame()
        {
            foreach (int boat in boatPoints)
            {
                winningOverlay[boat].HideBoat();
            }

            boatPoints.Clear();
            
            CommonHelper.SlotController.SlotReelsManager.FillIcons(slotInfo.icons);
            CommonHelper.SlotController.SlotReelsManager.RedrawReels();
            
            Reset();
            freespinCenterInfoBack.SetActive(true);
            bigWin.text             = StringUtil.FormatMoney(totalScore);
            creditsLabel.text       = creditsAgreed.GetAgreedWord(totalScore);
            bigWinTextGameObject.SetActive(true);

            yield return new WaitForSeconds(3f);
            
            bigWin.text             = string.Empty;
            bigWinTextGameObject.SetActive(false);
            freespinCenterInfoBack.SetActive(false);
            freespinFullCount       = 0;
            totalScore              = 0;
        }

        #endregion

        /// <summary>
        /// Resets the win display and the info text on each enable. The payline markers are set two
        /// frames later by PostEnable.
        /// </summary>
        void OnEnable ()
        {
            Reset();
            infobox.text = goodLuckText;
            StartCoroutine(PostEnable());
            SoundManager.Instance.Stop("risk:wait");
        }

        private IEnumerator PostEnable()
        {
            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();
            int linesCount = GameState.CurrentGame.Lines;
            for (int i = 0; i < lines.Length; i++)
            {
                linesPl[i].SetActive(i < linesCount);
            }
        }

        /// <summary>
        /// Clears the win display and stops the win cycle. Free-spin counters and totalScore are
        /// left untouched.
        /// </summary>
        private void Reset()
        {
            lineScoreObject.gameObject.SetActive(false);
            timerActive             = false;
            currentInfoIndex        = -1;
            winLinesInfo            = new List<WMWinInfo> ();
            HideAllFrames(true);
            transparentBack.SetActive(false);
        }

        /// <summary>
        /// Shows one win and restarts the Update timer. A line win lights its payline, frames its
        /// first |winLinesCount| cells, and anchors the score label at the first cell. A line-0 win
        /// with amount 0 frames the ship and island cells; one with a positive amount frames every
        /// compass and anchors the label at the first compass.
        /// </summary>
        private void ApplyWinInfo (WMWinInfo info)
        {
            time = 0;
            HideAllFrames();
            
            if (info.line > 0)
            {
                Sprite sprite = frames[info.line - 1];
                int[] symbols = info.symbols;
                currentLine = lines[info.line - 1];
                currentLine.enabled = true;
                if (!lineScoreObject.gameObject.activeSelf)
                {
                    lineScoreObject.gameObject.SetActive(true);
                }
                lineScoreObject.Set(sprite, StringUtil.FormatMoney(info.amount), winningOverlay[symbols[0]].transform);
                for (int i = 0; i < reelsNum; i++)
                {
                    if (i < Mathf.Abs(info.winLinesCount))
                    {
                        winningOverlay[symbols[i]].ShowFrame(sprite);
                    }
                }
            }
            else
            {
                // In this branch, symbols is the reel-symbol property, not the line's cell array.
                Sprite sprite = frames[1];
                if (info.amount == 0)
                {
                    lineScoreObject.gameObject.SetActive(false);
                    for (int i = 0; i < symbols.Count; i++)
                    {
                        if (symbols[i] == SHIP || symbols[i] == ISLAND)
                        {
                            winningOverlay[i].ShowFrame(sprite);
                        }
                    }
                }
                else
                {
                    if (!lineScoreObject.gameObject.activeSelf)
                    {
                        lineScoreObject.gameObject.SetActive(true);
                    }
                    bool first = true;
                    for (int i = 0; i < symbols.Count; i++)
                    {
                        if (symbols[i] == COMPASS)
                        {
                            winningOverlay[i].ShowFrame(sprite);
                            if (first)
                            {
                                first = false;

                                lineScoreObject.Set(sprite, StringUtil.FormatMoney(info.amount), winningOverlay[i].transform);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Always turns off every line sprite. With full set, it also hides the score label and
        /// each whole overlay; without it, only the overlay frames are hidden.
        /// </summary>
        private void HideAllFrames(bool full = false)
        {
            if (currentLine != null)
            {
                currentLine.enabled = false;
                currentLine = null;
            }
            if (full)
            {
                lineScoreObject.gameObject.SetActive(false);
            }
            foreach (var line in lines)
            {
                line.enabled = false;
            }
            foreach (var item in winningOverlay)
            {
                if (full)
                {
                    item.Hide();
                }
                else
                {
                    item.HideFrame();
                }
            }
        }

        /// <summary>
        /// Restores the count saved by SpinStartMessage, undoing the decrement made for that spin.
        /// </summary>
        public void ReturnFreeSpinValueBeforeDisconnect()
        {
            freespin = oldFreespin;
        }
        #endregion
        #endregion
        
        /// <summary>
        /// In a free game it uses up one spin, flags the final one, updates the "X of Y" text and
        /// starts the boat move. Otherwise it plays the base spin sound.
        /// </summary>
        private void SpinStartMessage()
        {
            oldFreespin = freespin;
            Reset();
            if (freespin > 0)
            {
                freespin--;

                if (freespin == 0)
                {
                    last = true;
                }

                // With freespinFullCount 10 and freespin just decremented from 10 to 9, the text
                // receives 1 and 10.
                infobox.text = string.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);

                StartCoroutine(MoveBoats());

                SoundManager.Instance.Play("freespin:reel");
            }
            else
            {
                SoundManager.Instance.Play("reel:spin");

                infobox.text = goodLuckText;
            }
        }
        
        /// <summary>
        /// Waits one frame before writing the running total to the info bar.
        /// </summary>
        private IEnumerator OverrideInfoBar()
        {
            yield return new WaitForEndOfFrame();
            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }
        
    }
}
