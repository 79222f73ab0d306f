using UnityEngine;

namespace Island
{
	//======================================================================
	/// <summary>
	/// On the bonus screen of the slot, above its rounds: hands play back to the reels.
	/// </summary>
	public class BonusGameSwitcher : MonoBehaviour
	{
		//======================================================================
		public void BackToMainGame()
		{
			CommonHelper.SlotController.BonusGameEnded();
		}
	}
}
