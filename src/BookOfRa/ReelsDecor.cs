/*
 * Drives the decoration of a slot game's reel area: win-line frames, score labels, win sounds and
 * the whole free-spin sequence with its book animation and expanding wild symbol. Unity messages
 * arrive in spin order: SpinStartMessage counts down free spins, WinSymbolsMessage snapshots the
 * reels, and each WinMessage adds a win that Update then cycles through.
 * ShowWinLinesCompletedMessage recounts free spins and starts PostSpin, which hands free-game
 * spins to FreeSpin. FreeSpin plays the opening animation, or the wild expansion, free lines and
 * closing big-win screen. The freespin counters, the first and last flags, wildSymbol and
 * totalScore carry state across spins, and CloseFreeSpinMessage resets all of it; symbol 10 is
 * treated as the scatter.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnitySlot;
using System;

namespace BookOfRa {

    using WinningIcon = Slots.Scripts.UI.Slots.Dolphins.WinningIcon;

    public class ReelsDecor : MonoBehaviour {

        private const int reelsNum = 5;
        private const int rowsNum = 3;
        RewardInfo rewardInfo = new RewardInfo();

        [SerializeField] private GameObject[] linesPl;

        [SerializeField] private GameObject bookBack;
        [SerializeField] private GameObject bookBackAfterSpin;
        [SerializeField] private Animator book;
        [SerializeField] private SpriteRenderer bookIco;
        [SerializeField] private List<Sprite> bookIcons;
        [SerializeField] private UILabel bookLabel;
        /// <summary>
        /// The line sprite lit by ApplyWinInfo or AnimateFreeLines, remembered so HideAllFrames can
        /// switch it off.
        /// </summary>
        private SpriteRenderer currentLine;

        [SerializeField] private SpriteRenderer[] lines;
        [SerializeField] private Sprite[] frames;
        [SerializeField] private Sprite[] wildSprites;
        [SerializeField] private WinningIcon[] winningOverlay;
        [SerializeField] private LineScore lineScoreObject;
        [SerializeField] private GameObject transparentBack;

        private bool timerActive;
        private float time;
        
        /// <summary>
        /// Index of the win on display; it starts at -1 so the first WinMessage moves it to 0,
        /// matching the first entry added to winLinesInfo.
        /// </summary>
        private int currentInfoIndex = -1;
        private List<WMWinInfo> winLinesInfo = new List<WMWinInfo>();

        /// <summary>
        /// Seconds each win stays on display before Update moves on to the next one.
        /// </summary>
        private float timer = 1f;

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

        /// <summary>
        /// Symbol picked as the expanding wild for the current free game, 1-based like the payout
        /// table; -1 outside a free game.
        /// </summary>
        private int wildSymbol = -1;

        /// <summary>
        /// Free spins left; one is spent at each spin start, and three or more scatters add 10.
        /// </summary>
        private int freespin;
        /// <summary>
        /// Count before the last decrement, put back by ReturnFreeSpinValueBeforeDisconnect.
        /// </summary>
        private int oldFreespin;
        /// <summary>
        /// Free spins awarded in this free game, used for the spin x of y text.
        /// </summary>
        private int freespinFullCount;

        /// <summary>
        /// first marks the spin that opened a new free game; last marks the spin on which freespin
        /// reached 0, so the free game still gets its closing sequence.
        /// </summary>
        private bool first;
        private bool last;

        /// <summary>
        /// Sum of wins shown in the info bar, built up over one spin or over a whole free game.
        /// </summary>
        private ulong totalScore;

        /// <summary>
        /// Copy of the reel symbols taken at WinSymbolsMessage, read for scatter frames and used to
        /// redraw the reels when a free game closes.
        /// </summary>
        private List<int> symbols = new List<int>();

        [SerializeField] private string goodLuckText;
        [SerializeField] private string creditsWonText;
        [SerializeField] private string placeYourBetText;
        [SerializeField] private string freespinOfText;

        private List<WMWinInfo> infoList;
        
        /// <summary>
        /// Ends a free game at once and returns every counter, flag, overlay, label, sound and reel
        /// icon to the base-game state, then marks the game done.
        /// </summary>
        private void CloseFreeSpinMessage() {

            infobox.text = goodLuckText;

            freespin = 0;
            first = false;
            last = false;

            CommonHelper.SlotMenuInfoBar.Win = 0;

            // Stopping coroutines and invokes first keeps a running free-spin sequence from
            // drawing over the reset.
            StopAllCoroutines();
            CancelInvoke();

            HideAllFrames(true);

            infoList = null;
            
            currentInfoIndex = -1;
            winLinesInfo = new List<WMWinInfo>();
            timerActive = false;
            time = 0;
            totalScore = 0;

            transparentBack.SetActive(false);
            

            bookIco.sprite = null;
            bookLabel.text = string.Empty;
            bigWinTextGameObject.SetActive(false);

            bookBack.SetActive(false);
            bookBackAfterSpin.SetActive(false);

            CommonHelper.SlotController.SlotReelsManager.FillIcons(slotInfo.icons);


            // RedrawReels reads GameState, so the stored snapshot is swapped in just for the
            // redraw and the live symbols are put back after it.
            List<int> currentSymbols = GameState.CurrentGame.ReelSymbols;
            GameState.CurrentGame.ReelSymbols = symbols;
            CommonHelper.SlotController.SlotReelsManager.RedrawReels();
            GameState.CurrentGame.ReelSymbols = currentSymbols;

            wildSymbol = -1;
            book.Play("Empty");
            book.gameObject.SetActive(false);

            bigWin.text = string.Empty;
            creditsLabel.text = string.Empty;
            bigWinTextGameObject.SetActive(false);

            freespinFullCount = 0;

            symbols = new List<int>();

            SoundManager.Instance.Stop("freespin:music");
            SoundManager.Instance.Stop("bonus:afterwinspin");

            GameState.CurrentGame.IsDone = true;
        }

        void Start() {

            GameObject slotContainer = GameObject.FindGameObjectWithTag("SlotContainer");
            slotInfo = slotContainer.GetComponent<CurrentSlotInfo>();

            bookIco.sprite = null;
            bookLabel.text = string.Empty;

            HideAllFrames(true);

            bigWinTextGameObject.SetActive(false);
        }

        private void SpinMessage() {

            Reset();

            if(freespin <= 0 && !last) {
                infobox.text = goodLuckText;
            }

            SoundManager.Instance.Stop("risk:wait");

            // Outside a free game PostSpin has already reset totalScore to 0, so this shows either
            // the running free-game total or zero.
            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }

        void MaxBetMessage() {
            StartCoroutine(ShowGameLines(false));
        }

        void LinesMessage(int delta) {
            StartCoroutine(ShowGameLines(true));
        }

        /// <summary>
        /// Turns on the first Lines payline sprites only when showLines is true and always updates
        /// the line markers; MaxBetMessage passes false, so the line sprites go off.
        /// </summary>
        IEnumerator ShowGameLines(bool showLines) {

            // if line changed a few times, then need to show current state
            yield return new WaitForEndOfFrame();

            int count = GameState.CurrentGame.Lines;

            for(int i=0; i < lines.Length; i++) {
                lines[i].enabled = i < count && showLines;
                linesPl[i].SetActive(i < count);
            }
        }

        /// <summary>
        /// Keeps the win list for the spin, snapshots the reel symbols and clears old frames while
        /// leaving the win clips running.
        /// </summary>
        public void WinSymbolsMessage(List<WMWinInfo> infoList) {
            this.infoList = infoList;

            symbols.Clear();
            symbols.AddRange(GameState.CurrentGame.ReelSymbols);

            HideAllFrames(false);
        }

        private void PlayWinAnimation(WMWinInfo info) {

            // Only the first |winLinesCount| entries of info.symbols belong to this win, and they
            // are cell indexes into ReelSymbols.
            for(int i=0; i < reelsNum; i++) {

                if(i < Mathf.Abs(info.winLinesCount)) {

                    int cellIndex = info.symbols[i];
                    int symbol = GameState.CurrentGame.ReelSymbols[cellIndex];

                    // During a free game, or on its last spin, cells holding the wild symbol use
                    // the free-game clip instead of the win clip.
                    if(freespin > 0 || last) {

                        if(symbol == wildSymbol) {
                            winningOverlay[cellIndex].PlayFreeGameClip(symbol);
                        }
                        else {
                            winningOverlay[cellIndex].PlayWinClip(symbol);
                        }
                    }
                    else {
                        winningOverlay[cellIndex].PlayWinClip(symbol);
                    }



                    winningOverlay[cellIndex].Show();
                }

            }

            // A win with no line cells and a positive scatter score is a scatter win, so every
            // scatter cell plays its win clip.
            if(info.winLinesCount == 0 && GameState.FreeGame.ScatterScore > 0) {
                for(int i=0; i < GameState.CurrentGame.ReelSymbols.Count; i++) {
                    if(GameState.CurrentGame.ReelSymbols[i] == 10) {
                        winningOverlay[i].PlayWinClip(GameState.CurrentGame.ReelSymbols[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one win: it animates the cells, adds the win to the cycle list, adds its amount
        /// to totalScore, shows it at once and turns on the dimming background.
        /// </summary>
        public void WinMessage(WMWinInfo info) {
            
            PlayWinAnimation(info);

            timerActive = true;
            winLinesInfo.Add(info);

            // Moves the index onto the win just added, so Update shows the next one after timer
            // seconds.
            currentInfoIndex++;

            ulong amount = info.amount;
            totalScore += amount;

            infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(amount), creditsAgreed.GetAgreedWord(amount));
            CommonHelper.SlotMenuInfoBar.Win = totalScore;

            ApplyWinInfo(info);

            transparentBack.SetActive(true);

            // Only payline wins play the length sound, for example win:4 for a four-symbol line.
            if(info.line > 0 ) {
                int symbol = 10;
                for(int i=0; i < reelsNum; i++) {
                    if(i < Mathf.Abs(info.winLinesCount) && info.symbols[i] != 10) {
                        symbol = info.symbols[i];
                    }
                }

                LinePlay(Mathf.Abs(info.winLinesCount), symbol - 1);
            }
        }

        void LinePlay(int lenght, int numSymbol) {
            SoundManager.Instance.Play("win:" + lenght);
        }

        /// <summary>
        /// With three wins and timer 1, the display runs 0, 1, 2, 0 and so on, one step per second.
        /// </summary>
        void Update() {

            int total = winLinesInfo.Count;

            if(total > 0) {
                time += Time.deltaTime;
                if(time >= timer) {
                    time = 0;
                    currentInfoIndex++;
                    currentInfoIndex = currentInfoIndex % total;
                    ApplyWinInfo(winLinesInfo[currentInfoIndex]);
                }
            }
        }

        /// <summary>
        /// Three or more scatters anywhere add 10 spins. first is set only when no spins were left,
        /// and only then is the wild taken from FreeGame.WildBonus. If the last spin of a free game
        /// retriggers it, both flags clear, so play continues with neither the opening sequence nor
        /// the end screen.
        /// </summary>
        private void CalcFreeSpinCount() {

            int scatterCount = GameState.CurrentGame.ReelSymbols.Count(i => i == 10);

            int addCount = scatterCount >= 3 ? 10 : 0;

            first = (freespin == 0) && addCount > 0;

            freespin += addCount;
            freespinFullCount += addCount;

            if(last && first) {
                last = first = false;
            }

            wildSymbol = first ? GameState.FreeGame.WildBonus : wildSymbol;
        }

        /// <summary>
        /// Opening sequence of a free game: tunnel clips on the scatter cells, book opening, wild
        /// choice, book rising, then reel icons switched to the wild sprite. The waits add up to
        /// about 7 seconds, including the 1-second choice loop.
        /// </summary>
        IEnumerator FirstFreeSpinAnimation() {

            SoundManager.Instance.Play("freespin:music");
            TunnelAnimate();

            yield return new WaitForSeconds(2.5f);

            OpenBook();

            yield return new WaitForSeconds(0.8f);

            yield return StartCoroutine(BookAnimate());

            yield return new WaitForSeconds(0.7f);

            UpBook();

            yield return new WaitForSeconds(2f);

            SetWildIcon();
        }

        void TunnelAnimate() {
            SoundManager.Instance.Play("bonus:tunnel");

            for(int i=0; i < GameState.CurrentGame.ReelSymbols.Count; i++) {
                if(GameState.CurrentGame.ReelSymbols[i] == 10) {
                    winningOverlay[i].PlayTunnelClip();
                }
            }
        }

        void OpenBook() {

            SoundManager.Instance.Play("bonus:book:open");

            bookBack.SetActive(true);
            book.transform.localPosition = new Vector3(0, -0.5f, 0);
            book.gameObject.SetActive(true);
            book.Play("openbook");
        }

        IEnumerator BookAnimate() {

            List<Sprite> icons = new List<Sprite>(bookIcons);

            // The shown sprite is left out of the pool for the pick and put back after it, so the
            // same icon never shows twice in a row.
            for(int i=0; i < 10; i++) {

                Sprite shown = bookIco.sprite;
                icons.Remove(shown);

                bookIco.sprite = icons[UnityEngine.Random.Range(0, icons.Count)];

                if(shown != null) {
                    icons.Add(shown);
                }

                SoundManager.Instance.Play("bonus:book:choicesym");

                yield return new WaitForSeconds(0.1f);
            }

            // Symbols are 1-based, so wild 9 shows bookIcons[8]; the label lists that symbol's
            // payouts for the current bet and lines.
            bookIco.sprite = bookIcons[wildSymbol - 1];
            bookLabel.text = rewardInfo.GetLabel(wildSymbol, GameState.CurrentGame.Bet, GameState.CurrentGame.Lines);
        }

        void UpBook() {

            SoundManager.Instance.Play("bonus:afterbook");

            bookBack.SetActive(false);

            book.Play("upbook");
        }

        void SetWildIcon() {

            // Copies the first ten base icons and swaps in the wild variant for the chosen symbol,
            // leaving the slotInfo.icons array itself unchanged.
            var reelIcons = new Sprite[10];
            Array.Copy(slotInfo.icons, reelIcons, 10);
            reelIcons[wildSymbol - 1] = wildSprites[wildSymbol - 1];

            CommonHelper.SlotController.SlotReelsManager.FillIcons(reelIcons);
        }

        /// <summary>
        /// Expands the wild. It collects the distinct reels holding the wild and, if they reach the
        /// wild's shortest paying length, fills those whole reels. With wild 9 (minimum 2) on cells
        /// 1 and 13, reels 0 and 4 expand. sym is changed in place, so AnimateFreeLines sees the
        /// expanded reels.
        /// </summary>
        IEnumerator AnimateWildReels(List<int> sym) {

            HideAllFrames(false);

            List<int> reels = new List<int>();
            for(int i=0; i < sym.Count; i++) {
                if(sym[i] == wildSymbol) {
                    reels.Add(i / rowsNum);
                }
            }
            reels = reels.Distinct().ToList();

            int minLenght = rewardInfo.GetMinLineLength(wildSymbol);

            if(reels.Count >= minLenght) {

                foreach(int reel in reels) {
                    for(int i=0; i < rowsNum; i++) {
                        int index = reel * rowsNum + i;
                        winningOverlay[index].PlayFreeGameClip(wildSymbol);
                        sym[index] = wildSymbol;
                    }
                }

                // Clips are set on all cells first; the cells are then shown one at a time, 0.2
                // seconds apart, each with a sound.
                foreach(int reel in reels) {
                    for(int i=0; i < rowsNum; i++) {

                        int index = reel * rowsNum + i;

                        winningOverlay[index].Show();

                        SoundManager.Instance.Play("bonus:wildsym");


                        yield return new WaitForSeconds(0.2f);
                    }
                }
            }
        }

        /// <summary>
        /// Shows each free line in turn and splits fgscores evenly: 300 over three lines adds 100
        /// per line to totalScore, with any fraction dropped by the ulong cast.
        /// </summary>
        IEnumerator AnimateFreeLines(List<int> sym, List<int> freelines, float fgscores) {

            foreach(int freeLine in freelines) {

                HideAllFrames(false);

                currentLine = lines[freeLine - 1];
                currentLine.enabled = true;

                Sprite frame = frames[freeLine - 1];

                List<int> line = new List<int>();

                // Bit i of the mask marks cell i of the 15, so line holds the line's cells in
                // ascending order, and line[i] is read once per reel.
                int lineMask = slotInfo.linesIndex[freeLine - 1];
                for(int i=0; i < 15; i++) {
                    if((((1 << i) & lineMask)) != 0) {
                        line.Add(i);
                    }
                }

                bool firstWinSym = true;

                float score = fgscores / freelines.Count;
                totalScore += (ulong) score;
                infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(totalScore), creditsAgreed.GetAgreedWord(totalScore));
                CommonHelper.SlotMenuInfoBar.Win = totalScore;

                for(int i=0; i < 5; i++) {

                    // Only cells holding the wild are framed, and the first of them also carries
                    // the score badge.
                    if(sym[line[i]] == wildSymbol) {

                        if(firstWinSym) {
                            firstWinSym = false;

                            if(!lineScoreObject.gameObject.activeSelf) {
                                lineScoreObject.gameObject.SetActive(true);

                            }
                            lineScoreObject.Set(frame, StringUtil.FormatMoney(score, false), winningOverlay[line[i]].transform);
                        }

                        winningOverlay[line[i]].ShowFrame(frame);
                    }
                }

                SoundManager.Instance.Play("bonus:winline");

                yield return new WaitForSeconds(0.2f);
            }



            // The closing sound plays only when at least one free line was shown.
            if(freelines.Count > 0) {
                SoundManager.Instance.Play("bonus:afterwinspin");
            }
        }

        /// <summary>
        /// Closing sequence: restores the base icons and reels, clears the book, shows the free
        /// game's total for 6 seconds, then clears the total and the awarded count.
        /// </summary>
        IEnumerator AnimateEndFreeGame() {

            SoundManager.Instance.Play("bonus:end");

            CommonHelper.SlotController.SlotReelsManager.FillIcons(slotInfo.icons);
            CommonHelper.SlotController.SlotReelsManager.RedrawReels();

            Reset();

            wildSymbol = -1;
            book.Play("Empty");
            book.gameObject.SetActive(false);
            bookIco.sprite = null;
            bookLabel.text = string.Empty;

            bigWin.text = StringUtil.FormatMoney(totalScore);
            creditsLabel.text = creditsAgreed.GetAgreedWord(totalScore);
            bigWinTextGameObject.SetActive(true);

            bookBackAfterSpin.SetActive(true);

            yield return new WaitForSeconds(6);

            bookBackAfterSpin.SetActive(false);

            bigWin.text = string.Empty;
            bigWinTextGameObject.SetActive(false);
            freespinFullCount = 0;
            totalScore = 0;
        }

        /// <summary>
        /// Runs one free-game spin for PostSpin. The triggering spin plays the opening sequence.
        /// Later spins copy the symbols, free lines and first free-game score from GameState,
        /// reporting any that is null. They then expand wilds, show free lines and, on the last
        /// spin, the end screen.
        /// </summary>
        IEnumerator FreeSpin() {

            if(first && !last) {
                yield return StartCoroutine(FirstFreeSpinAnimation());
            }
            else {

                List<int> sym = new List<int>();
                if(GameState.CurrentGame.ReelSymbols != null) {
                    sym.AddRange(GameState.CurrentGame.ReelSymbols);
                }
                else {
                    Bugsnag.Notify(new Exception("BookOfRa symbols is null: " + GameState.CurrentGame.LastResponse));
                }

                List<int> freelines = new List<int>();
                if(GameState.FreeGame.FreeLines != null) {
                    freelines.AddRange(GameState.FreeGame.FreeLines);
                }
                else {
                    Bugsnag.Notify(new Exception("BookOfRa freelines is null: " + GameState.CurrentGame.LastResponse));
                }

                float fgscores = 0;
                if(GameState.FreeGame.FgScores != null) {
                    fgscores = GameState.FreeGame.FgScores.FirstOrDefault();
                }
                else {
                    Bugsnag.Notify(new Exception("BookOfRa fgscores is null: " + GameState.CurrentGame.LastResponse));
                }

                // last is cleared before the waits so the next spin is not treated as the last;
                // the local copy still decides on the end screen.
                bool currentLast = last;
                if(currentLast) {
                    last = false;
                }

                yield return new WaitForSeconds(0.5f);

                yield return StartCoroutine(AnimateWildReels(sym));

                yield return StartCoroutine(AnimateFreeLines(sym, freelines, fgscores));

                if(currentLast) {
                    yield return StartCoroutine(AnimateEndFreeGame());
                }
            }

            yield return new WaitForSeconds(1f);
        }

        void OnEnable() {

            Reset();

            infobox.text = goodLuckText;

            StartCoroutine(PostEnable());

            SoundManager.Instance.Stop("risk:wait");
        }

        /// <summary>
        /// Waits two frames before reading Lines and setting the line markers.
        /// </summary>
        IEnumerator PostEnable() {

            yield return new WaitForEndOfFrame();
            yield return new WaitForEndOfFrame();

            int linesCount = GameState.CurrentGame.Lines;

            for(int i=0; i < linesPl.Length; i++) {
                linesPl[i].SetActive(i < linesCount);
            }
        }

        /// <summary>
        /// Clears the win cycle and every overlay, but keeps the free-game counters and totalScore.
        /// </summary>
        void Reset() {

            lineScoreObject.gameObject.SetActive(false);

            timerActive = false;

            currentInfoIndex = -1;
            winLinesInfo = new List<WMWinInfo>();
            
            HideAllFrames(true);

            transparentBack.SetActive(false);
        }

        /// <summary>
        /// Saves the count for a rollback after a disconnect, then spends one free spin, and going
        /// from 1 to 0 sets last. With 10 awarded and 7 left after the decrement, the text reads 3
        /// of 10.
        /// </summary>
        void SpinStartMessage() {
            
            oldFreespin = freespin;
            
            Reset();

            if(freespin > 0) {
                freespin--;
                if(freespin == 0) {
                    last = true;
                }

                infobox.text = string.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);
                SoundManager.Instance.Play("freegame:spin:loop");
            }
            else {
                SoundManager.Instance.Play("mainspin:loop");
                infobox.text = goodLuckText;
            }
        }

        /// <summary>
        /// Recounts free spins from this spin's symbols and then starts PostSpin, so PostSpin sees
        /// the updated flags.
        /// </summary>
        public void ShowWinLinesCompletedMessage() {

            CalcFreeSpinCount();
            StartCoroutine(PostSpin());
        }

        public void ReturnFreeSpinValueBeforeDisconnect() {
            freespin = oldFreespin;
        }

        /// <summary>
        /// Keeps IsDone false until its work ends, including any FreeSpin coroutine it waits for.
        /// </summary>
        IEnumerator PostSpin() {

            GameState.CurrentGame.IsDone = false;

            if(GameState.CurrentGame.WinLinesLength.Count > 0 || GameState.FreeGame.ScatterScore > 0) {
                yield return new WaitForSeconds(1f);
            }


            if(totalScore > 0) {
                infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(totalScore), creditsAgreed.GetAgreedWord(totalScore));
            }


            // In a free game the base win cycle is dropped and FreeSpin takes over; otherwise the
            // total is cleared and, if there are no win lines, the bet prompt is shown.
            if(freespin > 0 || last) {
                HideAllFrames(true);
                winLinesInfo.Clear();
                CommonHelper.SlotController.SlotLinesManager.ResetState();

                StartCoroutine(OverrideInfoBar());

                yield return StartCoroutine(FreeSpin());
            }
            else {
                totalScore = 0;
                if(GameState.CurrentGame.WinLines.Count == 0) {
                    infobox.text = placeYourBetText;
                }
            }

            GameState.CurrentGame.IsDone = true;
        }

        /// <summary>
        /// Writes totalScore at the end of the frame, after the other updates of that frame.
        /// </summary>
        IEnumerator OverrideInfoBar() {
            yield return new WaitForEndOfFrame();
            CommonHelper.SlotMenuInfoBar.Win = totalScore;
        }

        /// <summary>
        /// Shows one win and restarts the cycle timer. A payline win lights its line sprite, frames
        /// its first |winLinesCount| cells and puts the score badge on the first cell. Any other
        /// win frames every scatter in the snapshot with frames[1].
        /// </summary>
        private void ApplyWinInfo(WMWinInfo info) {
            
            time = 0;

            HideAllFrames();
            
            if(info.line > 0) {

                Sprite frame = frames[info.line - 1];

                int[] winSymbolsIndexes = info.symbols;

                currentLine = lines[info.line - 1];
                currentLine.enabled = true;

                

                if(!lineScoreObject.gameObject.activeSelf) {
                    lineScoreObject.gameObject.SetActive(true);
                }

                lineScoreObject.Set(frame, StringUtil.FormatMoney(info.amount), winningOverlay[winSymbolsIndexes[0]].transform);

                
                for(int i=0; i < reelsNum; i++) {
                    if(i < Mathf.Abs(info.winLinesCount)) {
                        winningOverlay[winSymbolsIndexes[i]].ShowFrame(frame);
                    }
                }
            }
            else {
                lineScoreObject.gameObject.SetActive(false);

                Sprite frame = frames[1];

                for(int i=0; i < symbols.Count; i++) {
                    if(symbols[i] == 10) {
                        winningOverlay[i].ShowFrame(frame);
                    }
                }
            }
        }

        /// <summary>
        /// With full, the score badge is also hidden and every overlay is fully hidden; otherwise
        /// only frames are removed and the win clips stay.
        /// </summary>
        private void HideAllFrames(bool full = false) {

            if(currentLine != null) {
                currentLine.enabled = false;
                currentLine = null;
            }

            if(full)
                lineScoreObject.gameObject.SetActive(false);

            foreach(SpriteRenderer line in lines) {
                line.enabled = false;
            }

            foreach(WinningIcon overlay in winningOverlay) {
                if(full) {
                    overlay.Hide();
                }
                else {
                    overlay.HideFrame();
                }
            }
        }
    }
}
