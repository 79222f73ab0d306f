/*
 * Mode state machine that switches between the normal and free-games processes. After each
 * SetState it keeps the new state's root as the current process if that root implements
 * IGameProcess. Slot messages about wins, spins, lines, enabling and disabling go to that process
 * and are dropped while there is none.
 */
using System.Collections.Generic;
using Scripts.UI.Slots.Shared.StateMachine;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
	public class ReelsMode : BaseStateMachine {
		/// <summary>
		/// The values are indices into stateRoots, so their order must match the state roots.
		/// </summary>
		public enum ReelsModeState {
			NormalMode,
			FreeGamesMode
		}

		private IGameProcess currentGameProcess;

		#region Public

		public override void SetState(int _state, params object[] args) {
			base.SetState(_state, args);
			// -1 is skipped because it cannot index stateRoots. A root that is not an IGameProcess
			// leaves the previous process current.
			if (_state != -1) {
				if (stateRoots[_state] is IGameProcess) {
					currentGameProcess = stateRoots[_state] as IGameProcess;
				}
			}
		}

		private void WinSymbolsMessage(List<WMWinInfo> infoList) {
			if (currentGameProcess != null) {
				currentGameProcess._WinSymbolsMessage(infoList);
			}
		}

		private void WinMessage(WMWinInfo info) {
			if (currentGameProcess != null) {
				currentGameProcess._WinMessage(info);
			}
		}
		private void ShowWinLinesCompletedMessage() {
			var freeGames = GameState.FreeGame.CurrentScatterGame;
			if (currentGameProcess != null) {
				currentGameProcess._ShowWinLinesCompletedMessage();
			}
		}

		private void OnDisable() {
            if (currentGameProcess != null) {
				currentGameProcess._OnDisable();
			}
		}

		private void OnEnable() {
			if (currentGameProcess != null) {
				currentGameProcess._OnEnable();
			}
		}

		private void SpinMessage() {
			if (currentGameProcess != null) {
				currentGameProcess._SpinMessage();
			}
		}

		private void ReturnFreeSpinValueBeforeDisconnect() {
			if (currentGameProcess != null) {
				currentGameProcess._ReturnFreeSpinValueBeforeDisconnect();
			}
		}

		private void SpinStartMessage() {
			if (currentGameProcess != null) {
				currentGameProcess._SpinStartMessage();
			}
		}

		private void SpinCompleteMessage() {
			if (currentGameProcess != null) {
				currentGameProcess._SpinCompleteMessage();
			}
		}

		/// <summary>
		/// The delta is ignored; the process gets the absolute line count.
		/// </summary>
		private void LinesMessage(int delta) {
			if (currentGameProcess != null) {
				currentGameProcess._LinesMessage(UnitySlot.GameState.CurrentGame.Lines);
			}
		}
	}
	#endregion
}
