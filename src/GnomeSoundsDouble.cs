/*
 * Plays a risk-game clip for each message; the next-step and lose messages use the same clip key.
 */
using UnityEngine;

public class GnomeSoundsDouble : MonoBehaviour
{
	public void DoubleNextStepMessage()
	{
		UnitySlot.SoundManager.Instance.Play ("risk:open");
	}
	
	public void DoubleWinMessage()
	{
        UnitySlot.SoundManager.Instance.Play("risk:win");
	}
	
	public void DoubleLoseMessage()
	{
        UnitySlot.SoundManager.Instance.Play("risk:open");
	}
}
