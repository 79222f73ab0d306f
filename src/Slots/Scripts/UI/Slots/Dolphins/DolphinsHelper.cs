/*
 * Static helpers that decide which of the 15 reel cells to highlight, animate, frame or fade for
 * the Dolphins reels. Every method reads cell symbols from GameState.CurrentGame.ReelSymbols by
 * index and treats symbol 13 as the scatter. GetWinSymbolsMap turns a list of win records into a
 * set of winning cell indices. The show, hide and fade methods then use that set.
 * CreateScattersWinInfo builds a win record with line -1 for scatters, and GetFrameIndexForLine
 * maps that line to frame 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Slots.Scripts.UI.Slots.Dolphins {
    public static class DolphinsHelper {
        public const int SCATTER_SYMBOL = 13;
        public const int SCATTERS_COUNT_FOR_FREE_GAMES = 3;
        public const int FREE_GAMES_COUNT = 15;
        /// <summary>
        /// Number of cells scanned, so ReelSymbols must hold at least 15 entries for the scatter
        /// scans below.
        /// </summary>
        private const int SYMBOLS_COUNT = 15;

        /// <summary>
        /// Builds the scatter win: the amount comes from FreeGame.ScatterScore, and line -1 marks
        /// it as a scatter win rather than a payline. Symbols are every cell holding a scatter, and
        /// winLinesCount equals their number so all of them are shown.
        /// </summary>
        public static UnitySlot.WMWinInfo CreateScattersWinInfo() {
            var info = new UnitySlot.WMWinInfo();
            info.amount = (ulong) UnitySlot.GameState.FreeGame.ScatterScore;
            info.line = -1;
            info.Risk = false;

            var scatters = new List<int>();
            for (int i = 0; i < SYMBOLS_COUNT; i++) {
                if (UnitySlot.GameState.CurrentGame.ReelSymbols[i] == SCATTER_SYMBOL) {
                    scatters.Add(i);
                }
            }

            info.symbols = scatters.ToArray();
            info.winLinesCount = info.symbols.Length;
            return info;
        }

        /// <summary>
        /// Animates and shows the cells of one win, stopping after winLinesCount cells; symbols
        /// {0,3,6,9,12} with winLinesCount 3 show only cells 0, 3 and 6. A count of 0, or one
        /// larger than the array, never matches the counter, so every cell is shown.
        /// </summary>
        public static void ShowSymbolsInLine(WinningIcon[] symbols, UnitySlot.WMWinInfo info) {
            var showedCount = 0;
            foreach (var index in info.symbols) {
                var symbol = UnitySlot.GameState.CurrentGame.ReelSymbols[index];
                symbols[index].PlayWinClip(symbol);
                symbols[index].Show();

                ++showedCount;
                if (showedCount == info.winLinesCount) {
                    break;
                }
            }
        }

        /// <summary>
        /// Only key presence matters; the stored bool is never read.
        /// </summary>
        public static void ShowAndAnimateAllWinSymbols(WinningIcon[] symbols, Dictionary<int, bool> winSymbols) {
            for (var i = 0; i < SYMBOLS_COUNT; ++i) {
                if (winSymbols.ContainsKey(i)) {
                    var symbol = UnitySlot.GameState.CurrentGame.ReelSymbols[i];
                    symbols[i].PlayWinClip(symbol);
                    symbols[i].Show();
                }
            }
        }

        public static void ShowFramesInLine(WinningIcon[] symbols, UnityEngine.Sprite[] frames,
            UnitySlot.WMWinInfo info) {
            var showedCount = 0;
            foreach (var index in info.symbols) {
                // The frame depends only on info.line, so every cell of the win gets the same
                // frame.
                var frameIndex = GetFrameIndexForLine(info.line);
                symbols[index].ShowFrame(frames[frameIndex]);

                ++showedCount;
                if (showedCount == info.winLinesCount) {
                    break;
                }
            }
        }

        public static int GetFrameIndexForLine(int line) {
            return line == -1 ? 1 : line - 1;
        }

        public static void HideAll(WinningIcon[] symbols) {
            for (var i = 0; i < symbols.Length; i++) {
                symbols[i].Hide();
            }
        }

        /// <summary>
        /// Winning cells keep their frames; every other cell has its frame hidden.
        /// </summary>
        public static void HideFrames(WinningIcon[] symbols, Dictionary<int, bool> winSymbolsMap) {
            for (var i = 0; i < symbols.Length; i++) {
                if (!winSymbolsMap.ContainsKey(i)) {
                    symbols[i].HideFrame();
                }
            }
        }

        public static void ShowFadeForUnwinSymbols(UnityEngine.GameObject[] symbolsFade,
            Dictionary<int, bool> winSymbolsMap) {
            for (var i = 0; i < symbolsFade.Length; i++) {
                // The fade is active on non-winning cells and inactive on winning ones.
                symbolsFade[i].SetActive(!winSymbolsMap.ContainsKey(i));
            }
        }

        /// <summary>
        /// Returns an empty map when there is no reel data. Otherwise it marks up to winLinesCount
        /// cells of each win, then adds every scatter cell.
        /// </summary>
        public static Dictionary<int, bool> GetWinSymbolsMap(List<UnitySlot.WMWinInfo> infoList,
            UnitySlot.FreeGameState freeGames = null) {
            var winSymbolsMap = new Dictionary<int, bool>();

            if (UnitySlot.GameState.CurrentGame == null || UnitySlot.GameState.CurrentGame.ReelSymbols == null ||
                UnitySlot.GameState.CurrentGame.ReelSymbols.Count == 0) {
                return winSymbolsMap;
            }

            foreach (var winInfo in infoList) {
                var showedCount = 0;
                foreach (var index in winInfo.symbols) {
                    winSymbolsMap[index] = true;
                    ++showedCount;
                    if (showedCount == winInfo.winLinesCount) {
                        break;
                    }
                }
            }

            var scatters = new List<int>();
            for (var i = 0; i < SYMBOLS_COUNT; ++i) {
                if (UnitySlot.GameState.CurrentGame.ReelSymbols[i] == SCATTER_SYMBOL) {
                    scatters.Add(i);
                }
            }

            // The threshold is 3 - 1 = 2, so two scatters are already highlighted even though free
            // games need three.
            if (scatters.Count >= SCATTERS_COUNT_FOR_FREE_GAMES - 1) {
                for (var i = 0; i < scatters.Count; ++i) {
                    winSymbolsMap[scatters[i]] = true;
                }
            }

            return winSymbolsMap;
        }

        /// <summary>
        /// Returns -1 without reel data; callers compare with thresholds of 2 or 3, so -1 counts as
        /// too few scatters. The count covers the whole list, not only the first 15 cells.
        /// </summary>
        public static int GetScatterSymbols() {
            if (UnitySlot.GameState.CurrentGame == null || UnitySlot.GameState.CurrentGame.ReelSymbols == null) {
                return -1;
            }

            return UnitySlot.GameState.CurrentGame.ReelSymbols.Count(i => i == SCATTER_SYMBOL);
        }
    }
}
