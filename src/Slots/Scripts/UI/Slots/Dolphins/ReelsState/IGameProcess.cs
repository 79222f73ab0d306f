using System.Collections.Generic;
using UnitySlot;

namespace Slots.Scripts.UI.Slots.Dolphins.ReelsState {
	/// <summary>
	/// The game flow of a reels mode: the engine's messages as ReelsMode passes them on.
	/// </summary>
	public interface IGameProcess {
		void _WinSymbolsMessage(List<WMWinInfo> infoList);

		void _WinMessage(WMWinInfo info);

		void _ShowWinLinesCompletedMessage();

		void _OnDisable();

		void _OnEnable();

		void _SpinMessage();

		void _ReturnFreeSpinValueBeforeDisconnect();

		void _SpinStartMessage();

		void _SpinCompleteMessage();

		void _LinesMessage(int lines);
	}
}
