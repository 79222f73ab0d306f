/*
 * Animates the fortune-wheel win display in three tween steps. First the labels and sprite fade in
 * and grow from zero, then they settle, then they fly up, shrink and fade out. Each step starts
 * from the finished callback of the WinSumLabel scale tween, after the labels' old tweens are
 * removed. At the end the reward is added to the top bar's coin display and reset to zero, and
 * WheelOfFortune is closed.
 */
using Core.Server;
using UnitySlot;
using UnityEngine;

public class WinSumAnimate : MonoBehaviour
{
	public UI2DSprite WinSpriteAnimate;
	public UILabel WinLabel;
	public UILabel WinSumLabel;

	// seconds
	private float firstStepSpeed = 0.3f;
	private float secondStepSpeed = 0.3f;
	private float thirdStepSpeed = 0.5f;

	private void Start()
	{
		// Start values must be set before step 1 so the tweens grow from zero scale and alpha.
		SetStartValue();
		AnimateStep1();	
		WinSumLabel.text = StringUtil.FormatMoney(SessionData.Instance.FortuneWheelReward, false);
	}

	private void AnimateStep1()
	{
		Debug.Log("Animate Step 1");
		TweenAlpha.Begin(WinLabel.gameObject, firstStepSpeed, 1);
		TweenAlpha.Begin(WinSumLabel.gameObject, firstStepSpeed, 1);
		TweenAlpha.Begin(WinSpriteAnimate.gameObject, firstStepSpeed, 1);
		TweenPosition.Begin(WinLabel.gameObject, firstStepSpeed, new Vector3(9, 40, 0));
		TweenPosition.Begin(WinSumLabel.gameObject, firstStepSpeed, new Vector3(9, -14, 0));
		TweenScale.Begin(WinLabel.gameObject, firstStepSpeed, new Vector3(1.22f, 1.22f, 0));
		TweenScale.Begin(WinSpriteAnimate.gameObject, firstStepSpeed, new Vector3(1f, 1f, 0));
		TweenScale tween = TweenScale.Begin(WinSumLabel.gameObject, firstStepSpeed, new Vector3(1.29f, 1.29f, 0));
		// Only the WinSumLabel scale tween drives the chain. All step 1 tweens share the same 0.3
		// second duration, so they end together.
		tween.AddOnFinished(AnimateStep2);
	}

	private void AnimateStep2()
	{
		Debug.Log("Animate Step 2");
		// Only the labels' tweens are removed; the sprite keeps its earlier tween components.
		DestroyAllTween();

		TweenPosition.Begin(WinLabel.gameObject, secondStepSpeed, new Vector3(9, +49, 0));
		TweenPosition.Begin(WinSumLabel.gameObject, secondStepSpeed, new Vector3(9, -27.5f, 0));
		TweenScale.Begin(WinLabel.gameObject, secondStepSpeed, new Vector3(1f, 1f, 1f));
		TweenScale tween = TweenScale.Begin(WinSumLabel.gameObject, secondStepSpeed, new Vector3(1f, 1f, 0));
		tween.AddOnFinished(AnimateStep3);
	}

	private void AnimateStep3()
	{
		Debug.Log("Animate Step 3");
		DestroyAllTween();
		StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
			{
				// WinLabel fades out in half the step time, 0.25 seconds against 0.5 for the
				// others.
				TweenAlpha.Begin(WinLabel.gameObject, thirdStepSpeed/2, 0);
				TweenAlpha.Begin(WinSumLabel.gameObject, thirdStepSpeed, 0);
				TweenAlpha.Begin(WinSpriteAnimate.gameObject, thirdStepSpeed, 0);
				TweenPosition.Begin(WinLabel.gameObject, thirdStepSpeed, new Vector3(9, 67, 0));
				TweenPosition.Begin(WinSumLabel.gameObject, thirdStepSpeed, new Vector3(9, 272, 0));
				TweenScale.Begin(WinLabel.gameObject, thirdStepSpeed, new Vector3(0.3f, 0.3f, 0));
				TweenScale.Begin(WinSpriteAnimate.gameObject, thirdStepSpeed, new Vector3(0, 0, 0));
				TweenScale tween = TweenScale.Begin(WinSumLabel.gameObject, thirdStepSpeed, new Vector3(0.3f, 0.3f, 0));
				tween.AddOnFinished(EndAnimation);
			}, 1f));
	}

	private void EndAnimation()
	{
		DestroyAllTween();
		// The display shows User.Coins plus the reward, read before the next line sets the reward
		// to zero.
		TopBar.Instance.RefreshCoins(User.Coins + SessionData.Instance.FortuneWheelReward);
		SessionData.Instance.FortuneWheelReward = 0;
		PopupManager.Close("WheelOfFortune");
	}

	private void DestroyAllTween()
	{
		DestroyImmediate(WinLabel.gameObject.GetComponent<TweenAlpha>());
		DestroyImmediate(WinSumLabel.gameObject.GetComponent<TweenAlpha>());
		DestroyImmediate(WinLabel.gameObject.GetComponent<TweenPosition>());
		DestroyImmediate(WinSumLabel.gameObject.GetComponent<TweenPosition>());
		DestroyImmediate(WinLabel.gameObject.GetComponent<TweenScale>());
		DestroyImmediate(WinSumLabel.gameObject.GetComponent<TweenScale>());
	}

	private void SetStartValue()
	{
		Debug.Log("SET START VALUE");
		// Both labels start at (9, 0, 0), and all three elements start at zero scale and alpha.
		WinLabel.gameObject.transform.localScale = Vector3.zero;
		WinSumLabel.gameObject.transform.localScale = Vector3.zero;
		WinSpriteAnimate.gameObject.transform.localScale = Vector3.zero;
		WinLabel.alpha = 0;
		WinSumLabel.alpha = 0;
		WinSpriteAnimate.alpha = 0;
		WinLabel.gameObject.transform.localPosition = new Vector3(9, 0, 0);
		WinSumLabel.gameObject.transform.localPosition = new Vector3(9, 0, 0);
	}
}
