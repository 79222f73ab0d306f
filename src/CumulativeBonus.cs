/*
 * Runs the timed cumulative bonus: a millisecond countdown, a step counter up to MAX_STEP shown as
 * level sprites, and a collect flow. At the top step the collect flow opens the wheel-of-fortune
 * popup; below it, it plays a label animation and flies coins into the top bar. FixedUpdate drives
 * both the once-a-second countdown and coin spawning. Values for the next cycle are stashed with
 * SetTempCumulativeBonusValue and applied through SetCumulativeBonus only when the last coin lands
 * (AddCoins) or BonusComplete is called; either way StartTimer then runs again.
 * CumulativeBonusCoin instances report their arrival back through the static Instance.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Server;
using Core.Utils;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnitySlot;
using UnitySlot.Monobeh;
using Random = UnityEngine.Random;

public class CumulativeBonus : MonoBehaviour
{
    const int MAX_STEP = 5;

    const string SUPER_BONUS = "super";
    const string MEGA_BONUS = "mega";

    const long TIME_TO_GET_WHEEL_OF_FORTUNE = 30*1000;//30 секунд

    public List<GameObject> BonusLevelSpriteList;
	public GameObject GetBonusButton;
	public GameObject GetMegaBonusButton;
	public GameObject FlyingCoinFinishObject;
	public GameObject FlyingCoin;
	public float CreateFlyingCoinDelay;
	public GameObject TimerLabel;
	public int NumCoins;
    public GameObject BonusLabelAnimation;
    public GameObject AnimatedBackground;
    public UILabel BonusLabel;

    int timeStep = 1000;
    private bool isStartTimer;
    /// <summary>
    /// Time.time of the last countdown tick or coin spawn; both paths share it and each resets it
    /// when it fires.
    /// </summary>
    private float delayTime;
    private float tbCumulativeCoinDelayTime;
    private bool isBonusLabelAnimationComplete;
    private UILabel BonusTimer;
    private long currentStep;
    /// <summary>
    /// Milliseconds until the bonus can be taken; UpdateTimer may push it briefly below zero before
    /// StartTimer switches to the ready state.
    /// </summary>
    private long remainingTime;
    private long sum;
    private long startCoins;
    /// <summary>
    /// coinsStep counts coins that have landed, createdFlyCoinsNum counts coins spawned (plus the
    /// one extra call that stops spawning).
    /// </summary>
    private int coinsStep;
    private int createdFlyCoinsNum;
    private AudioController audioController;
    private bool isGetBonus;

    /// <summary>
    /// Next cycle's step, time and sum, applied only by EndAddCoinsAnimation or BonusComplete.
    /// </summary>
    long tempCurrentStep;
    long tempRemainingTime;
    long tempSum;

    bool IsGetWheel;

    public static CumulativeBonus Instance { get; set; }

    void Awake()
    {
        // Keeps the first instance as the singleton; later copies leave Instance unchanged.
        if (Instance == null && gameObject.GetComponent<CumulativeBonus>() != null)
            Instance = gameObject.GetComponent<CumulativeBonus>();
    }
	
	void Start ()
	{
		delayTime = Time.time;
		BonusTimer = TimerLabel.GetComponent<UILabel>();
		audioController = gameObject.GetComponent<AudioController>();
	}
	
	void FixedUpdate ()
	{
        UpdateTimer();

        // Spawns one coin per CreateFlyingCoinDelay seconds, only after GetBonus set isGetBonus
        // and the label animation callback has fired.
        if (Time.time - delayTime >= CreateFlyingCoinDelay && isGetBonus && isBonusLabelAnimationComplete)
		{
            LogUtil.D(this, "CreateCoin START");
            delayTime = Time.time;
			CreateCoin();
		}
	}

    string GetFormattedTime(long time)
    {
        // For example 3,725,000 ms gives 01:02:05; TimeSpan.Hours excludes whole days, so
        // 90,000,000 ms (25 h) shows 01:00:00.
        TimeSpan tSpan = TimeSpan.FromMilliseconds(time);
        return string.Format("{0:00}:{1:00}:{2:00}", tSpan.Hours, tSpan.Minutes, tSpan.Seconds);
    }

    void UpdateTimer()
    {
        // IsGetWheel keeps this to one request per payout cycle; SetStartValue clears it when a
        // bonus below the top step is taken.
        if (TIME_TO_GET_WHEEL_OF_FORTUNE > remainingTime && currentStep == MAX_STEP && !IsGetWheel)
        {
            IsGetWheel = true;
            ServerHelper.GetWheelOfFortune();
        }
        // Ticks once per second while the countdown runs, subtracting timeStep (1000 ms) each
        // time.
        if (isStartTimer && Time.time - delayTime >= 1)
        {
            delayTime = Time.time;
            remainingTime -= timeStep;
            if (remainingTime >= 0)
            {
                BonusTimer.text = GetFormattedTime(remainingTime);
            }
            else
            {
                // Reached once the count passes below zero; StartTimer then sees no time left and
                // switches to the ready state.
                StartTimer();
               
            }
        }
        
    }

    public void StartTimer()
    {
        LogUtil.D(this, "StartTimer");
        // With time left, every collect button is hidden and the countdown shown; otherwise the
        // countdown stops, the one button that fits the step is shown and the animated background
        // turned on.
        if (remainingTime > 0)
        {
            BonusTimer.text = GetFormattedTime(remainingTime);
            SetAllBonusButtonsState(false);
            TimerLabel.SetActive(true);
            isStartTimer = true;
        }
        else
        {
            isStartTimer = false;
			SetAllBonusButtonsState (true);
			SessionData.Instance.IsShowAdColonyBeforeCumulativeBonus = false;
            AnimatedBackground.SetActive(true);
            TimerLabel.SetActive(false);
        }
		// Runs in both branches so the sprites and label always follow the current step.
		UpdateBonusLevel();
        SetBonusLabelText();
    }

	void SetAllBonusButtonsState (bool state)
	{
		// At MAX_STEP only the mega button can show; below it only the normal one, e.g. step 3
		// with state true shows GetBonusButton and hides GetMegaBonusButton.
		if (currentStep == MAX_STEP) {
			SetBonusButtonState (GetMegaBonusButton, state);
			SetBonusButtonState (GetBonusButton, false);
		} else {
			SetBonusButtonState (GetMegaBonusButton, false);
			SetBonusButtonState (GetBonusButton, state);
		}
	}

    public void SetBonusButtonState (GameObject button, bool state)
    {
        if (button != null)
        {
            // Showing also re-enables the collider that GetBonus switches off and snaps the NGUI
            // button straight back to Normal; hiding leaves the collider as it is.
            if (state)
            {
                button.gameObject.SetActive (true);
                SetBonusButtonColliderState (button, true);
                button.GetComponent<UIButton>().SetState(UIButtonColor.State.Normal, true);  
            }
            else
            {
                button.gameObject.SetActive (false);
            }
        }
    }

    void SetBonusButtonColliderState (GameObject button, bool state)
    {
        if (button != null)
        {
            if (button.GetComponent<BoxCollider>() != null)
                button.GetComponent<BoxCollider>().enabled = state;
        }
    }

	void UpdateBonusLevel ()
	{
		for (int i = 0; i < BonusLevelSpriteList.Count; i++) {
			// The first currentStep sprites light up: with step 3 and five sprites, indices 0–2
			// are shown and 3–4 hidden.
			if (i < currentStep) {
				BonusLevelSpriteList [i].SetActive (true);
			} else {
				BonusLevelSpriteList [i].SetActive (false);
			}			
		}
	}

    void SetBonusLabelText ()
    {
        if (BonusLabel != null)
        {
            if (currentStep == MAX_STEP)
            {
                BonusLabel.text = "МЕГА БОНУС";
            }
            else
            {
                BonusLabel.text = "СУПЕР БОНУС";
            }
        }
    }

	public void AddCoins()
    {
		// Called once per landed coin. The last of NumCoins coins sets the exact final balance
		// startCoins + sum, which makes up any remainder left by the per-coin share, and then
		// applies the stashed values.
		if (coinsStep == NumCoins-1) {
            TopBar.Instance.RefreshCoins(Convert.ToInt64(startCoins + sum)); 
            EndAddCoinsAnimation();
        } else {
            // Intermediate coins show User.Coins plus one share from GetSumStep.
            TopBar.Instance.RefreshCoins (GetSumStep ());
        }

        TopBar.Instance.BlinkCumulativeBonusCoin();

        coinsStep++;
	}

    void EndAddCoinsAnimation ()
    {
        SetCumulativeBonus(tempCurrentStep, tempRemainingTime, tempSum);
        ShowEnableNotificationPopup();
    }

     void ShowEnableNotificationPopup()
    {
        long CumulativeBonusObtainCount = GamePrefs.GetLong("CumulativeBonusObtainCount");
        long BonusNotificationLastShowCount = GamePrefs.GetLong("BonusNotificationLastShowCount");


        // Prompts only while notifications are off. If the player has already changed the setting,
        // it waits for at least 10 bonuses since the last prompt (count 25 and last 14 gives 11,
        // so it shows); otherwise it prompts after every bonus. Each prompt records the current
        // count.
        if (!SessionData.Instance.IsShowNotification)
        {
            if (SessionData.Instance.IsNotificationSettingChanged)
            {
                if ((CumulativeBonusObtainCount - BonusNotificationLastShowCount) >= 10)
                {
                    PopupManager.Open("EnableBonusNotification");
                    GamePrefs.Add("BonusNotificationLastShowCount", CumulativeBonusObtainCount);
                }
            }
            else
            {
                PopupManager.Open("EnableBonusNotification");
                GamePrefs.Add("BonusNotificationLastShowCount", CumulativeBonusObtainCount);
            }
        }
    }

    public void ScheduleNotification(long step, long remainingTime)
    {
        if (SessionData.Instance.IsShowNotification) {
            // Converts milliseconds to whole seconds, e.g. 90,500 becomes 90; zero or negative
            // time schedules at 0.
            NotificationCenter.Instance.ScheduleFunCumulative(remainingTime > 0 ? remainingTime / 1000 : 0, step);
        }
    }

    public void ScheduleNotification()
    {
        if (SessionData.Instance.IsShowNotification)
        {
            NotificationCenter.Instance.ScheduleFunCumulative(remainingTime > 0 ? remainingTime / 1000 : 0, currentStep);
        }
    }

    long GetSumStep()
    {
        // sum / NumCoins is integer division on long, so Mathf.Round has nothing left to round:
        // sum 1000 with NumCoins 3 gives 333 per coin, and the last coin in AddCoins supplies the
        // remaining 1.
        return User.Coins + Convert.ToInt64(Mathf.Round(sum / NumCoins));
    }

	public void SetCurrentStep (long currentStep)
	{
		this.currentStep = currentStep;
	}

	public long GetCurrentStep ()
	{
		return currentStep;
	}

	public void SetRemainingTime (long remainingTime)
	{
	    // Negative inputs are stored as 0, which StartTimer treats as ready.
	    if (remainingTime < 0)
	    {
	        remainingTime = 0;
	    }
		this.remainingTime = remainingTime;
	}

	public void SetSum (long sum)
	{
		this.sum = sum;
	}

	void SetStartValue ()
	{
		coinsStep = 0;
		createdFlyCoinsNum = 0;
		// startCoins is the base of the final balance set in AddCoins, so this must be captured
		// before any coin lands.
		startCoins = User.Coins;
        isBonusLabelAnimationComplete = false;
        IsGetWheel = currentStep == MAX_STEP;
	}

	void CreateCoin ()
	{
        LogUtil.D(this, "CreateCoin");
        // Spawns up to NumCoins coins at the collect button, parented under the TopBarPanel object
        // and drawn at depth 1000; the call after the last spawn clears isGetBonus, which stops
        // FixedUpdate calling again.
        if (createdFlyCoinsNum < NumCoins)
		{
            audioController.Play();

			GameObject coin = NGUITools.AddChild (GameObject.Find ("TopBarPanel"), FlyingCoin);
            coin.GetComponent<UI2DSprite>().depth = 1000;
			coin.transform.position = GetBonusButton.transform.position;
		}
        else {
            isGetBonus = false;
        }
		createdFlyCoinsNum++;
	}

	public void SetCumulativeBonus (long step, long remainingTime, long sum)
	{
		SetCurrentStep (step);
		SetRemainingTime (remainingTime);
        SetSum (sum);
		StartTimer();
	    GamePrefs.Add("funCumulativeBonus", (int) sum);
	}

    public void SetTempCumulativeBonusValue(long step, long remainingTime, long sum)
    {
        // Held back so the countdown and step on screen stay unchanged while coins fly.
        this.tempCurrentStep = step;
        this.tempRemainingTime = remainingTime;
        this.tempSum = sum;
    }

    public void BonusComplete()
    {
        SetCumulativeBonus(this.tempCurrentStep, this.tempRemainingTime, this.tempSum);
    }

    public void BonusLabelAnimationComplete()
    {
        isBonusLabelAnimationComplete = true;
    }

    void LogEvent()
    {
        var type = SUPER_BONUS;

        // At MAX_STEP the event is reported as mega, otherwise super; the sum is also reported as
        // a resource source.
        if(this.currentStep == MAX_STEP)
        {
            type = MEGA_BONUS;

        }
        EventTracker.BonusCollected(type);
        EventTracker.ResourceFlowEvent(ResourceFlowType.Source, sum, "loyaltybonus", "loyaltybonus");
    }

    public void GetBonus()
    {
        // Runs first so the counters and startCoins are set before any coin can land.
        SetStartValue();
        if (currentStep == MAX_STEP) {
            // Disabling only the collider blocks a second tap while the button stays visible;
            // SetBonusButtonState re-enables it later.
            SetBonusButtonColliderState(GetMegaBonusButton, false);
            PopupManager.Open("WheelOfFortune");
        } else {
            SetBonusButtonColliderState(GetBonusButton, false);
            ServerHelper.GetCumulativeBonus(null, null, true);
            // The callback sets isBonusLabelAnimationComplete, which together with isGetBonus lets
            // FixedUpdate start spawning coins.
            BonusAnimation.Instance.StartLabelAnimation((int)sum, () => {
                BonusLabelAnimationComplete();
            });
            isGetBonus = true;
        }
        LogEvent();
        // This count feeds the ten-bonus spacing in ShowEnableNotificationPopup.
        long CumulativeBonusObtainCount = GamePrefs.GetLong("CumulativeBonusObtainCount");
        GamePrefs.Add("CumulativeBonusObtainCount", CumulativeBonusObtainCount + 1);
    }

    public void StopBonusAnimation()
    {
        // Aborts a collect: stops spawning, marks the label finished, destroys the label animation
        // and every coin in flight, closes the wheel popup and reruns StartTimer. Since coins are
        // destroyed before landing, AddCoins never reaches its last coin here and the stashed
        // values stay unapplied.
        isGetBonus = false;
        BonusLabelAnimationComplete();
        BonusAnimation.Instance.DestroyAnimation();
        CumulativeBonusCoin [] coins = FindObjectsOfType(typeof(CumulativeBonusCoin)) as CumulativeBonusCoin[];
        foreach (var coin in coins)
        {
            coin.DestroyCoin();
        }
        PopupManager.Close("WheelOfFortune");
        StartTimer();
    }
}
