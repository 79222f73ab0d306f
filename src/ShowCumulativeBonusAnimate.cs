/*
 * Plays a bonus-amount popup as a chain of NGUI tweens, each started from the previous tween's
 * finished callback. The container slides to FinishContainerYPosition while fading in, the flash
 * sprite fades up and back down, then the labels slide apart as the container fades out. At the
 * end it notifies CumulativeBonus. SetStartValue resets positions, alphas and texts before and
 * after each run, and setting isPlay starts a run on the next Update.
 */
using UnityEngine;

public class ShowCumulativeBonusAnimate : MonoBehaviour 
{
	public UI2DSprite FlashSprite;
	public UILabel LabelOne;
	public UILabel LabelTwo;
    public float FinishContainerYPosition;
    public float LabelXDifferent;

    public bool isPlay;

	/// <summary>
	/// Passed to the tweens as their duration, so a larger value slows the animation. The flash
	/// steps use a third of it, the label split half, and the fade-out a quarter.
	/// </summary>
	public float speed = 10f;

	private float LabelXPosition;
    private long BonusSum;
    private bool animateEnd = true;
    private bool moveTop;

	void Awake () 
	{
		LabelXPosition = gameObject.transform.localPosition.x;
		SetStartValue ();
	}

    void Update()
    {
        if (isPlay)
        {
            isPlay = false;
            StartAnimation();
        }
    }

	public void StartAnimation()
	{
		animateEnd = false;
		SetStartValue ();

		TweenPosition.Begin (gameObject, speed, new Vector3 (gameObject.transform.localPosition.x, FinishContainerYPosition, 0f));
		TweenAlpha showLabelContainerAlpha = TweenAlpha.Begin (gameObject, speed, 1f);
		showLabelContainerAlpha.AddOnFinished(ShowFlash);
	}

	private void ShowFlash()
	{
		Destroy (FlashSprite.GetComponent<TweenAlpha> ());

		TweenAlpha showFlash = TweenAlpha.Begin (FlashSprite.gameObject, speed / 3, 0.8f);
		showFlash.AddOnFinished(HideFlash);
	}

	private void HideFlash()
	{
		TweenAlpha hideFlash = TweenAlpha.Begin (FlashSprite.gameObject, speed / 3, 0f);
		hideFlash.AddOnFinished(HideAnimation);
	}

	private void HideAnimation()
	{
		Destroy (FlashSprite.GetComponent<TweenAlpha> ());

		float position = this.LabelOne.gameObject.transform.localPosition.x;

		TweenPosition.Begin (LabelOne.gameObject, speed / 2, new Vector3 (position - LabelXDifferent, 0, 0));
		TweenPosition.Begin (LabelTwo.gameObject, speed / 2, new Vector3 (position + LabelXDifferent, 0, 0));
		
		TweenAlpha showLabels = TweenAlpha.Begin (gameObject, speed / 4, 0f);
		showLabels.AddOnFinished(EndAnimation);
	}

	private void EndAnimation()
	{
	    animateEnd = true;
	    // animateEnd is already true here, so isAnimateEnd returns true inside this notification.
	    CumulativeBonus.Instance.BonusLabelAnimationComplete();
		SetStartValue ();
	}

    public void SetSum(long sum)
    {
        BonusSum = sum;
    }

    public bool isAnimateEnd()
    {
        return animateEnd;
    }

	private void SetStartValue()
	{
		Vector3 startPos = new Vector3 (LabelXPosition, 0f, 0f);
        gameObject.transform.localPosition = startPos;

        gameObject.GetComponent<UIWidget>().alpha = 0f;

		this.FlashSprite.GetComponent<UI2DSprite> ().alpha = 0f;

        LabelOne.transform.localPosition = new Vector3(-18, 0, 0);
        // The text is built from BonusSum, so SetSum must be called before StartAnimation for a
        // new amount to appear.
        LabelOne.text = string.Format("+ {0}", StringUtil.FormatMoney(BonusSum, false));

        LabelTwo.transform.localPosition = new Vector3(-18, 0, 0);
        LabelTwo.text = string.Format("+ {0}", StringUtil.FormatMoney(BonusSum, false));

		
		Destroy (gameObject.GetComponent<TweenPosition> ());
		Destroy (gameObject.GetComponent<TweenAlpha> ());
		Destroy (this.LabelOne.GetComponent<TweenPosition> ());
		Destroy (this.LabelTwo.GetComponent<TweenPosition> ());
	}
}
