/*
 * Shows one child object per box state: Idle while waiting or spinning, and WinLine with the line
 * number and amount of a reported win. It also plays the free-game sound for a bonus whose first
 * super game has that keyword.
 */
using UnityEngine;

namespace Slots.Scripts.UI.Slots.Resident
{
	public class ReelsInfoBoxController : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] stateObjects;

		public UILabel LineNumberLabel;

		public UILabel LineScoreLabel;

		private State prevState;

		public static bool AfterBonusBoxesFlag = false;

		private void OnEnable()
		{
			SetState(State.Idle);
		}

		private void Start()
		{
			SetState(State.Idle);
		}

		private void OnDisable()
		{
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
			// Reads element 0, so at least one super game must be listed when a bonus arrives.
			if (UnitySlot.GameState.CurrentGame.CurrentSuperGames[0].Keyword == "freeGame")
			{
				UnitySlot.SoundManager.Instance.Play("main:win:freegame");
			}
		}

		public void WinMessage(UnitySlot.WMWinInfo info)
		{
			SetState(State.WinLine);
			LineNumberLabel.text = info.line.ToString();
			LineScoreLabel.text = StringUtil.FormatMoney(info.amount);
		}

		private void SetState(State state)
		{
			for (int i = 0; i < stateObjects.Length; i++)
			{
				// Only the entry whose index equals the enum value stays active: Idle shows entry
				// 0 and WinLine shows entry 1.
				stateObjects[i].SetActive(i == (int)state);
			}
			prevState = state;
		}

		private enum State
		{
			Unknown = -1,
			Idle,
			WinLine,
			Count
		}
	}
}
