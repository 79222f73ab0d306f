/*
 * Plays risk sounds: a wait sound on each double step, stopped on throw, and a win sound.
 */
using System.Collections;
using UnityEngine;
using UnitySlot;

public class RiskSoundControler : MonoBehaviour
{
	private bool started = false;

	void Start()
	{
		started = true;
	}

	void OnEnable()
	{
		// OnEnable runs before Start on the first enable, so the start sound plays only when the
		// object is enabled again later.
		if (started)
		{
			SoundManager.Instance.Play("risk:start");
		}
	}

    private IEnumerator PlayWaitSoundOnEnable() 
	{
        yield return new WaitForEndOfFrame();
        SoundManager.Instance.Play("risk:wait");
    }

	public void DoubleNextStepMessage()
    {
        SoundManager.Instance.Play("risk:wait");
    }

    public void PlayThrowSound()
    { 
        SoundManager.Instance.Stop("risk:wait");
    }

    public void DoubleWinMessage()
    {
		SoundManager.Instance.Play("risk:win");
    }
}
