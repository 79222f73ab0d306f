/*
 * Turns on only the bonus root whose name equals the first current super game keyword, turning the
 * others off, and hands the end of the bonus to the slot controller.
 */
using UnityEngine;
using UnitySlot;

namespace Pirate
{
	public class BonusChanger : MonoBehaviour
	{
		[System.Serializable]
		private class BonusRoot
		{
			public string bonusName;

			public GameObject bonusRoot;
		}

		[SerializeField]
		private BonusRoot[] bonuses;

		void OnEnable()
		{
			// With no super games, the roots keep their current active states.
			if (GameState.CurrentGame.CurrentSuperGames.Count == 0)
			{
				return;
			}
			string superGame = GameState.CurrentGame.CurrentSuperGames[0].Keyword;
			foreach (var bonus in this.bonuses)
			{
				if (bonus.bonusName == superGame)
				{
					bonus.bonusRoot.SetActive(true);
				}
				else
				{
					bonus.bonusRoot.SetActive(false);
				}
			}
		}

		public void EndBonus()
		{
			CommonHelper.SlotController.BonusGameEnded();
		}
	}
}
