/*
 * Normal-mode game process. It handles slot messages that ReelsMode forwards, drives the info box
 * and the view state machine, and adds up the spin's total win. _WinSymbolsMessage stores the
 * spin's wins; each _WinMessage then adds one amount and shows that win. After the last win,
 * FixedUpdate cycles through all wins once per second unless two or more scatters landed; in that
 * case _ShowWinLinesCompletedMessage runs ShowScatters, which may switch to free games. ResetState
 * clears the win, the timer and the view.
 */
using System.Collections;
using System.Collections.Generic;
using Scripts.UI.Slots.Shared.StateMachine;
using UnityEngine;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
	public class GameProcess : MonoBehaviour, IStateMachineState, IGameProcess {
        [SerializeField] protected IStateMachineContainer stateMachineMode;
        [SerializeField] protected IStateMachineContainer stateMachineView;
		[SerializeField] protected InfoBox infoBox;

        protected enum InfoBoxState {
            PlaceYourBets,
            GoodLuck,
            YouWinXCoins,
            FreeSpinXOfY,
            YouWinInFreeGames
        }

        protected enum ReelsViewState {
            Idle,
            ShowWinLine,
            FreeGamesStart,
            FreeGamesEnd,
            ShowLines
        }

		/// <summary>
		/// Copy of the current spin's wins, or null when there are none; FixedUpdate cycles through
		/// it.
		/// </summary>
		private List<WMWinInfo> infoListMembered;
		/// <summary>
		/// Time.time of the last cycle step; 0 turns cycling off.
		/// </summary>
		private float cycleShowWinLinesTimer;
		private int currentShowWinLine;
		private ulong totalWin;
		private int spinSoundIndex;

        #region Public

		public virtual void _WinSymbolsMessage(List<WMWinInfo> infoList) {
			infoListMembered = null;

			if (infoList != null && infoList.Count > 0) {
				infoListMembered = new List<WMWinInfo>(infoList);
                var lastIndex = infoListMembered.Count - 1;                
                if (infoListMembered[lastIndex].line == 0) {
                    infoListMembered[lastIndex] = DolphinsHelper.CreateScattersWinInfo();
                }
			}
			else {
				infoBox.SetInfoState((int)InfoBoxState.PlaceYourBets);
			}
		}

		public virtual void _WinMessage(WMWinInfo info) {
			// A line-0 win is swapped for the stored scatter record, so its amount and cells
			// match. This needs an earlier non-empty _WinSymbolsMessage.
			if (info.line == 0) {
				info = infoListMembered[infoListMembered.Count - 1];
			}

			totalWin += info.amount;
			CommonHelper.SlotMenuInfoBar.Win = totalWin;
			// Takes the wins up to and including this one, so only wins announced so far are
			// highlighted. If none is equal, the whole list is used.
			var orderedInfoList = new List<WMWinInfo>();
			foreach (var winInfo in infoListMembered) {
				orderedInfoList.Add(winInfo);
				if (winInfo.Equals(info)) {
					break;
				}
			}

			stateMachineView.Result.SetState((int)ReelsViewState.ShowWinLine, info, orderedInfoList);
			infoBox.SetInfoState((int) InfoBoxState.YouWinXCoins, totalWin);

			++currentShowWinLine;
			// After the last win, cycling starts only with fewer than 2 scatters. The timer is set
			// to now, so the first cycled step comes about a second later.
			if (currentShowWinLine == infoListMembered.Count &&
			    DolphinsHelper.GetScatterSymbols() < DolphinsHelper.SCATTERS_COUNT_FOR_FREE_GAMES - 1) {
				cycleShowWinLinesTimer = Time.time;
				currentShowWinLine = 0;
			}

			// The scatter win always plays win3; a line win plays the clip for its length.
			var winIndex = info.line == -1 ? 3 : Mathf.Abs(info.winLinesCount);
			var clipName = "main:win" + winIndex;
			UnitySlot.SoundManager.Instance.Play(clipName);
		}

		public virtual void _ShowWinLinesCompletedMessage() {
			// Fewer than 2 scatters means nothing to show. Otherwise ShowScatters(true) runs and
			// may switch the mode to free games.
			if (DolphinsHelper.GetScatterSymbols() < DolphinsHelper.SCATTERS_COUNT_FOR_FREE_GAMES - 1) {
				return;
			}

			StartCoroutine(ShowScatters(true));
		}

		public virtual void _OnDisable() {
			ResetState(false);
		}

		public virtual void _OnEnable() {
			infoBox.SetInfoState((int) InfoBoxState.PlaceYourBets);
		}

		public virtual void _SpinMessage() {
			infoBox.SetInfoState((int) InfoBoxState.PlaceYourBets);
		}

		public virtual void _ReturnFreeSpinValueBeforeDisconnect() {
		}
		
		public virtual void _SpinStartMessage() {
            // Unlike _OnDisable, this also sets the info-bar win back to 0.
            ResetState(true);

			infoBox.SetInfoState((int) InfoBoxState.GoodLuck);
		}

		public virtual void _SpinCompleteMessage() {
			// With win lines present, the info box keeps showing the win.
			if (GameState.CurrentGame.WinLinesLength.Count == 0) {
				infoBox.SetInfoState((int) InfoBoxState.PlaceYourBets);
			}
		}

		public virtual void _LinesMessage(int lines) {
			stateMachineView.Result.SetState((int)ReelsViewState.ShowLines, lines);
		}
		
		public virtual void OnStartState(IStateMachine stateMachine, params object[] args) {
			stateMachineView.Result.SetState((int)ReelsViewState.Idle);
		}

		public virtual void OnEndState() {
		}

        #endregion

		#region Protected

		/// <summary>
		/// IsDone is false during a one-second pause. With 2 scatters it sets IsDone back to true
		/// and restarts cycling; moving the timer one second back shows a line on the next
		/// FixedUpdate. With 3 or more scatters it switches the mode to free games, or, if
		/// startFreeMode is false, returns with IsDone still false.
		/// </summary>
		protected IEnumerator ShowScatters(bool startFreeMode) {
			GameState.CurrentGame.IsDone = false;
			yield return new WaitForSeconds(1f);

			if (DolphinsHelper.GetScatterSymbols() < DolphinsHelper.SCATTERS_COUNT_FOR_FREE_GAMES) {
				GameState.CurrentGame.IsDone = true;
				cycleShowWinLinesTimer = Time.time - 1f;
				currentShowWinLine = 0;
				yield break;
			}

			if (!startFreeMode) {
				yield break;
			}

			stateMachineMode.Result.SetState((int) ReelsMode.ReelsModeState.FreeGamesMode);
		}

        protected void ResetState(bool clearInfoBarWin = true) {
            stateMachineView.Result.SetState((int)ReelsViewState.Idle);            
            infoBox.SetInfoState((int) InfoBoxState.PlaceYourBets);
            StopShowWinLinesTimer();
            totalWin = 0;
            if (clearInfoBarWin && CommonHelper.SlotMenuInfoBar != null) {
                CommonHelper.SlotMenuInfoBar.Win = 0;
            }
        }

        protected void StopShowWinLinesTimer() {
            cycleShowWinLinesTimer = 0.0f;
            currentShowWinLine = 0;
        }

		/// <summary>
		/// Each step waits one second, then shows the next win with the full list highlighted and
		/// wraps around: with 3 wins the order is 0, 1, 2, 0. A zero total win or a missing list
		/// resets everything.
		/// </summary>
		private void FixedUpdate() {
			if (cycleShowWinLinesTimer == 0.0f) {
				return;
			}

			if (GameState.CurrentGame.TotalWinScore == 0 || infoListMembered == null) {
				ResetState();
				return;
			}

			if (Time.time - cycleShowWinLinesTimer < 1) {
				return;
			}

			cycleShowWinLinesTimer = Time.time;
			stateMachineView.Result.SetState((int)ReelsViewState.ShowWinLine,
				infoListMembered[currentShowWinLine], infoListMembered);
			currentShowWinLine++;
			if (currentShowWinLine == infoListMembered.Count) {
				currentShowWinLine = 0;
			}
        }
        
		#endregion
	}
}
