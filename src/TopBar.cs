/*
 * Top bar showing the user's coins, level and status; other code reaches it through the tag-based
 * Instance. Coin changes either land at once through RefreshCoins, or count up with an iTween
 * value tween that calls IncrementCoins and then RefreshCoinLabel by name. Meanwhile a fade-in,
 * delay and fade-out chain highlights the coin field. A coroutine polls the level every 0.2
 * seconds, and Update hides the blink once its play ends. Label writes go through
 * Loom.DispatchToMainThread.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TopBar : MonoBehaviour
{
	/// <summary>
	/// Duration in seconds of each highlight fade, in and out.
	/// </summary>
	private float highlightBonusSpeed = 0.1f;

	public UILabel CoinLabel;
	public UISprite CoinsFieldHighlight;
	public UILabel LevelLabel;
	public StatusButton StatusButton;
	public GameObject CumulativeBonusCoin;
	
	public UI2DSpriteAnimation BlinkAnimation;

	//level
	private long userLevel = 0;
	/// <summary>
	/// Set while a highlight is showing, so ShowCoinsFieldHighlight ignores calls until
	/// EndCoinsFieldHighlight clears it.
	/// </summary>
	private bool isRefreshedCoins = false;
	private float highlightBonusDelayTime = 0f;

	void Start ()
	{
		userLevel = UnitySlot.User.Level;

		LevelLabel.text = string.Format ("{0} уровень", UnitySlot.User.Level);

		CumulativeBonusCoin.SetActive (false);

		RefreshCoinLabel ();		

		StartCoroutine (UpdateTopBar());		
	}

	private static TopBar instance;
	
	/// <summary>
	/// Found by the TopBar tag on first use and cached; returns null when no tagged object carrying
	/// a TopBar exists.
	/// </summary>
	public static TopBar Instance
	{
		get
		{
			if (instance == null)
			{
				GameObject go = GameObject.FindGameObjectWithTag ("TopBar");
				if (go != null) 
				{
					instance = go.GetComponent<TopBar>();
				}
			}
			
			return instance;
		}
	}

	private bool isBlinkPlaying;
	private void Update()
	{
		// Hides the blink once it has been shown and the animation reports it is no longer
		// playing.
		if (isBlinkPlaying && !BlinkAnimation.isPlaying) 
		{
			HideBlink ();
		}
	}

	private IEnumerator UpdateTopBar()
	{
		// Runs for the life of the component; the level label is rewritten only when the level
		// differs from the cached value.
		while (true)
		{
			yield return new WaitForSeconds(0.2f);
			
			if (userLevel != UnitySlot.User.Level)
			{
				userLevel = UnitySlot.User.Level;
				
				RefreshLevel ();
			}		
		}
	}
	
	public void RefreshCoinsWithAnimate (long oldCoins, long newCoins, float FillTime = 0.5f)
	{
		// Small changes animate faster: 1000 to 1050 coins is a difference of 50, so FillTime
		// becomes 0.15; 1000 to 5000 keeps the default 0.5.
		if(100f > Mathf.Abs(oldCoins - newCoins))
		{
			FillTime = 0.15f;
		}

		// A fill time under 0.1 seconds, or a balance already equal to TempUserBalance, skips the
		// animation and sets the coins directly.
		if (Math.Abs (FillTime) < 0.1f || Core.Server.SessionData.Instance.TempUserBalance.Equals(UnitySlot.User.Coins)) 
		{
			RefreshCoins (newCoins);
			return;
		}

		// User.Coins takes the final value at once; only the label counts up through the tween.
		if (oldCoins != newCoins && UnitySlot.User.Coins != newCoins) 
		{
			UnitySlot.User.Coins = newCoins;
			
			LogUtil.D (this, "Increment coins old:" + oldCoins + " new:" + newCoins);

			ShowCoinsFieldHighlight (FillTime);
			
			if (gameObject != null)
			{
				iTween.ValueTo (gameObject, iTween.Hash ("from", (double)oldCoins, "to", (double)newCoins, 
				                                         "time", FillTime, "onupdate", "IncrementCoins", 
				                                         "oncomplete", "RefreshCoinLabel"));
			}
		}
	}

	public void StopRefreshCoinsWithAnimate()
	{
		if (gameObject != null) 
		{
			iTween.Stop (gameObject);
		}
	}

	public void ShowCoinsFieldHighlight (float delayTime)
	{
		if (!isRefreshedCoins && CoinsFieldHighlight != null) 
		{
			highlightBonusDelayTime = delayTime;
			isRefreshedCoins = true;
			CoinsFieldHighlight.enabled = true;
			CoinsFieldHighlight.alpha = 0.0f;
			// Fades the highlight in; its finish starts the delay that leads to the fade-out.
			TweenAlpha tweenAlpha = TweenAlpha.Begin (CoinsFieldHighlight.gameObject, highlightBonusSpeed, 1f);
			PlayRefreshCoinsSound();
			tweenAlpha.AddOnFinished (DelayCoinsFieldHighlight);
		}
	}

	private void PlayRefreshCoinsSound()
	{
		if (gameObject.GetComponent<AudioController> () != null) {
			// The sound needs an AudioController on this object and is skipped in the slotMenu
			// scene.
			if(SceneManager.GetActiveScene().name != "slotMenu")
				gameObject.GetComponent<AudioController> ().Play ();
		}
	}

	private void DelayCoinsFieldHighlight ()
	{
				StartCoroutine (WaitAndInvokeAction.Instance.WaitAndInvoke (delegate {
						HideCoinsFieldHighlight ();
				}, highlightBonusDelayTime));
	}

	private void HideCoinsFieldHighlight ()
	{
		if (CoinsFieldHighlight != null) 
		{
			TweenAlpha tweenAlpha = TweenAlpha.Begin (CoinsFieldHighlight.gameObject, highlightBonusSpeed, 0f);
			tweenAlpha.AddOnFinished (EndCoinsFieldHighlight);
		}
	}

	private void EndCoinsFieldHighlight ()
	{
		if (CoinsFieldHighlight != null) {
			isRefreshedCoins = false;
			// Removing the tween component means the next highlight starts with a new TweenAlpha.
			Destroy (CoinsFieldHighlight.GetComponent<TweenAlpha> ());
			CoinsFieldHighlight.enabled = false;
			CoinsFieldHighlight.alpha = 0.0f;
		}
	}

	public void BlinkCumulativeBonusCoin ()
	{
		CumulativeBonusCoin.SetActive (true);
				// Hides the coin again after WaitAndInvoke's delay.
				StartCoroutine (WaitAndInvokeAction.Instance.WaitAndInvoke (delegate {
			CumulativeBonusCoin.SetActive (false);
				}));
	}
	
	public void RefreshCoins(long coins)
	{
		Loom.DispatchToMainThread(() =>
		                                              {
			// Only an increase highlights the field, with no hold before it fades out.
			if(coins > UnitySlot.User.Coins)
				ShowCoinsFieldHighlight (0f) ;

			UnitySlot.User.Coins = coins;
			
			RefreshCoinLabel ();
		});
	}
	
	private void IncrementCoins(double incrementedCoins)
	{
		Loom.DispatchToMainThread(() =>
		                                              {
			// Tween values are fractional, so they are rounded to whole coins before display.
			double round = Math.Round(incrementedCoins, 0);
			CoinLabel.text = FormatUserCoins (round);
		});
	}
	
	public void Refresh()
	{
		RefreshCoinLabel();
		RefreshLevel ();
		RefreshStatus ();
	}
	
	private void RefreshLevel()
	{
		Loom.DispatchToMainThread(() =>
		                                              {
			LevelLabel.text = string.Format ("{0} уровень", UnitySlot.User.Level);
		});
	}

	public void RefreshBonusCoinLabel()
	{
		Loom.DispatchToMainThread(() =>
		                                              {
			CoinLabel.text = FormatUserCoins (UnitySlot.User.Coins);			
			PlayRefreshCoinsSound ();
		});
	}
	
	public void RefreshCoinLabel()
	{
		Loom.DispatchToMainThread(() =>
		                                              {
			CoinLabel.text = FormatUserCoins (UnitySlot.User.Coins);
		});
	}
	
	public void RefreshStatus()
	{
		Loom.DispatchToMainThread(() =>
		                                              {
			if(StatusButton != null)
			{
				StatusButton.SetStatusIcon ();
				StatusButton.CurrentStatus = UnitySlot.User.CurrentStatus;
			}
		});
	}
	
	private string FormatUserCoins(double coins)
	{
		// Zero coins show the bankrupt text instead of a number.
		return coins.Equals(0) ? "Банкрот" : StringUtil.FormatMoney (coins);
	}

	public void ShowBlink (bool isLoop = false)
	{
		if (BlinkAnimation != null)
		{
			BlinkAnimation.transform.gameObject.SetActive (true);
			BlinkAnimation.enabled = true;
			// Looping is set per call; BankruptCoin asks for a loop while the balance is zero.
			BlinkAnimation.loop = isLoop;
			BlinkAnimation.ResetToBeginning ();
			BlinkAnimation.Play ();
			isBlinkPlaying = true;
		}
	}

	public void HideBlink ()
	{
		if (BlinkAnimation != null)
		{
						BlinkAnimation.transform.gameObject.SetActive (false);
						isBlinkPlaying = false;
				} 
	}
}
