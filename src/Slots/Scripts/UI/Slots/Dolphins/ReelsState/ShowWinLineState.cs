/*
 * View state for one win: args[0] is the win shown, and args[1] is the list whose cells are
 * highlighted. It fades non-winning cells, animates every winning cell, then shows this win's line
 * and frames. The amount label is placed over the win's first cell.
 */
using UnityEngine;
using Scripts.UI.Slots.Shared.StateMachine;
using System.Collections.Generic;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
	public class ShowWinLineState : MonoBehaviour, IStateMachineState {
		[SerializeField] private GameObject[] lines;
        [SerializeField] private GameObject[] symbolsFade;
        [SerializeField] private WinningIcon[] symbols;
	    [SerializeField] private Sprite[] frames;
	    [SerializeField] private LineScore lineScore;

        #region IReelsState implementation

        public void OnStartState(IStateMachine stateMachine, params object[] args) {
	        if (args == null || args.Length < 2) {
	            return;
	        }

	        // The casts need a WMWinInfo and a List<WMWinInfo>.
	        var info = (WMWinInfo)args[0];
            var orderedInfoList = (List<WMWinInfo>)args[1];
		    var winSymbolsMap = DolphinsHelper.GetWinSymbolsMap(orderedInfoList, GameState.FreeGame);

            DolphinsHelper.ShowFadeForUnwinSymbols(symbolsFade, winSymbolsMap);
            DolphinsHelper.HideAll(symbols);
            DolphinsHelper.ShowAndAnimateAllWinSymbols(symbols, winSymbolsMap);
            
            ShowLine(info.line);
	        DolphinsHelper.ShowFramesInLine(symbols, frames, info);
            lineScore.gameObject.SetActive(true);
	        var frameIndex = DolphinsHelper.GetFrameIndexForLine(info.line);
            // The label uses the same frame as the line and sits on the first cell in
            // info.symbols.
            lineScore.Set(frames[frameIndex], StringUtil.FormatMoney(info.amount), symbols[info.symbols[0]].transform);
		}

		public void OnEndState() {
		}

        #endregion

        private void ShowLine(int line) {
            for (var i = 0; i < lines.Length; i++) {
                lines[i].SetActive(i == line - 1);
            }
        }
	}
}
