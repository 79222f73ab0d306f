using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core.Server;
using UnityEngine;
using UnitySlot;

/// <summary>
/// The slot engine on the object tagged "SlotMenuGameContainer". It takes the slot's buttons,
/// plays the spins and free spins against the server and drives the game's scripts by their
/// messages: SpinMessage, SpinStartMessage, StopReelMessage and SetIconMessage as each reel
/// stops, SpinCompleteMessage, WinSymbolsMessage, WinMessage for each win,
/// ShowWinLinesCompletedMessage, then BonusMessage and the bonus screen for a super game. A win
/// stays apart from the balance until it is taken, or risked in the double game.
/// </summary>
public class SlotController : MonoBehaviour
{
    public enum RiskSettings
    {
        RedBlack,
        FiveCards
    }

    private const string PreDesignedBonus = "preDesignedBonus";
    private const string BonusScreenTag = "BonusGameContainer";

    public RiskSettings doubleType;

    public UIButton spinButton;
    public UIButton linesButton;
    public UIButton betButton;
    public UIButton maxBetButton;
    public UIButton takeButton;
    public UIButton doubleButton;

    /// <summary>
    /// Seconds the reels spin at least, between two reels stopping, of a super game's intro before
    /// its screen opens, and between two rounds of autoplay.
    /// </summary>
    public float spinTime = 1f;
    public float reelStopDelay = 0.3f;
    public float bonusDelay = 3f;
    public float autoplayDelay = 0.5f;

    private readonly BetsList lastBets = new BetsList(10);
    private CurrentSlotInfo slot;
    private RiskController risk;
    private GameObject bonusScreen;
    private bool busy;
    private bool autoplay;
    private bool freeSpins;
    private bool freeSpinsEnded;
    private bool winPending;
    private bool riskDone;
    private bool inRisk;
    private bool riskWait;
    private bool inBonus;
    private bool synced;

    public SlotReelsManager SlotReelsManager { get; private set; }

    public SlotLinesManager SlotLinesManager { get; private set; }

    public int RiskStep { get; set; }

    private static SlotMenuInfoBar InfoBar
    {
        get { return CommonHelper.SlotMenuInfoBar; }
    }

    private static List<int> Bets
    {
        get
        {
            var bets = SessionData.Instance.Bets;
            return bets != null && bets.Count > 0 ? bets : new List<int> { 1 };
        }
    }

    void Awake()
    {
        SlotReelsManager = GetComponent<SlotReelsManager>();
        SlotLinesManager = GetComponent<SlotLinesManager>();
        lastBets.loadLastBets();
    }

    void Update()
    {
        if (slot == null)
        {
            var container = GameObject.FindGameObjectWithTag("SlotContainer");
            if (container == null)
            {
                return;
            }
            Init(container.GetComponent<CurrentSlotInfo>());
        }
        linesButton.isEnabled = betButton.isEnabled = maxBetButton.isEnabled = !busy;
        spinButton.isEnabled = !busy || (inRisk && !riskWait);
        takeButton.isEnabled = winPending && !riskWait && (!busy || inRisk);
        doubleButton.isEnabled = winPending && !busy && !riskDone;
    }

    /// <summary>
    /// Takes the slot that has loaded, once its scripts have started: a risk screen of its own
    /// shows only in the double game.
    /// </summary>
    private void Init(CurrentSlotInfo info)
    {
        slot = info;
        doubleType = info.doubleType;
        var game = GameState.CurrentGame;
        game.Clear();
        game.IsDone = true;
        GameState.FreeGame.Clear();
        game.ReelSymbols = Enumerable.Range(0, 15).Select(i => Random.Range(1, info.icons.Length + 1)).ToList();
        game.Bet = Bets.Contains(SessionData.Instance.DefaultBet) ? SessionData.Instance.DefaultBet : Bets[0];
        game.Lines = info.linesIndex.Length;
        SlotReelsManager.Init(info);
        foreach (var own in info.GetComponentsInChildren<RiskController>(true))
        {
            risk = own;
            RiskScreen.SetActive(false);
        }
        ShowBet();
        InfoBar.Win = 0;
        Broadcast("LinesMessage", 0);
    }

    #region Buttons

    /// <summary>
    /// The spin button, and the message that asks for a spin (NotEnoughMoney's continue); in the
    /// double game it takes the win first.
    /// </summary>
    public void SpinMessage()
    {
        if (inRisk && !riskWait)
        {
            Take();
        }
        if (slot != null && !busy)
        {
            StartCoroutine(Round());
        }
    }

    public void NextLines()
    {
        if (ChangeBet())
        {
            GameState.CurrentGame.Lines = GameState.CurrentGame.Lines % slot.linesIndex.Length + 1;
            ShowBet();
            Broadcast("LinesMessage", 1);
        }
    }

    public void NextBet()
    {
        if (ChangeBet())
        {
            var bets = Bets;
            GameState.CurrentGame.Bet = bets[(bets.IndexOf(GameState.CurrentGame.Bet) + 1) % bets.Count];
            ShowBet();
            Broadcast("BetMessage", GameState.CurrentGame.Bet);
        }
    }

    public void MaxBet()
    {
        if (ChangeBet())
        {
            GameState.CurrentGame.Lines = slot.linesIndex.Length;
            GameState.CurrentGame.Bet = Bets.Max();
            ShowBet();
            Broadcast("MaxBetMessage", GameState.CurrentGame.Bet);
        }
    }

    /// <summary>
    /// Turns autoplay on, starting a round, or off after the round in play.
    /// </summary>
    public void Autoplay()
    {
        if (autoplay)
        {
            autoplay = false;
        }
        else
        {
            AutoplayMessage();
        }
    }

    /// <summary>
    /// Takes the win into the balance, leaving the double game if it is on.
    /// </summary>
    public void Take()
    {
        if (riskWait || (busy && !inRisk))
        {
            return;
        }
        RiskGameEnded();
        TakeWin();
    }

    /// <summary>
    /// Opens the risk game of the slot's kind (its own if the slot has one) for the pending win.
    /// </summary>
    public void Double()
    {
        if (busy || !winPending || riskDone)
        {
            return;
        }
        risk = slot.GetComponentsInChildren<RiskController>(true).FirstOrDefault()
            ?? GetComponentsInChildren<RiskController>(true).First(r => r is FiveCardsRiskController == (doubleType == RiskSettings.FiveCards));
        busy = inRisk = true;
        Broadcast("DoubleMessage");
        StartCoroutine(EnterRisk());
    }

    public void ShowInfo()
    {
        slot.infoPage.SetActive(!slot.infoPage.activeSelf);
        Broadcast("ShowInfoMessage");
    }

    #endregion

    #region Messages

    public void AutoplayMessage()
    {
        autoplay = true;
        SessionData.Instance.IsAutoplayWasStopped = false;
        SpinMessage();
    }

    /// <summary>
    /// A popup stops autoplay; the resume button (SetAutoplayButton) can start it again.
    /// </summary>
    public void DisableAutoplayMessage()
    {
        if (autoplay)
        {
            autoplay = false;
            SessionData.Instance.IsAutoplayWasStopped = true;
        }
    }

    /// <summary>
    /// The bonus game has counted its win: back to the reels.
    /// </summary>
    public void BonusGameEnded()
    {
        if (!inBonus)
        {
            return;
        }
        bonusScreen.SetActive(false);
        slot.mainGame.SetActive(true);
        GameState.CurrentGame.CurrentSuperGames.Clear();
        InfoBar.Win = (ulong)GameState.CurrentGame.TotalWinScore;
        inBonus = false;
    }

    /// <summary>
    /// The double game is over (lost, at its limit, left or failed): back to the reels with what
    /// is left of the win.
    /// </summary>
    public void RiskGameEnded()
    {
        if (!inRisk)
        {
            return;
        }
        inRisk = riskWait = busy = false;
        RiskScreen.SetActive(false);
        SetActive(risk.mainGameContainer, true);
        slot.mainGame.SetActive(true);
        winPending = riskDone = GameState.CurrentGame.TotalWinScore > 0;
        if (!winPending)
        {
            TakeWin();
        }
    }

    /// <summary>
    /// True while a double result shows: no pick and no take until it is false again.
    /// </summary>
    public void RiskWait(bool wait)
    {
        riskWait = wait;
    }

    /// <summary>
    /// Gives the player the level, experience and status of the server's last answer (a higher
    /// level opens its popup through the experience bar), and with withBalance its balance too,
    /// less the level bonus that the popup adds.
    /// </summary>
    public void SetUserExperienceAndStatus(bool withBalance)
    {
        var session = SessionData.Instance;
        if (session.TempUserLevel > 0)
        {
            session.IsNewLevel |= session.TempUserLevel > User.Level;
            User.Level = session.TempUserLevel;
        }
        if (session.TempUserMaxExperience > 0)
        {
            User.Experience = session.TempUserExperience;
            User.MinExperience = session.TempUserMinExperience;
            User.MaxExperience = session.TempUserMaxExperience;
        }
        if (session.TempUserStatus != 0 && session.TempUserStatus != User.CurrentStatus)
        {
            session.IsNewStatus = true;
            User.CurrentStatus = session.TempUserStatus;
        }
        if (withBalance && synced)
        {
            SetCoins(session.TempUserBalance - session.NextLevelBonus, true);
        }
    }

    #endregion

    private IEnumerator Round()
    {
        busy = true;
        do
        {
            if (!freeSpins && !Pay())
            {
                break;
            }
            yield return StartCoroutine(Spin(freeSpins));
            if (GameState.CurrentGame.IsError)
            {
                autoplay = busy = false;
                yield break;
            }
            yield return StartCoroutine(SuperGame());
            SetUserExperienceAndStatus(false);
            winPending = GameState.CurrentGame.TotalWinScore > 0;
            if (autoplay && !freeSpins)
            {
                yield return new WaitForSeconds(autoplayDelay);
            }
        }
        while (freeSpins || autoplay);
        if (!winPending)
        {
            TakeWin();
        }
        busy = false;
    }

    /// <summary>
    /// Takes the last win and the bet of a paid spin; too little money opens NotEnoughMoney (once a
    /// launch) or, with no coins left, Bankrupt, through the special offer's rules. After
    /// a series of free spins that the server has ended, the game's count of them is closed.
    /// </summary>
    private bool Pay()
    {
        TakeWin();
        var total = (long)GameState.CurrentGame.Bet * GameState.CurrentGame.Lines;
        if (User.Coins < total)
        {
            autoplay = false;
            if (User.Coins <= 0)
            {
                SpecialOfferController.ShowBankruptPopup(true);
            }
            else
            {
                SpecialOfferController.ShowNotEnoughMoneyPopup();
            }
            return false;
        }
        if (freeSpinsEnded)
        {
            freeSpinsEnded = false;
            Broadcast("CloseFreeSpinMessage");
        }
        GameState.CurrentGame.Clear();
        SetCoins(User.Coins - total, false);
        lastBets.Add((int)total);
        InfoBar.Win = 0;
        return true;
    }

    private IEnumerator Spin(bool free)
    {
        var game = GameState.CurrentGame;
        var presentation = SlotLinesManager.Prepare();
        game.WinLines = new List<int>();
        game.WinLinesLength = new List<int>();
        game.LinesScore.Clear();
        GameState.FreeGame.ScatterScore = 0;
        Broadcast("SpinMessage");
        game.ClearLocal();
        SessionData.Instance.IsRequestSended = true;
        bool replied = false, last = false;
        if (free)
        {
            ServerHelper.FreeSpin(response => { replied = true; last = response.LastFreeSpin == 1; }, null);
        }
        else
        {
            ServerHelper.Spin(response => replied = true, null);
        }
        Broadcast("SpinStartMessage");
        SlotReelsManager.StartSpin();
        var stopTime = Time.time + spinTime;
        while (!game.IsDone && !(free && GameState.FreeGame.IsDone))
        {
            yield return null;
        }
        SessionData.Instance.IsRequestSended = false;
        game.IsDone = true;
        synced |= !game.IsError;
        while (Time.time < stopTime)
        {
            yield return null;
        }
        yield return StartCoroutine(SlotReelsManager.Stop(reelStopDelay));
        if (game.IsError)
        {
            Broadcast("ReturnFreeSpinValueBeforeDisconnect");
            if (free)
            {
                Broadcast("CloseFreeSpinMessage");
            }
            freeSpins = false;
            ServerHelper.GetUserData();
            yield break;
        }
        if (free && !replied)
        {
            InfoBar.Win += (ulong)GameState.FreeGame.Score;
            Broadcast("BonusSpinMessage");
        }
        freeSpins = free ? (replied ? !last : GameState.FreeGame.Lives > 0) : GameState.FreeGame.CurrentScatterGame != null;
        freeSpinsEnded |= free && !freeSpins;
        Broadcast("SpinCompleteMessage");
        yield return StartCoroutine(SlotLinesManager.Present(presentation, WMWinInfo.FromSpin(slot.linesIndex), slot.lineDelay));
        Broadcast("ShowWinLinesCompletedMessage");
        while (!game.IsDone)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The super game the spin started: BonusMessage, the intro, then the pre-designed steps from
    /// the answer, or the bonus screen until BonusGameEnded.
    /// </summary>
    private IEnumerator SuperGame()
    {
        var game = GameState.CurrentGame;
        if (game.CurrentSuperGames.Count == 0)
        {
            yield break;
        }
        Broadcast("BonusMessage");
        yield return new WaitForSeconds(bonusDelay);
        if (game.CurrentSuperGames[0].Keyword == PreDesignedBonus)
        {
            while (game.PreDesignedBonusData.Count > 0)
            {
                ServerHelper.ApplyNextPreDesignedData();
                InfoBar.Win += (ulong)GameState.FreeGame.Score;
                Broadcast("BonusSpinMessage");
                yield return new WaitForSeconds(slot.lineDelay);
            }
            game.CurrentSuperGames.Clear();
            yield break;
        }
        bonusScreen = FindBonusScreen();
        inBonus = true;
        slot.mainGame.SetActive(false);
        bonusScreen.SetActive(true);
        while (inBonus)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The slot's bonus screen (tagged BonusGameContainer, or its MainBonusController), else the
    /// scene's.
    /// </summary>
    private GameObject FindBonusScreen()
    {
        return slot.GetComponentsInChildren<Transform>(true).Concat(GetComponentsInChildren<Transform>(true))
            .First(t => t.gameObject.tag == BonusScreenTag || t.GetComponent<MainBonusController>() != null).gameObject;
    }

    private IEnumerator EnterRisk()
    {
        SetActive(risk.mainGameContainer, false);
        slot.mainGame.SetActive(false);
        RiskScreen.SetActive(true);
        yield return null;
        risk.InitScene();
    }

    private GameObject RiskScreen
    {
        get { return risk.doubleGameContainer != null ? risk.doubleGameContainer : risk.gameObject; }
    }

    private bool ChangeBet()
    {
        if (busy || slot == null)
        {
            return false;
        }
        TakeWin();
        return true;
    }

    private void TakeWin()
    {
        winPending = riskDone = false;
        GameState.CurrentGame.TotalWinScore = 0;
        SetUserExperienceAndStatus(true);
    }

    private void ShowBet()
    {
        InfoBar.Bet = GameState.CurrentGame.Bet;
        InfoBar.Lines = GameState.CurrentGame.Lines;
    }

    private static void SetCoins(long coins, bool animate)
    {
        var topBar = TopBar.Instance;
        if (topBar == null)
        {
            User.Coins = coins;
        }
        else if (animate)
        {
            topBar.RefreshCoinsWithAnimate(User.Coins, coins);
        }
        else
        {
            topBar.RefreshCoins(coins);
        }
    }

    private static void SetActive(GameObject target, bool active)
    {
        if (target != null)
        {
            target.SetActive(active);
        }
    }

    private void Broadcast(string message, object argument = null)
    {
        BroadcastMessage(message, argument, SendMessageOptions.DontRequireReceiver);
    }
}
