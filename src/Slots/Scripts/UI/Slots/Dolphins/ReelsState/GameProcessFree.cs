/*
 * Free-games variant of GameProcess. On entry it sets 15 free games and shows the start view for 4
 * seconds. Each spin counts one used game and shows "spin X of Y". After a spin's wins have been
 * shown, three scatters add 15 more games. When used games reach the total, it shows the end view
 * for 4 seconds and switches the mode back to normal. IsDone is false during these pauses.
 */
using System.Collections;
using System.Collections.Generic;
using Scripts.UI.Slots.Shared.StateMachine;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {

	public class GameProcessFree : GameProcess {

		private ulong freeGamesTotal;
		/// <summary>
		/// The count from before this spin's increment, so _ReturnFreeSpinValueBeforeDisconnect can
		/// undo it.
		/// </summary>
		private ulong oldfreeGamesUsed;
		private ulong freeGamesUsed;
		private ulong freeGamesWin;

		#region Public

		public override void OnStartState(IStateMachine stateMachine, params object[] args) {
            StartCoroutine(ShowStartFreeGames());
		}

		/// <summary>
		/// Left empty, so the info box is not reset to PlaceYourBets between free spins.
		/// </summary>
		public override void _SpinCompleteMessage() {
		}

		public override void _WinSymbolsMessage(List<WMWinInfo> infoList) {
			base._WinSymbolsMessage(infoList);
			// On a spin without wins, shows the free-games win instead of the PlaceYourBets text
			// the base set.
			if (infoList == null || infoList.Count == 0) {
				infoBox.SetInfoState((int)InfoBoxState.YouWinXCoins, freeGamesWin);
			}
		}

		public override void _WinMessage(WMWinInfo info) {
			base._WinMessage(info);

			freeGamesWin += info.amount;
			// Replaces the spin total that the base wrote to the info bar.
			CommonHelper.SlotMenuInfoBar.Win = freeGamesWin;
		}

		public override void _ShowWinLinesCompletedMessage() {
			// TotalWinScore replaces the sum built in _WinMessage.
			freeGamesWin = (ulong) GameState.CurrentGame.TotalWinScore;
			StartCoroutine(ShowFreeScatters());
		}

		public override void _SpinMessage() {
	
		}

		public override void _SpinStartMessage() {
			// ResetState clears the info bar, so the free-games win is set again below. On the
			// first spin the box reads 1 of 15.
			ResetState();			

			oldfreeGamesUsed = freeGamesUsed;
			++freeGamesUsed;
			infoBox.SetInfoState((int)InfoBoxState.FreeSpinXOfY, freeGamesUsed, freeGamesTotal);
			CommonHelper.SlotMenuInfoBar.Win = freeGamesWin;
		}

		public override void _ReturnFreeSpinValueBeforeDisconnect() {
			freeGamesUsed = oldfreeGamesUsed;
		}

        #endregion

		#region Private

		private IEnumerator ShowFreeScatters() {
			GameState.CurrentGame.IsDone = false;

			// A retrigger needs 3 scatters: with 5 of 15 used, the total becomes 30. If games
			// remain, IsDone goes back to true; otherwise the end sequence runs.
			if (DolphinsHelper.GetScatterSymbols() >= DolphinsHelper.SCATTERS_COUNT_FOR_FREE_GAMES - 1) {
				yield return StartCoroutine(ShowScatters(false));
				if (DolphinsHelper.GetScatterSymbols() >= DolphinsHelper.SCATTERS_COUNT_FOR_FREE_GAMES) {
					freeGamesTotal += DolphinsHelper.FREE_GAMES_COUNT;
				}
			}

			if (freeGamesUsed < freeGamesTotal) {
				GameState.CurrentGame.IsDone = true;
                yield break;
			}

            yield return StartCoroutine(ShowFreeGamesOver());
		}

		private IEnumerator ShowFreeGamesOver() {
			UnitySlot.SoundManager.Instance.Play("free:end");
		    StopShowWinLinesTimer();

            infoBox.SetInfoState((int) InfoBoxState.YouWinInFreeGames, freeGamesWin, freeGamesUsed);
            stateMachineView.Result.SetState((int)ReelsViewState.FreeGamesEnd, freeGamesUsed, freeGamesWin);
			yield return new WaitForSeconds(4.0f);

			// IsDone stays false for the whole 4-second end display, then the mode returns to
			// normal.
			GameState.CurrentGame.IsDone = true;			
			stateMachineMode.Result.SetState((int)ReelsMode.ReelsModeState.NormalMode);
		}

		private IEnumerator ShowStartFreeGames() {
			UnitySlot.SoundManager.Instance.Play("free:start");

			freeGamesTotal = DolphinsHelper.FREE_GAMES_COUNT;
			freeGamesUsed = 0;
			// Starts from the triggering spin's TotalWinScore, so that win is included in the
			// free-games total.
			freeGamesWin = (ulong) GameState.CurrentGame.TotalWinScore;

			stateMachineView.Result.SetState((int)ReelsViewState.FreeGamesStart, freeGamesUsed, freeGamesWin);

            yield return new WaitForSeconds(4.0f);

			GameState.CurrentGame.IsDone = true;
		}

		#endregion
	}
}
