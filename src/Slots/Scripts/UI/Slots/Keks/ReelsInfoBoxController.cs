/*
 * Switches an info box between an idle panel and a win-line panel. On each win message it fills
 * the win panel with the line number, the amount and the icons of the winning symbols, scaling and
 * placing them to fit four or five icons. Spin messages, enabling and Start all return it to idle.
 * A bonus message plays a sound only when the first super game is a free game.
 */
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Keks
{
	public class ReelsInfoBoxController : MonoBehaviour
	{
		public static bool AfterBonusBoxesFlag = false;

		[SerializeField]
		private GameObject[] stateObjects;

		/// <summary>
		/// The values double as indexes into stateObjects: Idle shows object 0 and WinLine shows
		/// object 1.
		/// </summary>
		enum State
		{
			Unknown = -1,
			Idle,
			WinLine,
			Count,
		}

		[SerializeField]
		private SpriteNumber lineNumber;

		[SerializeField]
		private SpriteRenderer[] icons;


		[SerializeField]
		private Sprite[] reelIcons;
		
		[SerializeField]
		private Transform afterIconsTr;
		
		[SerializeField]
		private Transform iconsRoot;
		
		[SerializeField]
		private SpriteNumber winPrize;

		private State prevState;

		void OnEnable()
		{
			SetState(State.Idle);
		}
		
		void Start()
		{
			SetState(State.Idle);
		}
		
		void OnDisable()
		{
		}

		public void SpinMessage()
		{
			SetState(State.Idle);
		}

		public void SpinStartMessage()
		{
			SetState(State.Idle);
		}

		public void ShowWinLinesCompletedMessage()
		{
		}
		
		public void BonusMessage()
		{
			if (GameState.CurrentGame.CurrentSuperGames.Count > 0 && GameState.CurrentGame.CurrentSuperGames[0].Keyword == "freeGame")
			{
				SoundManager.Instance.Play("main:win:freegame");
			}
		}

		public void WinMessage(WMWinInfo info)
		{
			SetState(State.WinLine);
			lineNumber.Value = (ulong) info.line;
			winPrize.Value = info.amount;
			int winLinesCount = info.winLinesCount;
			// A negative count marks a line whose icons are filled in reverse order; its magnitude
			// is the number of symbols.
			if (winLinesCount < 0)
				winLinesCount *= -1;

			
			Vector3 offsetPos = new Vector3(0.176f, 0, 0);
			// With five icons, an amount of nine or more digits moves left to x = 0.1 so it fits.
			if (winLinesCount==5 && info.amount.ToString().Length>=9)
				offsetPos = new Vector3(0.1f, offsetPos.y, offsetPos.z);
			winPrize.transform.localPosition = offsetPos;
			Vector3 scale = Vector3.one;
			
			if (winLinesCount == 4)
				scale = new Vector3(0.9f, 0.9f, 1);
			if (winLinesCount == 5)
				scale = new Vector3(0.8f, 0.8f, 1);
			winPrize.transform.localScale = scale;
			
			Vector3 scaleIcons = Vector3.one;
			
			if (winLinesCount == 4)
				scaleIcons = new Vector3(0.8f, 0.8f, 1);
			if (winLinesCount == 5)
				scaleIcons = new Vector3(0.7f, 0.7f, 1);
			iconsRoot.localScale = scaleIcons;
			
			// Places afterIconsTr one icon spacing past the last shown icon, using the gap between
			// icons 0 and 1.
			Vector3 iconOffset = icons[1].transform.position-icons[0].transform.position;
			afterIconsTr.position = icons[winLinesCount-1].transform.position + iconOffset;

			for (int i = 0; i < info.symbols.Length; ++i)
			{
				icons[i].gameObject.SetActive(i < winLinesCount);
				if (i >= winLinesCount)
					continue;
				int sym = info.symbols[i];
				// ReelSymbols maps the symbol id to a 1-based sprite number, hence the -1.
				int iconIndex = GameState.CurrentGame.ReelSymbols[sym] - 1;
				// For a count of -3, symbols 0, 1 and 2 go to icons 2, 1 and 0.
				int curIcon = info.winLinesCount > 0 ? i : (winLinesCount-i-1);

				icons[curIcon].sprite = reelIcons[iconIndex];
			}
		}

		void SetState(State state)
		{
			// Activates only the object whose index equals the state's value and deactivates the
			// rest.
			for (int i = 0; i < stateObjects.Length; ++i)
			{
				stateObjects [i].SetActive(i == (int)state);
			}
			
			prevState = state;
		}
	}
}
