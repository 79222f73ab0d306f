/*
 * Plays the super bonus win or lose sound each time the parent SuperBonusGame reports a line
 * result; the line number is ignored.
 */
using UnityEngine;

namespace Island
{
	//======================================================================
	public class SBGSounds : MonoBehaviour
	{
		//======================================================================
		private SuperBonusGame	SuperBonusGame;

		//======================================================================
		private void Awake()
		{
			// The parent is looked up once and reused in OnDestroy to unsubscribe.
			SuperBonusGame	= GetComponentInParent<SuperBonusGame>();

			SuperBonusGame.EventLineSelected	+= OnLineSelected;
		}

		//======================================================================
		private void OnDestroy()
		{
			SuperBonusGame.EventLineSelected	-= OnLineSelected;
		}

		//======================================================================
		public void OnLineSelected(int line, bool win)
		{
			UnitySlot.SoundManager.Instance.Play("sbonus:" + (win ? "win" : "lose"));
		}
	}
}
