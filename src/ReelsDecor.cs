/*
 * Shows spin results on a five-reel, three-row grid: win-line frames, scatter frames, score
 * labels, the info text and the free-spin billboards. StopReelMessage copies the 15 reel symbols.
 * WinSymbolsMessage stores the spin's wins, and each WinMessage adds one win's amount to
 * totalScore and shows it. Once each win has been shown, Update cycles through them.
 * ShowWinLinesCompletedMessage counts scatters into free spins and runs PostSpin. The freespin,
 * first, last and totalScore fields carry the free-spin series across spins until it ends or
 * CloseFreeSpinMessage clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnitySlot;
using Random = UnityEngine.Random;

public class ReelsDecor : MonoBehaviour
{
    const int REELS_NUM = 5;
    const float LINE_TIMER = 1.2f;

    [SerializeField]
    GameObject[] linesPl;
    [SerializeField]
    WinningIcon[] overlay = null;
    [SerializeField]
    SpriteRenderer[] lines = null;
    [SerializeField]
    Sprite[] frames = null;
    [SerializeField]
    LineScore lineScoreObject = null;
    [SerializeField]
    List<SpinIncrement> incs = new List<SpinIncrement>();
    /// <summary>
    /// Symbol ids by grid position, 15 entries. A win's symbols array holds positions into this
    /// list and into overlay.
    /// </summary>
    List<int> symbols = new List<int>(REELS_NUM * 3);
    List<WMWinInfo> winLines = new List<WMWinInfo>();
    [SerializeField]
    UILabel startSpinCountLabel;

    [SerializeField] string goodLuckText;
    [SerializeField] string creditsWonText;
    [SerializeField] string placeYourBetText;
    [SerializeField] string freespinOfText;

    [SerializeField] WordEnding creditsWord;
    [SerializeField] WordEnding creditsWordTop;

    [SerializeField] GameObject topObject;
    [SerializeField] UILabel topTableLabel;
    [SerializeField] UILabel topTableCreditLabel;


    [SerializeField] GameObject centerInfoObject;
    [SerializeField] GameObject centerInfoTextObject;
    [SerializeField] GameObject centerWinTextObject;

    [SerializeField] UILabel centerCresditsWordLabel;
    [SerializeField] UILabel bigWin;
    [SerializeField] UILabel bigWinSpinCount;

    [SerializeField] UILabel infobox;

    [SerializeField] bool animateWinImmediatly = false;
    [SerializeField] int scatter = 0;
    private ulong scatterScore;

    private SpriteRenderer currentLine;
    private int currentInfoIndex = 0;
    private float time = 0;
    private int freespin = 0;
    private int oldFreespin = 0;
    private int freespinFullCount = 0;

    /// <summary>
    /// first marks a spin that has just won free spins from outside a series. last marks the final
    /// free spin.
    /// </summary>
    private bool first = false, last = false;

    private ulong totalScore = 0;

    private void ShowLine(WMWinInfo info)
    {
        Sprite frame = frames[info.line - 1];
        int[] symbols = info.symbols;
        currentLine = lines[info.line - 1];
        currentLine.enabled = true;
        ShowLineObject(symbols[0], frame, info.amount);
        for (int i = 0; i < REELS_NUM; i++)
        {
            if (i < Mathf.Abs(info.winLinesCount))
            {
                overlay[symbols[i]].ShowFrame(frame);
            }
        }
    }

    /// <summary>
    /// Frames every grid position holding the scatter symbol with frames[1] and anchors the scatter
    /// score label on the first one found.
    /// </summary>
    private void ShowScatter()
    {
        Sprite frame = frames[1];
        int firstScatter = -1;
        for (int i = 0; i < symbols.Count; i++)
        {
            if (symbols[i] == scatter)
            {
                overlay[i].ShowFrame(frame);
                if (firstScatter < 0)
                {
                    firstScatter = i;
                }
            }
        }
        ShowLineObject(firstScatter, frame, scatterScore);
    }

    private void ShowLineObject(int icon, Sprite frame, ulong amount)
    {
        if (lineScoreObject != null)
        {
            if (!lineScoreObject.gameObject.activeSelf)
            {
                lineScoreObject.gameObject.SetActive(true);
            }
            string stamount = StringUtil.FormatMoney(amount);
            Transform point = overlay[icon].transform;
            lineScoreObject.Set(frame, stamount, point);
        }
    }

    /// <summary>
    /// A line win animates its first |winLinesCount| positions. When that count is zero and there
    /// is a scatter score, every scatter position animates instead.
    /// </summary>
    void PlayWinAnimation(WMWinInfo info)
    {
        int lineCount = Mathf.Abs(info.winLinesCount);

        for (int i = 0; i < lineCount; i++)
        {
            int reel = info.symbols[i];
            int sym = symbols[reel];
            PlayClip(reel, sym);
        }

        if (lineCount == 0 && scatterScore > 0)
        {
            for (int i = 0; i < symbols.Count; i++)
            {
                if (symbols[i] == scatter)
                {
                    PlayClip(i, scatter);
                }
            }
        }
    }

    protected virtual void PlayClip(int index, int sym)
    {
        overlay[index].PlayWinClip(sym);
    }

    /// <summary>
    /// The default keeps icons and the score label visible and removes only frames. full also hides
    /// the label and every icon.
    /// </summary>
    void HideAllFrames(bool full = false)
    {
        if (currentLine != null)
        {
            currentLine.enabled = false;
            currentLine = null;
        }
        if (full)
        {
            if (lineScoreObject != null)
            {
                lineScoreObject.gameObject.SetActive(false);
            }
        }
        foreach (var line in lines)
        {
            line.enabled = false;
        }
        foreach (var icon in overlay)
        {
            if (full)
            {
                icon.Hide();
            }
            else
            {
                icon.HideFrame();
            }
        }
    }

    /// <summary>
    /// Stays true on the final free spin, after freespin has already reached zero.
    /// </summary>
    bool IsFreeSpin
    {
        get { return freespin > 0 || last; }
    }

    bool isWinSpin
    {
        get
        {
            return (GameState.CurrentGame.WinLines.Count > 0 || GameState.FreeGame.ScatterScore > 0f);
        }
    }

    /// <summary>
    /// Looks up the incs entry whose count equals the number of scatters on the grid. Example: with
    /// an entry {3, 10} and three scatters outside a series, first becomes true and freespin and
    /// freespinFullCount rise by 10. If that happens on the final free spin, last and first are
    /// both cleared, so the series continues with no end or start animation.
    /// </summary>
    void CalcFreeSpinCount()
    {
        int count = symbols.Count(x => x == scatter);
        int inc = 0;
        var s = incs.FirstOrDefault(x => x.count == count);
        if (s != null)
        {
            inc = s.inc;
        }
        first = freespin == 0 && inc > 0;
        freespin += inc;
        freespinFullCount += inc;
        if (last && first)
        {
            last = first = false;
        }
    }

    /// <summary>
    /// IsDone stays false while the spin is being settled. Inside a series, FreeSpin runs after the
    /// info bar is refreshed a frame later. Otherwise totalScore is cleared, and the bet prompt
    /// appears only if the spin won nothing.
    /// </summary>
    IEnumerator PostSpin()
    {
        GameState.CurrentGame.IsDone = false;
        if (isWinSpin)
            yield return new WaitForSeconds(1.0f);

        if (totalScore > 0)
        {
            infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(totalScore), creditsWord.GetAgreedWord(totalScore));
        }

        if (freespin > 0 || last)
        {
            Reset();
            CommonHelper.SlotController.SlotLinesManager.ResetState();
            DoWithDelay(new WaitForEndOfFrame(), OverrideInfoBar);
            yield return StartCoroutine(FreeSpin());
        }
        else
        {
            totalScore = 0;
            if (!isWinSpin)
                infobox.text = placeYourBetText;
        }
        GameState.CurrentGame.IsDone = true;
    }

    /// <summary>
    /// Plays the start billboard when a series begins and the end billboard on its final spin.
    /// Clearing last first keeps it from running twice, and the counters are cleared after the end
    /// billboard shows the totals.
    /// </summary>
    IEnumerator FreeSpin()
    {
        if (first && !last)
        {
            PlayStartFreespinSound();
            yield return StartCoroutine(FirstFreeSpinAnimation());
        }
        else if (last)
        {
            last = false;
            PlayEndFreespinSound();
            Reset();
            yield return StartCoroutine(AnimateEndFreeGame());
            freespinFullCount = 0;
            totalScore = 0;
        }
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Uses the top word form when creditsWordTop is set, otherwise the center one.
    /// </summary>
    private void OverrideInfoBar()
    {
        topTableLabel.text = StringUtil.FormatMoney(totalScore);
        string creditAgreed = creditsWord.GetAgreedWord(totalScore);
        if (creditsWordTop != null)
        {
            creditAgreed = creditsWordTop.GetAgreedWord(totalScore);
        }
        topTableCreditLabel.text = creditAgreed;
        CommonHelper.SlotMenuInfoBar.Win = totalScore;
    }

    /// <summary>
    /// Shows the center panel with the spin count for 2.5 s, then the top billboard, and holds for
    /// 2 s more.
    /// </summary>
    IEnumerator FirstFreeSpinAnimation()
    {
        if (startSpinCountLabel != null)
        {
            startSpinCountLabel.text = freespin.ToString();
        }
        centerInfoTextObject.SetActive(true);
        centerWinTextObject.SetActive(false);
        centerInfoObject.SetActive(true);

        yield return new WaitForSeconds(2.5f);

        centerInfoObject.SetActive(false);
        topObject.SetActive(true);

        yield return new WaitForSeconds(2F);
    }

    /// <summary>
    /// Shows the series total and the spin count for 3 s, then clears the labels and hides both
    /// billboards.
    /// </summary>
    IEnumerator AnimateEndFreeGame()
    {
        bigWin.text = StringUtil.FormatMoney(totalScore);
        if (centerCresditsWordLabel != null)
        {
            centerCresditsWordLabel.text = creditsWord.GetAgreedWord(totalScore);
        }
        if (bigWinSpinCount != null)
        {
            bigWinSpinCount.text = freespinFullCount.ToString();
        }

        centerInfoTextObject.SetActive(false);
        centerInfoObject.SetActive(true);
        centerWinTextObject.SetActive(true);
        yield return new WaitForSeconds(3);

        topObject.SetActive(false);
        centerInfoObject.SetActive(false);
        bigWin.text = string.Empty;
        if (bigWinSpinCount != null)
        {
            bigWinSpinCount.text = string.Empty;
        }
    }

    void CloseBillboards()
    {
        topObject.SetActive(false);
        topTableLabel.text = string.Empty;
        topTableCreditLabel.text = string.Empty;
        if (centerCresditsWordLabel != null)
        {
            centerCresditsWordLabel.text = string.Empty;
        }
        centerInfoObject.SetActive(false);
        centerInfoTextObject.SetActive(false);
        centerWinTextObject.SetActive(false);
        bigWin.text = string.Empty;
        if (bigWinSpinCount != null)
        {
            bigWinSpinCount.text = string.Empty;
        }
    }

    void StopRiskWait()
    {
        UnitySlot.SoundManager.Instance.Stop("risk:wait");
    }
    void PlayStartFreespinSound()
    {
        UnitySlot.SoundManager.Instance.Play("freespin:start");
    }
    void PlayEndFreespinSound()
    {
        UnitySlot.SoundManager.Instance.Play("freespin:end");
    }
    void StopSound()
    {
        UnitySlot.SoundManager.Instance.Stop("freespin:start");
        UnitySlot.SoundManager.Instance.Stop("freespin:end");
    }
    void PlayWinSound(int soundNumber)
    {
        UnitySlot.SoundManager.Instance.Play("win:" + soundNumber);
    }

    void Reset()
    {
        time = 0;
        currentInfoIndex = 0;
        HideAllFrames(true);
        if (transparentBack != null)
        {
            transparentBack.SetActive(false);
        }
    }

    /// <summary>
    /// The game lines are shown only after two frame ends, through the nested DoWithDelay calls.
    /// </summary>
    void OnEnable()
    {
        Reset();
        infobox.text = goodLuckText;
        DoWithDelay(new WaitForEndOfFrame(), () =>
        {
            DoWithDelay(new WaitForEndOfFrame(), () =>
            {
                ShowGameLines(false);
            });
        });
        UnitySlot.SoundManager.Instance.Stop("risk:wait");
    }

    /// <summary>
    /// Only key 4 starts the handler; every other key is ignored.
    /// </summary>
    public void StopReelMessage(int key)
    {
        if (key != 4) return;
        StartCoroutine(StopReelHandler());
    }

    IEnumerator StopReelHandler()
    {
        var reels = GameState.CurrentGame.ReelSymbols;
        if (reels != null)
        {
            // A count mismatch or a null is only reported. The coroutine still runs the animation,
            // and a null keeps the last symbols.
            if (reels.Count != (REELS_NUM * 3))
            {
                Bugsnag.Notify(new NullReferenceException($"ReelSymbols count is {reels.Count} : last server response:{GameState.CurrentGame.LastResponse}"));
            }
        }
        else
        {
            Bugsnag.Notify(new NullReferenceException($"ReelSymbols is null: last server response:{GameState.CurrentGame.LastResponse}"));
        }
        // The symbols list is replaced only after the pre-spin animation has finished.
        yield return StartCoroutine(PlayPreSpinAnimation());
        if (GameState.CurrentGame.ReelSymbols != null)
        {
            symbols.Clear();
            symbols.AddRange(GameState.CurrentGame.ReelSymbols);
        }
    }

    [SerializeField] CustomSlotAnimation preSpinResultAnimation;
    /// <summary>
    /// Pauses the line animations while the optional custom animation plays and resumes them when
    /// it is done.
    /// </summary>
    IEnumerator PlayPreSpinAnimation()
    {
        CommonHelper.SlotController.SlotLinesManager.SetAnimationPause(true);
        if (preSpinResultAnimation != null)
        {
            yield return StartCoroutine(preSpinResultAnimation.Play());
        }
        CommonHelper.SlotController.SlotLinesManager.SetAnimationPause(false);

        yield break;
    }

    /// <summary>
    /// An empty list leaves winLines and scatterScore from before. The list is copied, so the
    /// caller's later changes do not reach it. The cast drops any fraction of the scatter score.
    /// </summary>
    public void WinSymbolsMessage(List<WMWinInfo> winInfo)
    {
        if (winInfo.Any())
        {
            scatterScore = (ulong)GameState.FreeGame.ScatterScore;
            winLines = new List<WMWinInfo>(winInfo);
            if (animateWinImmediatly)
            {
                foreach (var item in winLines)
                {
                    PlayWinAnimation(item);
                }
            }
        }
    }

    /// <summary>
    /// A positive line number shows a line win; zero or less shows the scatter. Each call restarts
    /// the cycle timer.
    /// </summary>
    void ApplyWinInfo(WMWinInfo info)
    {
        time = 0;
        currentInfoIndex++;
        HideAllFrames();
        if (info.line > 0)
        {
            ShowLine(info);
        }
        else
        {
            ShowScatter();
        }
    }

    /// <summary>
    /// totalScore grows by each win's amount, but the info text shows only this win's amount.
    /// </summary>
    public void WinMessage(WMWinInfo info)
    {
        if (info.amount > 0)
        {
            totalScore += info.amount;
            OverrideInfoBar();
            infobox.text = string.Format(creditsWonText, StringUtil.FormatMoney(info.amount), creditsWord.GetAgreedWord(info.amount));
        }
        if (!animateWinImmediatly)
        {
            PlayWinAnimation(info);
        }
        ApplyWinInfo(info);
        if (transparentBack != null)
        {
            transparentBack.SetActive(true);
        }
        // The win sound number is the scatter count for scatter wins and the line's length
        // otherwise.
        if (info.winLinesCount == 0)
        {
            PlayWinSound(symbols.Count(x => x == scatter));
        }
        else
        {
            PlayWinSound(Mathf.Abs(info.winLinesCount));
        }
    }

    /// <summary>
    /// Starts once currentInfoIndex has reached the win count, that is, after each win has come
    /// through WinMessage. Example: with three wins the index is 3, so every 1.2 s it shows
    /// winLines[0], then [1], then [2], and round again.
    /// </summary>
    void Update()
    {
        int count = winLines.Count;
        if (count > 0 && currentInfoIndex >= count)
        {
            time += Time.deltaTime;
            if (time >= LINE_TIMER)
            {
                ApplyWinInfo(winLines[currentInfoIndex % count]);
            }
        }
    }

    /// <summary>
    /// Keeps the count from before the decrement so ReturnFreeSpinValueBeforeDisconnect can undo
    /// it. Example: with 10 of 10 left, freespin becomes 9 and the format gets 1 and 10. Going from
    /// 1 to 0 marks the last spin.
    /// </summary>
    void SpinStartMessage()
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
            infobox.text = string.Format(freespinOfText, freespinFullCount - freespin, freespinFullCount);
        }
        else
        {
            infobox.text = goodLuckText;
        }
    }

    public void ShowWinLinesCompletedMessage()
    {
        CalcFreeSpinCount();
        StartCoroutine(PostSpin());
    }

    public void ReturnFreeSpinValueBeforeDisconnect()
    {
        freespin = oldFreespin;
    }

    void SpinMessage()
    {
        Reset();
        if (!IsFreeSpin)
        {
            infobox.text = goodLuckText;
        }
        StopRiskWait();
        OverrideInfoBar();
    }

    /// <summary>
    /// Waits one frame before reading GameState.CurrentGame.Lines; the line sprites stay hidden.
    /// </summary>
    void MaxBetMessage()
    {
        DoWithDelay(new WaitForEndOfFrame(), () =>
        {
            ShowGameLines(false);
        });
    }

    /// <summary>
    /// Same frame delay as MaxBetMessage, but the line sprites for the active lines are shown.
    /// </summary>
    void LinesMessage(int delta)
    {
        DoWithDelay(new WaitForEndOfFrame(), () =>
        {
            ShowGameLines(true);
        });
    }

    /// <summary>
    /// Stops every coroutine and Invoke, clears all free-spin state and billboards, and marks the
    /// spin done without running PostSpin.
    /// </summary>
    void CloseFreeSpinMessage()
    {
        Reset();
        StopAllCoroutines();
        CancelInvoke();
        infobox.text = goodLuckText;
        freespin = 0;
        first = last = false;
        CommonHelper.SlotMenuInfoBar.Win = 0;
        CloseBillboards();
        freespinFullCount = 0;
        totalScore = 0;
        StopSound();
        GameState.CurrentGame.IsDone = true;
    }

    [SerializeField] GameObject transparentBack;

    /// <summary>
    /// Indices below GameState.CurrentGame.Lines have their line object active. Their sprite is
    /// enabled only when showLines is true; for example, with Lines = 5, indices 0 to 4.
    /// </summary>
    void ShowGameLines(bool showLines)
    {
        int lines = GameState.CurrentGame.Lines;
        for (int i = 0; i < this.lines.Length; i++)
        {
            this.lines[i].enabled = showLines && i < lines;
            this.linesPl[i].SetActive(i < lines);
        }
    }

    /// <summary>
    /// Inspector table giving the number of free spins added for a given scatter count.
    /// </summary>
    [Serializable]
    class SpinIncrement
    {
        public int count;
        public int inc;
    }

    /// <summary>
    /// Runs the action on this component's coroutine after the yield instruction, so
    /// StopAllCoroutines cancels it too.
    /// </summary>
    public void DoWithDelay(YieldInstruction delay, Action action)
    {
        StartCoroutine(Do(delay, action));
    }
    IEnumerator Do(YieldInstruction delay, Action action)
    {
        yield return delay;
        action();
    }
}
