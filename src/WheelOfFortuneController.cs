/*
 * Runs the wheel-of-fortune popup. Start writes reward amounts onto the sector labels and plays
 * the show animations. StartPlay spins the Basis and Blick wheels and asks the server for the
 * bonus. On success StopPlay tells Basis to stop on the sector showing the session's reward; on
 * failure the popup closes. Update then waits for Basis to stop, and a chain of callbacks runs the
 * win flash fade-in and fade-out, the hide animations and, a second later, the win-sum view.
 */
using System;
using System.Collections.Generic;
using Core;
using Core.Server;
using UnityEngine;

public class WheelOfFortuneController : MonoBehaviour
{
    public UIPanel RotatePanel;
    public RotateWheel Basis;
    public RotateWheel Blick;
    public GameObject MainPanel;
    public GameObject WinSumAnimation;
    public UIButton PlayButton;
    public UI2DSprite Arrow;
	public UI2DSpriteAnimation MegaBonusLabel;
    public List<UILabel> RewardLabelList;
    public UI2DSprite WinFlash;
    public double TempPosition = 6;
    private bool IsStartAnimation;
    private List<double> BetList = new List<double>();
    private AudioController audioController;
    private float DifferentAngle = 90f;
    /// <summary>
    /// This is the BetList index that receives the largest reward, so RewardLabelList needs at
    /// least 14 labels.
    /// </summary>
    private int WhiteSectorPosition = 13;

    void Start ()
    {
        FillRewardLabelList();
        ShowWheel();
        iTween.RotateTo(Blick.gameObject, iTween.Hash("rotation", new Vector3(0, 0, 10), "easetype", "easeOutQuad", "time", 1f, "oncomplete", "SetStartValue"));
        if (gameObject.GetComponent<AudioController>() != null)
        {
            audioController = gameObject.GetComponent<AudioController>();
        }
    }

    private void ShowWheel()
    {
        if (Blick != null)
        {
            Blick.gameObject.SetActive(false);
        }
        if (RotatePanel != null && PlayButton != null)
        {
            var panelAnimator = RotatePanel.gameObject.GetComponent<Animator>();
            var buttonAnimator = PlayButton.gameObject.GetComponent<Animator>();

            panelAnimator.Play("ShowPanelAnimation");
            buttonAnimator.Play("ShowButtonAnimation");
            AfterShowingAnimation();
            MegaBonusLabelAnimation();
        }
    }

    private void MegaBonusLabelAnimation()
    {
        if (MegaBonusLabel != null)
        {
			MegaBonusLabel.Play();

			// The method reschedules itself, so the label replays every 4 s.
			StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => MegaBonusLabelAnimation(), 4));
        }
    }

    private void AfterShowingAnimation()
    {
        StartAnimateArrow();
    }

    private void StartAnimateArrow()
    {
        var arrowAnimator = Arrow.gameObject.GetComponent<Animator>();
        arrowAnimator.Play("ArrowShowAnimation");
    }

    private void HideWheel()
    {
        Debug.Log("HIDE WHEEL");
        if (RotatePanel != null && PlayButton != null)
        {
            Destroy(WinFlash.GetComponent<TweenAlpha>());
            var panelAnimator = RotatePanel.gameObject.GetComponent<Animator>();
            var buttonAnimator = PlayButton.gameObject.GetComponent<Animator>();

            panelAnimator.Play("RotatePanelHideAnimation");
            buttonAnimator.Play("HideButtonAnimation");
            StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => WinSumAnimate(), 1f));
        }
    }

    private void WinSumAnimate()
    {
        Debug.Log("WIN SUM ANIMATE");
        WinSumAnimation.SetActive(true);
        MainPanel.SetActive(false);
    }

    void Update()
    {
        if (IsStartAnimation)
        {
            // Basis reads as stopped once its final tween has finished and reset its flags;
            // clearing IsStartAnimation makes this run once per spin.
            if (Basis.IsAnimatedStopped())
            {
                IsStartAnimation = false;
                CumulativeBonus.Instance.ScheduleNotification();
                ShowWinFlash();
            }
        }
    }

    private void ShowWinFlash()
    {
        // Fades WinFlash to full alpha over 1 s. Each finished fade starts the next step: first
        // HideWinFlash, then HideWheel.
        var alpha = TweenAlpha.Begin(WinFlash.gameObject, 1f, 1f);
        alpha.AddOnFinished(HideWinFlash);
        if (audioController != null)
        {
            audioController.Play();
        }
    }

    private void HideWinFlash()
    {
        Debug.Log("HideWinFlash");
        var alpha = TweenAlpha.Begin(WinFlash.gameObject, 1f, 0f);
        alpha.AddOnFinished(HideWheel);
    }

    private float GetWinAngle(double winBet)
    {
        foreach (var label in RewardLabelList)
        {
            // Labels are matched by formatted text, so the first label showing the amount wins; if
            // none matches, the angle is 0.
            if (label.text.Equals(StringUtil.FormatMoney(winBet)))
            {
                float ang = label.transform.localEulerAngles.z;
                // Converts a label's angle into a wheel angle measured from 270. A label at 90
                // gives 180, and one at 300 gives 630 - 300 = 330.
                if (ang <= 270)
                {
                    ang = 270 - ang;
                }
                else
                {
                    ang = (360 - ang) + 270;
                }

                return ang;
            }
        }
        return 0;
    }

    private void FillRewardLabelList()
    {
        int position = 0;
        SetBetList();
        if (BetList != null && BetList.Count > 0)
        {
            foreach (var label in RewardLabelList)
            {
                // Wraps back to the first bet if there are more labels than bets.
                if (position > BetList.Count - 1)
                {
                    position = 0;
                }
                var bet = BetList[position];
                label.text = StringUtil.FormatMoney(bet);
                position++;
            }
        }
    }

    private void SetBetList()
    {
        int betPosition = 0;
        double maxSum = GetMaxWheelValue();
        if (SessionData.Instance.WheelOfFortuneItems != null && SessionData.Instance.WheelOfFortuneItems.Count > 0)
        {
            // Cycles through the session items to fill one bet per label, letting the largest
            // value in only once. With items 100, 500 and 1000, the list runs 100, 500, 1000, 100,
            // 500, 100, 500 and so on.
            while (BetList.Count < RewardLabelList.Count)
            {
                if (BetList.Contains(maxSum) && GetBetValue(betPosition) == maxSum)
                {
                    betPosition++;
                }
                else
                {
                    BetList.Add(GetBetValue(betPosition));
                    betPosition++;
                }
            }
            // Swaps the single largest value into WhiteSectorPosition. In the example above, index
            // 13 holds 500, so 500 moves to index 2 and 1000 moves to 13.
            BetList[BetList.IndexOf(maxSum)] = BetList[WhiteSectorPosition];
            BetList[WhiteSectorPosition] = maxSum;
        }
    }

    private double GetBetValue(int step)
    {
        double reward = 0;
        var list = SessionData.Instance.WheelOfFortuneItems;
        if (list != null && list.Count > 0)
        {
            if (step > list.Count - 1)
            {
                // Indexes past the end wrap around, e.g. step 7 with 5 items gives 2.
                step = step % list.Count;
            }
            reward = list[step];
        }

        return reward;
    }

    private double GetMaxWheelValue()
    {
        double maxValue = 0;

        if (SessionData.Instance.WheelOfFortuneItems != null && SessionData.Instance.WheelOfFortuneItems.Count > 0)
        {
            foreach (var wheelValue in SessionData.Instance.WheelOfFortuneItems)
            {
                // Starts from 0, so a list with no positive value gives 0.
                if (wheelValue > maxValue)
                {
                    maxValue = wheelValue;
                }
            }
        }

        return maxValue;
    }

    public void StartPlay()
    {
        IsStartAnimation = true;
        PlayButton.gameObject.GetComponent<Animator>().Play("Idle");
        PlayButton.gameObject.transform.localScale = new Vector3(1,1,1);
        PlayButton.isEnabled = false;
        Arrow.gameObject.SetActive(false);
        // Both server callbacks go through Loom.DispatchToMainThread. On success, after 1 s the
        // bonus is marked complete and the wheels are told to stop. On failure the bonus timer
        // restarts, the popup closes and a toast is shown.
        Loom.DispatchToMainThread(() =>
        {
			UnitySlot.ServerHelper.GetCumulativeBonus(() =>
				{
					Loom.DispatchToMainThread(() =>
					{
						StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
						{
							CumulativeBonus.Instance.BonusComplete();
							StopPlay();
						}, 1f));
					});
				}, () =>
				{
					Loom.DispatchToMainThread(() =>
					{
						CumulativeBonus.Instance.StartTimer();
						PopupManager.Close("WheelOfFortune");
						UnitySlot.PhoneUtils.ShowToast("Произошла ошибка соединения, попробуйте еще раз.");
					});
				});
        });

        Loom.DispatchToMainThread(() =>
        {
            if (Blick != null)
            {
                Blick.gameObject.SetActive(true);
                Blick.StartPlay();      
                Basis.StartPlay();
            }
        });

    }

    private void StopPlay()
    {
        // Only Basis gets a target angle; Blick keeps whatever WinAngle it already has, which
        // starts at 0.
        Basis.StopPlay(GetWinAngle(SessionData.Instance.FortuneWheelReward));
        Blick.StopPlay();
    }
}
