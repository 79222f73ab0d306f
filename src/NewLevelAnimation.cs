/*
 * Plays the level-up stripe. It scales horizontally from 0 to full width over speed seconds, then
 * a one-shot blick sprite animation plays and the stripe's scale resets. The progress bar polls
 * IsNewLevelAnimateEnd for completion. ClearAnimationState resets both flags, and each start calls
 * it.
 */
using UnityEngine;

public class NewLevelAnimation : MonoBehaviour
{
	public UI2DSpriteAnimation blickAnimation;
	public float speed;
	private bool isAnimatedStripeEnded;
	private bool isAnimatedBlickEnded;

	/// <summary>
	/// Recomputed each frame, so the blick flag is true whenever nothing is playing. The stripe
	/// flag is what holds completion back until ShowBlick runs.
	/// </summary>
	void Update()
	{
		if (blickAnimation != null && blickAnimation.isPlaying)
		{
			isAnimatedBlickEnded = false;
		}
		else
		{
			isAnimatedBlickEnded = true;
		}
	}

	private void SetStartScale()
	{
		transform.localScale = new Vector3 (0f, 1f, 1f);
	}

	private void SetStartState()
	{
		ClearAnimationState ();
		SetStartScale();
		gameObject.SetActive (true);

		if (blickAnimation != null) 
		{
			blickAnimation.transform.gameObject.SetActive (false);
		}

	}
	
	public void StartChangeLevelAnimation ()
	{

		LogUtil.D (this, "StartChangeLevelAnimation");
		SetStartState ();
		iTween.ScaleTo (gameObject, iTween.Hash ("scale", Vector3.one, 
		                                            "time", speed, 
		                                            "oncomplete", "ShowBlick"));
	}
	
	/// <summary>
	/// iTween calls this by name when the scale tween completes. Setting the stripe flag here lets
	/// IsNewLevelAnimateEnd pass once the blick stops playing.
	/// </summary>
	private void ShowBlick()
	{
		isAnimatedStripeEnded = true;
		if (blickAnimation != null)
		{
			isAnimatedBlickEnded = false;
			blickAnimation.transform.gameObject.SetActive (true);
			blickAnimation.enabled = true;
			blickAnimation.loop = false;
			blickAnimation.ResetToBeginning ();
			blickAnimation.Play ();
		}
		else
		{
			isAnimatedBlickEnded = true;
		}

		SetStartScale ();
	}

	public bool IsNewLevelAnimateEnd()
	{
		return isAnimatedStripeEnded && isAnimatedBlickEnded;
	}

	public void ClearAnimationState()
	{
		isAnimatedStripeEnded = false;
		isAnimatedBlickEnded = false;
	}
}
