using System;
using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnitySlot;
using Xunit;
using static Game.Tests.SlotTests;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// Book of Ra, Columbus, Lucky Lady, Bananas and Sharky through the player's scenes: spin, free
    /// spins and risk; then the rules their free spins rest on.
    /// </summary>
    public class Games7aTests
    {
        private static readonly string[] Ids = { "bookofra", "columbus", "luckylady", "bananas", "sharky" };

        /// <summary>Each game's free-spin trigger: its scatters, or Sharky's island and ship.</summary>
        private static readonly int[][] Triggers = { Grid(10, 10, 10), Grid(10, 11, 12), Grid(13, 13, 13), Grid(13, 13, 13), Grid(10, 11, 1) };

        /// <summary>
        /// sounds lists each game's reel-stop and win sound in Ids order, with null meaning the
        /// stop sound is not checked. pages lists the InfoPage label, the symbol and whether its
        /// pay is scaled by the lines, with a null label skipping the paytable.
        /// </summary>
        [Fact]
        public void EachGameSpinsShowsItsWinLineAmountAndSoundsAndItsPaytableForTheLines()
        {
            var sounds = new[] { ("main:spinstop", "win:3"), ("reel:stop", "win:3"), ("reel:stop", "win3"), (null, "win:3"), ("reel:stop", "win:3") };
            var pages = new[] { ("scatter", 10, true), ("nine", 9, false), ("scatter", 13, true), (null, 0, false), ("Pay12", 12, true) };
            for (var n = 0; n < Ids.Length; n++)
            {
                var id = Ids[n];
                using (var game = new TestGame())
                {
                    EnterAtItsLevel(game, id);
                    Assert.Equal("Удачи!", Text("MainGame/InfoBox"));
                    Spin(game, LineTwoWin);
                    var win = (ulong)Def(id).Pays[5][3];
                    Assert.Equal(LineTwoWin.Select(s => id + "_" + s), Reels());
                    Assert.StartsWith("Выигрыш " + StringUtil.FormatMoney(win) + " кредит", Text("MainGame/InfoBox"));
                    Assert.Equal(win, CommonHelper.SlotMenuInfoBar.Win);
                    Assert.True(Commands.Find("Lines/Line2").GetComponent<SpriteRenderer>().enabled);
                    Assert.Equal(new[] { "frame_2", "frame_2", "frame_2", null }, new[] { "0:0", "0:1", "0:2", "0:3" }.Select(cell => Commands.Find("Cell(" + cell + ")/Frame")?.GetComponent<SpriteRenderer>().sprite?.name));
                    Assert.True(sounds[n].Item1 == null || Played(game, sounds[n].Item1));
                    Assert.True(Played(game, sounds[n].Item2));
                    // Sharky alone must post no WinMessage.
                    Assert.Equal(id == "sharky", !Recorder.Messages.Any(m => m.StartsWith("WinMessage")));
                    if (pages[n].Item1 != null)
                    {
                        var (label, symbol, perLine) = pages[n];
                        Click("InfoButton");
                        // Rows marked true are shown times the 21 lines in play on entry; after
                        // LinesButton the same label must read the single-line figures.
                        Assert.Equal(PayLabel(id, symbol, perLine ? 21 : 1), Text("InfoPage/" + label));
                        Click("LinesButton");
                        Assert.Equal(PayLabel(id, symbol, 1), Text("InfoPage/" + label));
                    }
                }
            }
        }

        /// <summary>
        /// Book of Ra opens its red/black screen in the shared SlotMenuGameContainer, and the
        /// others use their own clone's DoubleGame. The outcome comes from IsDoubleWin and either
        /// doubles the win or loses it. The take button is enabled again only after a win, so
        /// RunUntil with a limit of 2 returns the outcome itself.
        /// </summary>
        [Fact]
        public void EachGamesRiskIsItsRedBlackGameWithItsSounds()
        {
            foreach (var id in Ids)
            {
                using (var game = new TestGame())
                {
                    EnterAtItsLevel(game, id);
                    Spin(game, LineTwoWin);
                    var screen = id == "bookofra" ? "SlotMenuGameContainer/RedBlackGame" : id + "(Clone)/DoubleGame";
                    var win = Double(game, screen + "/RedButton", () =>
                    {
                        Assert.False(Shown(id + "(Clone)/MainGame"));
                        Assert.True(Played(game, "risk:wait"));
                    });
                    var won = GameState.CurrentGame.IsDoubleWin;
                    Assert.Equal(won ? win * 2 : 0, GameState.CurrentGame.TotalWinScore);
                    Assert.Equal(won, Played(game, "risk:win"));
                    Assert.True(Shown(id + "(Clone)/MainGame"));
                    Assert.Equal(won, game.RunUntil(() => Slot.takeButton.isEnabled, 2));
                    Take(game);
                }
            }
        }

        [Fact]
        public void EachGamesFreeSpinsStartOnItsScatterCountRunWithTheRunningTotalAddARetriggerOnTheLastOneAndCloseBeforeTheNextSpin()
        {
            // Each grid differs from its trigger only in the third diagonal symbol and must start
            // no free spins.
            var below = new[] { Grid(10, 10, 1), Grid(11, 12, 1), Grid(13, 13, 1), Grid(13, 13, 1), Grid(10, 11, 10) };
            for (var n = 0; n < Ids.Length; n++)
            {
                var id = Ids[n];
                var count = Def(id).FreeSpins;
                using (var game = new TestGame())
                {
                    EnterAtItsLevel(game, id);
                    Spin(game, below[n]);
                    Assert.Equal(0, Requests(game, "/mobile/game/freeSpin/"));
                    Assert.DoesNotContain("Бесплатная", Text("MainGame/InfoBox"));
                    // The queue is a trigger, count − 1 blank grids, the trigger again as the last
                    // of the first free spins (adding count more), and then count − 1 blanks; with
                    // count 10 that is 20 grids. The assertions below expect one paid spin and 2 ×
                    // count free-spin requests.
                    var blanks = Enumerable.Repeat(Grid(1, 2, 3), count - 1);
                    foreach (var grid in blanks.Append(Triggers[n]).Concat(blanks).Prepend(Triggers[n]))
                    {
                        game.Server.QueueSymbols(grid);
                    }
                    string first = null, counter = null, total = null;
                    bool starsShown = false, starsHidden = false;
                    Recorder.Messages.Clear();
                    Spin(game, Grid(1, 2, 3), () =>
                    {
                        // Keeps the first free-game text seen, which must read 1 of count.
                        first ??= Text("MainGame/InfoBox").StartsWith("Бесплатная игра") ? Text("MainGame/InfoBox") : null;
                        // This text appears only after the retrigger has raised the total; with
                        // count 10 it reads 11 of 20.
                        counter = Text("MainGame/InfoBox") == "Бесплатная игра " + (count + 1) + " из " + 2 * count ? Text("MainGame/InfoBox") : counter;
                        // Keeps the last Total seen, since the summary can be gone when the spin
                        // helper returns.
                        total = Text("FreeSpinsEnd/Total") ?? total;
                        var stars = Slot.GetComponentsInChildren<SpriteRenderer>().Where(r => r.name == "Stars").Select(r => r.sprite?.name).ToList();
                        // Lucky Lady alone is expected to show all 15 Stars sprites and later hide
                        // them all.
                        starsShown |= stars.Count == 15 && stars.All(name => name == "stars:show");
                        starsHidden |= starsShown && stars.All(name => name == "stars:hide");
                    });
                    var play = Server(game, id);
                    Assert.Equal(0, play.FreeSpins);
                    Assert.Equal(2 * count, Requests(game, "/mobile/game/freeSpin/"));
                    // SpinStartMessage counts every spin, so subtracting the paid one leaves the
                    // free spins.
                    Assert.Equal(2 * count, Recorder.Messages.Count(m => m == "SpinStartMessage") - 1);
                    Assert.Equal("Бесплатная игра 1 из " + count, first);
                    Assert.NotNull(counter);
                    Assert.Equal(id == "luckylady", starsShown && starsHidden);
                    Assert.Equal(play.Risk, GameState.CurrentGame.TotalWinScore);
                    Assert.Equal(StringUtil.FormatMoney(play.Risk), total);
                    Assert.Equal((ulong)play.Risk, CommonHelper.SlotMenuInfoBar.Win);
                    Recorder.Messages.Clear();
                    Spin(game, LineTwoWin);
                    // The free-spin summary must close before the next spin's SpinMessage.
                    Assert.Equal(new[] { "CloseFreeSpinMessage", "SpinMessage" }, Recorder.Messages.Take(2));
                    Assert.Equal((ulong)Def(id).Pays[5][3], CommonHelper.SlotMenuInfoBar.Win);
                }
            }
        }

        [Fact]
        public void BookOfRasBookPicksTheSymbolThatExpandsOverItsReelsAndPaysOnEveryLine()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "bookofra");
                var user = game.Server.GetUser(Device.Phone.Login);
                int wild = 0;
                bool book = false, drawn = false, expanded = false;
                Spin(game, Grid(10, 10, 10), () =>
                {
                    // Once the server has chosen the book symbol, a grid with it on the top row of
                    // reels 0 to 2 (indices 0, 3 and 6) is queued, with f and g elsewhere. With
                    // wild 4, f is 5 and g is 6; with wild 9, f is 1 and g is 2. So both fillers
                    // stay in 1 to 9 and differ from the wild.
                    if (wild == 0 && user.Plays.TryGetValue("bookofra", out var play) && play.WildBonus > 0)
                    {
                        wild = play.WildBonus;
                        int f = wild % 9 + 1, g = f % 9 + 1;
                        game.Server.QueueSymbols(wild, f, g, wild, g, f, wild, f, g, f, g, f, g, f, g);
                    }
                    book |= Commands.Find("Book/Icon")?.GetComponent<SpriteRenderer>().sprite?.name == "book_" + wild;
                    drawn |= Reels().Contains("bookofra_wild_" + wild);
                    // Cell(row:reel) for cells 0 to 8 covers every row of reels 0 to 2, which must
                    // all show the expanded symbol's animation.
                    expanded |= Enumerable.Range(0, 9).All(cell => Commands.Find("Cell(" + cell % 3 + ":" + cell / 3 + ")/Animation")?.GetComponent<SpriteRenderer>().sprite?.name == wild + ":freegame");
                });
                Assert.True(book && drawn && expanded);
                // The expanded symbol must pay at least its three-in-a-row on all 21 lines.
                Assert.True(Server(game, "bookofra").Risk >= Def("bookofra").Pays[wild][3] * 21);
                Assert.Equal(Server(game, "bookofra").Risk, GameState.CurrentGame.TotalWinScore);
                Spin(game, LineTwoWin);
                Assert.Equal(LineTwoWin.Select(s => "bookofra_" + s), Reels());
            }
        }

        [Fact]
        public void ColumbusShipsAreWildInItsFreeSpins()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "columbus");
                int[] wilds = { 1, 4, 5, 11, 5, 6, 1, 6, 4, 2, 4, 5, 3, 5, 6 };
                game.Server.QueueSymbols(Grid(10, 11, 12));
                var drawn = false;
                double paid = 0;
                Spin(game, wilds, () =>
                {
                    drawn |= Reels()[3] == "columbus_wild_11";
                    // The line score is read only while the reels hold exactly this grid;
                    // otherwise paid keeps its last value.
                    paid = GameState.CurrentGame.ReelSymbols.SequenceEqual(wilds) && GameState.CurrentGame.LinesScore.TryGetValue(2, out var score) ? score : paid;
                });
                Assert.True(drawn);
                Assert.Equal(Def("columbus").Pays[1][3], paid);
                Spin(game, LineTwoWin);
                Assert.Equal(LineTwoWin.Select(s => "columbus_" + s), Reels());
            }
        }

        [Fact]
        public void SharkysBoatSailsAReelRightTakesTheChestsAroundItAndSinksOnASharkAndIslandWithShipPays()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "sharky");
                // This grid must pay 5 on each of the 21 lines, 105 in all, in both the game state
                // and the win bar.
                Spin(game, Grid(10, 11, 10));
                Assert.Equal(5 * 21, GameState.CurrentGame.TotalWinScore);
                Assert.Equal(5UL * 21, CommonHelper.SlotMenuInfoBar.Win);
                // The first grid puts 10 and 11 on the middle row of reels 0 and 1. The second
                // puts 7 on reel 1 middle and reel 2 top, the cells Cell(1:1) and Cell(0:2) whose
                // chests are collected. The third puts 13 on reel 2 middle, after which the server
                // must hold no boats.
                game.Server.QueueSymbols(1, 10, 2, 3, 11, 4, 5, 6, 1, 1, 2, 3, 4, 5, 6);
                game.Server.QueueSymbols(1, 2, 3, 4, 7, 5, 7, 1, 2, 3, 4, 5, 1, 2, 3);
                game.Server.QueueSymbols(1, 2, 3, 4, 5, 6, 7, 13, 7, 1, 2, 3, 4, 5, 6);
                for (var n = 0; n < 7; n++)
                {
                    game.Server.QueueSymbols(Grid(1, 2, 3));
                }
                var chests = new HashSet<string>();
                // Collects, from every frame of the spin, the cell names of enabled Chest labels
                // that show text.
                Spin(game, Grid(1, 2, 3), () => chests.UnionWith(Slot.GetComponentsInChildren<UILabel>().Where(l => l.name == "Chest" && l.enabled && l.text != "").Select(l => l.transform.parent.name)));
                Assert.Equal(new[] { "Cell(0:2)", "Cell(1:1)" }, chests.OrderBy(c => c));
                // One chest sound is expected for each of the two chest cells.
                Assert.Equal(2, Sounds(game, "freespin:chest"));
                Assert.True(Played(game, "freespin:sharky"));
                var play = Server(game, "sharky");
                Assert.Empty(play.Boats);
                Assert.Equal(play.Risk, GameState.CurrentGame.TotalWinScore);
            }
        }

        [Fact]
        public void SharkysFreeSpinsCutByALostConnectionLeaveNoBoatToTheNextOnes()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "sharky");
                // Counts Boat animators in their boat_sitting state.
                int Boats() => Slot.GetComponentsInChildren<Animator>().Count(a => a.name == "Boat" && a.currentStateName == "boat_sitting");
                game.Server.QueueSymbols(1, 10, 2, 3, 11, 4, 5, 6, 1, 1, 2, 3, 4, 5, 6);
                Click("SpinButton");
                Assert.True(game.RunUntil(() => Boats() == 1));
                // The boat from the first grid is sitting when the connection is cut; after
                // reconnecting, the game must return with no popup and spinning enabled.
                game.Server.Stop();
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("LostConnection")));
                game.Server.Start();
                Click("ReconnectButton");
                Assert.True(game.RunUntil(() => !PopupManager.IsOpenedPopupExist() && Slot.spinButton.isEnabled));

                // This grid puts 10 on reel 1 top and 11 on reel 1 middle; with the 25 blank grids
                // after it, at most one boat may sit at any time, so the boat from before the lost
                // connection must be gone.
                game.Server.QueueSymbols(1, 2, 3, 10, 11, 4, 5, 6, 1, 1, 2, 3, 4, 5, 6);
                for (var n = 0; n < 25; n++)
                {
                    game.Server.QueueSymbols(Grid(1, 2, 3));
                }
                var most = 0;
                Spin(game, null, () => most = Math.Max(most, Boats()));
                Assert.Equal(1, most);
            }
        }

        /// <summary>
        /// A paytable row as the games' pages show it: five, four, three (and two) in a row, times
        /// the lines for a scatter.
        /// </summary>
        private static string PayLabel(string id, int symbol, int lines)
        {
            // Counts 5, 4, 3 and 2 are listed in that order, zero pays are left out, and each pay
            // is multiplied by lines and joined by newlines. With pays[2..5] of 2, 10, 25 and 100
            // and 21 lines, this gives "2100\n525\n210\n42".
            var pays = Def(id).Pays[symbol];
            return string.Concat(Enumerable.Range(2, 4).Reverse().Where(k => pays[k] > 0).Select((k, i) => pays[k] * lines + (i == 3 ? "" : "\n")));
        }

        /// <summary>
        /// The given symbols on the first three reels' top, middle and bottom rows, the rest from 1
        /// to 6.
        /// </summary>
        private static int[] Grid(int a, int b, int c)
        {
            // Indices read as reel × 3 + row, the layout behind the Cell(row:reel) checks, so a, b
            // and c fall on reel 0 top, reel 1 middle and reel 2 bottom.
            return new[] { a, 1, 2, 3, b, 4, 5, 6, c, 1, 2, 3, 4, 5, 6 };
        }
    }
}
