/*
 * Plays a one-shot floating bonus label. Callers set the position, sum and delay, then call
 * StartAnimation. After the delay the label rises 10 units and fades in, then the star sprite
 * animation plays once and is polled until it stops. Finally the label rises to 100 units above
 * the start and fades out, the callback runs and the object destroys itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BonusLabelAnimation : MonoBehaviour 
{
	public UILabel sumLabel;
	
	/// <summary>
	/// Tween duration in seconds; the final rise uses speed / 1.5, about 0.27 s.
	/// </summary>
	private float speed = 0.4f;
	
	private Vector2 startPosition;
	private float delay;
	private UI2DSpriteAnimation spriteAnimation;
	private Action animationCompleteAction;
	
	void Awake()
	{
		spriteAnimation = this.gameObject.GetComponent<UI2DSpriteAnimation>();
		SetStartValue();
	}
	
	/// <summary>
	/// The z component is dropped.
	/// </summary>
	public void SetStartPosition(Vector3 startPosition) 
	{
		this.startPosition = (Vector2)startPosition;
	}
	
	public void SetBonusSum(long sum)
	{
		// A sum of zero leaves the label text unchanged.
		if (sumLabel != null && sum != 0)
			this.sumLabel.text = StringUtil.FormatMoney(sum);
	}
	
	public void SetDelay(float delay)
	{
		// A delay of zero is ignored and the previous value is kept; the initial value is 0.
		if (delay != 0)
			this.delay = delay;
	}
	
	public void StartAnimation(Action animationCompleteAction)
	{
		// Resets position, alpha, sprite and tweens so each run starts from the same state.
		SetStartValue();
		
		Debug.Log("StartAnimation");
		StartCoroutine(
			WaitAndInvokeAction.Instance.WaitAndInvoke( delegate() {
				
				TweenPosition.Begin(this.gameObject, speed, new Vector3(startPosition.x, startPosition.y + 10, 0));
				TweenAlpha alpha = TweenAlpha.Begin(this.gameObject, speed, 1f);
				alpha.AddOnFinished(ShowStars);
				// The callback is stored only when the delayed step runs, so it is not set before
				// the delay has passed.
				this.animationCompleteAction = animationCompleteAction;
				
			}, delay));
		
	}
	
	public void ShowStars()
	{
		Debug.Log("ShowStars");
		
		//Show Animation
		spriteAnimation.enabled = true;
		spriteAnimation.loop = false;
		spriteAnimation.ResetToBeginning();
		spriteAnimation.Play();
		
		StartCoroutine(WaitStarAnimation());
		
	}
	
	private IEnumerator WaitStarAnimation() 
	{
		while (spriteAnimation.isPlaying)
		{
			// Polls every 0.8 s, so the last step can start up to 0.8 s after the stars finish.
			yield return new WaitForSeconds(0.8f);
		}
		LastStepAnimation();
	}
	
	
	private void LastStepAnimation() 
	{
		Debug.Log("LastStepAnimation");
		//Go Start position and hide sum
		spriteAnimation.ResetToBeginning();
		// Removes the earlier tween components so the following Begin calls start from a fresh
		// state.
		this.DestroyTweens();
		TweenPosition.Begin(this.gameObject, speed / 1.5f, new Vector3(startPosition.x, startPosition.y + 100, 0));
		TweenAlpha alpha = TweenAlpha.Begin(this.gameObject, speed, 0f);
		alpha.AddOnFinished(AnimationComplete);
	}
	
	private void AnimationComplete()
	{
		Debug.Log("AnimationComplete");
		if (animationCompleteAction != null)
			animationCompleteAction();
		Destroy(this.gameObject);
	}
	
	
	private void SetStartValue()
	{
		this.gameObject.transform.localPosition = this.startPosition;
		this.gameObject.GetComponent<UIWidget>().alpha = 0;
		
		spriteAnimation.enabled = false;
		
		DestroyTweens();
	}
	
	private void DestroyTweens()
	{
		DestroyImmediate(this.gameObject.GetComponent<TweenPosition>());
		DestroyImmediate(this.gameObject.GetComponent<TweenAlpha>());
	}
}
