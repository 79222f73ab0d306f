/*
 * One button switches sound and music together in the shared SessionData. A click turns both off
 * if either is on, and otherwise turns both on. The button shows its disabled sprite only while
 * both are off.
 */
using UnityEngine;

public class DisableButton : MonoBehaviour
{
	private UIButton soundBtn;
	private Sprite normalState;
	private Sprite disableState;

	void Start()
	{
		Core.Server.SessionData data = Core.Server.SessionData.Instance;

		soundBtn = gameObject.GetComponent<UIButton>();
		// Cached before any change, because SetButtonSprite later overwrites normalSprite2D and
		// the original sprite would otherwise be lost.
		normalState = soundBtn.normalSprite2D;
		disableState = soundBtn.disabledSprite2D;

		SetSoundState (data.IsPlaySound);
		SetMusicState (data.IsPlayMusic);

		SetButtonSprite ();
	}

	private void OnClick()
	{
		if (isSoundEnabled()) 
		{
			SetSoundState(false);
			SetMusicState(false);
		} 
		else 
		{
			SetSoundState(true);
			SetMusicState(true);
		}
		SetButtonSprite ();
	}

	private void SetButtonSprite()
	{
		if (!isSoundEnabled()) 
		{
			soundBtn.hoverSprite2D = disableState;
			soundBtn.normalSprite2D = disableState;
		} 
		else 
		{
			soundBtn.hoverSprite2D = normalState;
			soundBtn.normalSprite2D = normalState;
		}
	}

	/// <summary>
	/// True when at least one of the two flags is on, so a mixed state counts as enabled and the
	/// next click mutes both.
	/// </summary>
	private bool isSoundEnabled()
	{
		Core.Server.SessionData data = Core.Server.SessionData.Instance;
		if (!data.IsPlayMusic && !data.IsPlaySound) { 
			return false;
		}
		return true;
	}

	private void SetSoundState(bool state)
	{
		Core.Server.SessionData.Instance.IsPlaySound = state;
	}

	private void SetMusicState(bool state)
	{
		Core.Server.SessionData.Instance.IsPlayMusic = state;
	}

	/// <summary>
	/// Writes the current flag back unchanged and refreshes the sprite to match it.
	/// </summary>
	private void ChangeSoundStateMessage()
	{
		SetSoundState(Core.Server.SessionData.Instance.IsPlaySound);
		SetButtonSprite ();
	}

	private void ChangeMusicStateMessage()
	{
		SetMusicState(Core.Server.SessionData.Instance.IsPlayMusic);
		SetButtonSprite ();
	}
}
