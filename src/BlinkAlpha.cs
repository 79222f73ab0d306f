/*
 * Fades the object's alpha between 0 and 1 without end, each fade lasting BlinkSpeed seconds, and
 * each tween's one-shot finish handler starts the opposite fade.
 */
using UnityEngine;

public class BlinkAlpha : MonoBehaviour 
{
	#region Private fields

	TweenAlpha tweenObject;

	public float BlinkSpeed;

	#endregion

	#region Unity

	void Start()
	{
		Hide();
	}

	#endregion
	void Show()
	{
		tweenObject = TweenAlpha.Begin(this.gameObject, BlinkSpeed, 1f);
		EventDelegate.Add(tweenObject.onFinished, Hide, true);
	}
	
	void Hide()
	{
		tweenObject = TweenAlpha.Begin(this.gameObject, BlinkSpeed, 0f);
		EventDelegate.Add(tweenObject.onFinished, Show, true);
	}

}
