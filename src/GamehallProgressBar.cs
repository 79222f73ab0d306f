/*
 * Drives an NGUI progress bar and label from the user's experience, or shows the score as a
 * percentage when set to the Download type. Each frame, Update copies the score into the label and
 * moves the bar to getProgress. It answers a level change outside the Gamehall scene with a
 * new-level popup, and the session's IsNewLevelAnimate flag with an animation. While
 * blockedChangeProgress is set, iTween owns the bar: it fills to 1, the stripe plays, then the bar
 * tweens to the new level's fraction and StopChangeLevelAnimation releases the block. iTween
 * reaches ChangeProgressBar and the completion methods by name, so renaming them breaks the
 * sequence.
 */
using UnityEngine;
using System;

public class GamehallProgressBar : MonoBehaviour
{
	private const string ExperinceProgress = "xp_bar";
	private const string ExperienceFull = "xp_bar";
	private UIProgressBar _progressBar = null;
	private bool _growing;
	private UILabel _experienceLabel = null;

	// level
	private long currentUserLevel = 0;
	/// <summary>
	/// While true, Update stops writing getProgress into the bar, so the level-up tweens alone set
	/// its value.
	/// </summary>
	private bool blockedChangeProgress;

	public bool StartAnimation = false;
	public float GrowingSpeed;
	public NewLevelAnimation stripe;

	/// <summary>
	/// Last score written to the label; any difference from ProgressScore triggers a new label
	/// text.
	/// </summary>
	public double ExperienceScoreLabel = 0;
	public double _progressScore = 0.0;
	public float _progressBarValue;

	public double ProgressScore 
	{
		get 
		{
			return  _progressScore;
		}
		set 
		{
			_progressScore = value;
		}
	}

	public float ProgressBarValue 
	{
		get 
		{
			return  _progressBarValue;
		}
		set 
		{
			_progressBarValue = value;
		}
	}

	void Start ()
	{
		_progressBar = gameObject.GetComponent<UIProgressBar> ();
		_progressScore = UnitySlot.User.Experience;
		_progressBar.value = getProgress();
		_progressBarValue = getProgress();
		_growing = true;
		// The label starts at "0" and ExperienceScoreLabel at 0, so the first Update rewrites the
		// label only when the score is non-zero.
		_experienceLabel = transform.FindChild ("ExperienceLabel").GetComponent<UILabel> ();
		_experienceLabel.text = "0";

		//level
		currentUserLevel = UnitySlot.User.Level;
		EnableForeground ();
	}

	public enum ForegroundType
	{
		Download,
		Experience
	}

	public ForegroundType _progressType = ForegroundType.Experience;
	
	void Update ()
	{
		// Applies only to the Experience bar outside the Gamehall scene. Updating currentUserLevel
		// first makes the popup open once per level change.
		if (currentUserLevel != UnitySlot.User.Level && _progressType.Equals (ForegroundType.Experience) && !Application.loadedLevelName.Equals("Gamehall")) 
		{			
			currentUserLevel = UnitySlot.User.Level;
			blockedChangeProgress = true;
			ShowNewLevelPopup ();		
		}

		// The session flag is consumed here, so the animation starts once per request.
		if(Core.Server.SessionData.Instance.IsNewLevelAnimate)
		{
			Core.Server.SessionData.Instance.IsNewLevelAnimate = false;
			blockedChangeProgress = true;
			currentUserLevel = UnitySlot.User.Level;
			StartChangeLevelAnimation();
		}

		// Once the stripe reports both its phases done, the bar is tweened down to the new level's
		// fraction.
		if (blockedChangeProgress && stripe != null) 
		{
			if(stripe.IsNewLevelAnimateEnd())
				EndChangeLevelAnimation ();
		} 
		
		if (!blockedChangeProgress && _progressBarValue != getProgress ())
		{
			_progressBarValue = getProgress ();
		}
		
		if (_progressScore != UnitySlot.User.Experience) {
			ProgressScore = UnitySlot.User.Experience;
		}

		if (_progressBar.value != _progressBarValue)
		{
			_progressBar.value = _progressBarValue;
		}
		
		if (ExperienceScoreLabel != ProgressScore) 
		{
			_experienceLabel.text = GetProgress ();
			
			ExperienceScoreLabel = ProgressScore; 
		}
	}

	/// <summary>
	/// Download shows the raw score with a percent sign; Experience formats it with
	/// StringUtil.FormatNumber.
	/// </summary>
	private string GetProgress()
	{
		if (_progressType.Equals (ForegroundType.Download)) {
						return _progressScore.ToString () + "%";
				} else {
						return StringUtil.FormatNumber (_progressScore);
				}
	}

	private void EnableForeground()
	{
		// Looks up the child named after the enum value, Download or Experience, and makes it the
		// bar's foreground; a missing child leaves the bar as it was.
		Transform foregroundTransform = transform.FindChild (_progressType.ToString ());
		if (foregroundTransform != null) 
		{
			UIWidget foreground = foregroundTransform.GetComponent<UIWidget>();
			foreground.enabled = true;
			_progressBar.foregroundWidget = foreground;
		}
	}

	/// <summary>
	/// Maps experience to 0..1 between MinExperience and MaxExperience: Min 100, Max 300,
	/// Experience 150 gives 50/200 = 0.25. Experience above Max, or Min above Max, gives 1;
	/// Experience below Min gives 0; Min equal to Max gives 0.
	/// </summary>
	public float getProgress()
	{
		float val = 0;
		if (UnitySlot.User.Experience > UnitySlot.User.MaxExperience || UnitySlot.User.MinExperience > UnitySlot.User.MaxExperience) 
		{
			val = 1;
		} 
		else if (UnitySlot.User.Experience < UnitySlot.User.MinExperience) 
		{
			val = 0;
		} 
		else if (UnitySlot.User.MaxExperience - UnitySlot.User.MinExperience != 0)
		{
			val = (float)(UnitySlot.User.Experience - UnitySlot.User.MinExperience) / (float)(UnitySlot.User.MaxExperience - UnitySlot.User.MinExperience);
		}
		return val;
	}

	/// <summary>
	/// Switches the sprite to the full name once the bar reaches 1, and re-arms _growing only after
	/// the bar falls back to 0.
	/// </summary>
	private void CheckExperienceFullness()
	{
		GameObject experienceObject = GameObject.Find("Experience");
		UISprite experienceSprite = experienceObject.GetComponent<UISprite>();
		
		if (_progressBar.value == 1.0f && _growing)
		{			
			experienceSprite.spriteName = ExperienceFull;
			_growing = false;
			
		}
		if (_progressBar.value <= 0.1 && !_growing)
		{			
			experienceSprite.spriteName = ExperinceProgress;
		}
		
		if (_progressBar.value == 0.0f && !_growing)
		{					
			_growing = true;
		}
	}

	// level

	private void StartChangeLevelAnimation()
	{
		LogUtil.D (this, "PROGRESS StartChangeLevelAnimation");
		// When the bar is at 1, the stripe plays, or the block is lifted at once if there is no
		// stripe. Otherwise the bar tweens to 1, and the tween's completion calls this method
		// again.
		if (_progressBarValue.Equals (1.0f))
		{
			if(stripe != null)
			{
				stripe.StartChangeLevelAnimation();
			}
			else
			{
				StopChangeLevelAnimation ();
			}
		} 
		else
		{
			iTween.ValueTo (gameObject, iTween.Hash ("from", _progressBarValue, "to", 1f, 
			                                         "time", GrowingSpeed, "onupdate", "ChangeProgressBar", 
			                                         "oncomplete", "StartChangeLevelAnimation"));
		}
	}
	
	private void EndChangeLevelAnimation()
	{
		LogUtil.D (this, "PROGRESS EndChangeLevelAnimation");
		stripe.ClearAnimationState ();
		stripe.transform.gameObject.SetActive (false);
		
		iTween.ValueTo (gameObject, iTween.Hash ("from", _progressBarValue, "to", getProgress (), 
			                                     "time", GrowingSpeed, "onupdate", "ChangeProgressBar", 
			                                     "oncomplete", "StopChangeLevelAnimation"));
	}

	private void StopChangeLevelAnimation()
	{
		blockedChangeProgress = false;
	}
	
	private void ChangeProgressBar(float val)
	{
		_progressBarValue = val;
	}

	/// <summary>
	/// Both new-level popups are dropped from the popup history before one of them is opened here.
	/// </summary>
	private void ShowNewLevelPopup()
	{
		Core.Server.SessionData data = Core.Server.SessionData.Instance;

		PopupManager.RemovePopupFromPreviousList ("NewLevelOpenNewSlot");
		PopupManager.RemovePopupFromPreviousList ("NewLevel");

		if (!Application.loadedLevelName.Equals ("Gamehall")) {
			// A known next slot name selects the popup that announces a newly opened slot.
			if (Core.Server.SessionData.Instance.NextSlotName != null) 
			{
				PopupManager.Open("NewLevelOpenNewSlot");
			} 
			else 
			{		
				PopupManager.Open("NewLevel");
			}

			// A pending status change is cleared and shown as a NewStatus popup after the level
			// popup.
			if(data.IsNewStatus)
			{
				data.IsNewStatus = false;
				PopupManager.Open ("NewStatus");
			}
		}
	}
}
