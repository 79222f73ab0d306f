/*
 * Drives five slots through their scenes in a headless TestGame: each test enters a slot, queues
 * the server's symbols, spins and checks the reels, wins, sounds, info box and paytable, then the
 * free spins, the red/black double and the Secret Elixir and jewel rules. Symbol grids are 15
 * cells in reel order, so cell / 3 is the reel and cell % 3 the row, with row 0 on top. Grid and
 * Scatters build these grids, and Sprite and Frame read what a cell's renderers show after a spin.
 */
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
    /// Oliver's Bar, Secret Elixir, Just Jewels, Sizzling Hot Deluxe and Dolphins through the
    /// player's scenes: enter and spin, free spins, the risk game; then the rules they rest on.
    /// </summary>
    public class Games7bTests
    {
        /// <summary>The top row 5 5 5 1 wins on line 2; Secret Elixir has the bottles 2, 3 and 5.</summary>
        private const string LineTwo = "5,1,3,5,2,4,5,3,1,1,4,2,2,3,5";

        /// <summary>
        /// Parses a comma list into cells in reel order; in LineTwo, cells 0, 3, 6 and 9 are the
        /// top row 5, 5, 5, 1.
        /// </summary>
        private static int[] Grid(string cells) => cells.Split(',').Select(int.Parse).ToArray();

        /// <summary>
        /// No line wins: symbols 1 to 3 on reels 1, 3 and 5 (Secret Elixir's bottles), 4 to 6 on
        /// the others; the top row of the first reels holds the scatters.
        /// </summary>
        private static int[] Scatters(int scatter, int count)
        {
            // Row 0 of the first count reels gets the scatter; any other cell gets 1 + row + (reel
            // % 2) * 3. For example, cell 4 (reel 1, row 1) gives 1 + 1 + 3 = 5, and with count 3,
            // cell 6 (reel 2, row 0) gives the scatter.
            return Enumerable.Range(0, 15).Select(cell => cell % 3 == 0 && cell / 3 < count ? scatter : 1 + cell % 3 + cell / 3 % 2 * 3).ToArray();
        }

        /// <summary>
        /// Pay and the two texts are null for the slots whose paytable is not checked. Where they
        /// are set, the all-lines figures are 21 times the one-line ones, for example 525 against
        /// 25 and 10500 against 500.
        /// </summary>
        [Theory]
        [InlineData("oliversbar", "reel:stop", "win:3", "Pay9", "5000\n500\n100\n5", "5000\n500\n100\n5")]
        [InlineData("secretelixir", "reel:stop", "win:3", "Scatter", "525\n105", "25\n5")]
        [InlineData("justjewels", "reel:stop", "win:3", null, null, null)]
        [InlineData("sizzlinghotdeluxe", "reel:spin", "win3", null, null, null)]
        [InlineData("dolphins", "main:spinstop", "main:win3", "scatter0", "10500", "500")]
        public void ASpinShowsTheServersReelsWinsAndSoundsAndThePaytableFollowsTheLines(string id, string stop, string win, string pay, string allLines, string oneLine)
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, id);
                Spin(game, Grid(LineTwo));
                // Each reel cell must show the sprite named after the slot and the symbol the
                // server sent.
                Assert.Equal(Grid(LineTwo).Select(s => id + "_" + s), Reels());
                Assert.Equal(2, Round.WinLines.Single());
                // The server's risk amount, the round total, the menu bar and the info box must
                // all agree on the one win.
                Assert.Equal(Server(game, id).Risk, Round.TotalWinScore);
                Assert.Equal((ulong)Round.TotalWinScore, CommonHelper.SlotMenuInfoBar.Win);
                Assert.Contains(StringUtil.FormatMoney(Round.TotalWinScore), Text("MainGame/InfoBox/Text"));
                Assert.True(Sounds(game, stop) > 0 && Sounds(game, win) == 1);
                Click("InfoButton");
                Assert.True(Shown(id + "(Clone)/InfoPage"));
                if (pay != null)
                {
                    Assert.Equal(allLines, Text("InfoPage/" + pay));
                    // The info page is closed, the lines are switched and the page is opened
                    // again, so that the same paytable entry can be read at the other line count.
                    Click("InfoButton");
                    Click("LinesButton");
                    Click("InfoButton");
                    Assert.Equal(oneLine, Text("InfoPage/" + pay));
                }
            }
        }

        [Theory]
        [InlineData("oliversbar", "ReelsDecor/freespinTop", "freespin:end")]
        [InlineData("secretelixir", "ReelsDecor/foreground_f", "freegame:end")]
        [InlineData("dolphins", "ReelsView/FreeGamesStart", "free:end")]
        public void ThreeScattersPlayTheFreeSpinsWhereTwoAddNoneAndThreeOnTheLastAddTheGamesCountToTheEndWithTheTotalAndTheNextSpinClosesThem(string id, string shown, string end)
        {
            // Rounds: the first spin shows three scatters and starts the free spins. Free spin 1
            // shows two scatters and adds none. Free spins 2 to 2 * spins follow, and free spin
            // number spins shows three scatters again, which adds spins more. That makes exactly 2
            // * spins free-spin requests.
            var (scatter, spins) = (Def(id).Scatter, Def(id).FreeSpins);
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, id);
                game.Server.QueueSymbols(Scatters(scatter, 3));
                game.Server.QueueSymbols(Scatters(scatter, 2));
                for (var n = 2; n <= 2 * spins; n++)
                {
                    game.Server.QueueSymbols(Scatters(scatter, n == spins ? 3 : 0));
                }
                Click("SpinButton");
                Assert.True(game.RunUntil(() => Shown(shown)));
                // The last free spin must read 2 * spins of 2 * spins. This wait has a longer
                // limit than the default, because the whole run of free spins has to play out
                // first.
                Assert.True(game.RunUntil(() => Text("MainGame/InfoBox/Text") == string.Format("Бесплатная игра {0} из {0}", 2 * spins), 600));
                Settle(game);
                Assert.False(Shown(shown));
                Assert.Equal(2 * spins, Requests(game, "/mobile/game/freeSpin/"));
                Assert.Equal(0, Server(game, id).FreeSpins);
                Assert.Equal(1, Sounds(game, end));
                Assert.Equal(Server(game, id).Risk, Round.TotalWinScore);
                Assert.Equal((ulong)Round.TotalWinScore, CommonHelper.SlotMenuInfoBar.Win);
                Assert.Contains(StringUtil.FormatMoney(Round.TotalWinScore), Text("MainGame/InfoBox/Text"));
                Take(game);
                Spin(game);
                // The message just before the last SpinMessage shows that the free-spin message
                // was closed before the next spin began.
                Assert.Equal("CloseFreeSpinMessage", Recorder.Messages[Recorder.Messages.LastIndexOf("SpinMessage") - 1]);
            }
        }

        /// <summary>Seed 1 wins the double, seed 2 loses it.</summary>
        [Theory]
        [InlineData("oliversbar", 1, "risk:win", null)]
        [InlineData("secretelixir", 2, "risk:win", null)]
        [InlineData("justjewels", 1, "risk:win", null)]
        [InlineData("sizzlinghotdeluxe", 2, "risk:win", null)]
        [InlineData("dolphins", 2, "risk:good", "risk:lost")]
        public void TheRedBlackGameOfTheSlotDoublesOrLosesTheWinWithTheSlotsSounds(string id, int seed, string won, string lost)
        {
            using (var game = new TestGame(seed))
            {
                EnterAtItsLevel(game, id);
                Spin(game, Grid(LineTwo));
                // Double picks red and returns the win that was risked. The callback asserts that
                // the main game is hidden while the red/black game is open.
                var win = Double(game, id + "(Clone)/RedBlackGame/RedButton", () => Assert.False(Shown("MainGame")));
                Assert.Equal(Round.IsDoubleWin ? win * 2 : 0, Round.TotalWinScore);
                Assert.Equal(Round.IsDoubleWin ? 1 : 0, Sounds(game, won));
                // Only Dolphins has its own losing sound, so the other slots pass this check with
                // lost set to null.
                Assert.True(lost == null || Sounds(game, lost) == (Round.IsDoubleWin ? 0 : 1));
                Assert.True(Shown("MainGame"));
                Take(game);
            }
        }

        [Fact]
        public void JustJewelsPaysTheMiddleThreeReelsAndBothJewelGamesFrameEveryScatter()
        {
            // Sizzling Hot Deluxe skips the middle-row grid and only checks the scatter framing.
            foreach (var id in new[] { "justjewels", "sizzlinghotdeluxe" })
            {
                using (var game = new TestGame())
                {
                    EnterAtItsLevel(game, id);
                    if (id == "justjewels")
                    {
                        Spin(game, Grid("1,2,3,4,5,6,2,5,1,4,5,6,1,2,3"));
                        Assert.Equal(new[] { 1, 10, 11 }, Round.WinLines);
                        Assert.All(Round.WinLinesLength, length => Assert.Equal(0, length));
                        Assert.Equal(new[] { false, true, true, true, false }, new[] { 1, 4, 7, 10, 13 }.Select(cell => Frame(cell) != null));
                    }
                    Spin(game, Scatters(8, 3));
                    // Three scatters on the top row pay the three-of-a-kind scatter pay times 21,
                    // and only the scatter cells 0, 3 and 6 get the frame.
                    Assert.Equal(Def(id).Pays[8][3] * 21, GameState.FreeGame.ScatterScore);
                    Assert.Equal(new[] { "frame_2", "frame_2", "frame_2", null }, new[] { 0, 3, 6, 9 }.Select(Frame));
                }
            }
        }

        [Fact]
        public void SecretElixirsBottleOnALineMultipliesItsWinAndTheFifthReelShowsTheBottlesOfItsCellsAfterTheFreeGamesIntroToo()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "secretelixir");
                var gap = float.MaxValue;
                // The callback runs during the spin and keeps the smallest vertical gap between
                // neighbouring icons of the fifth reel.
                Spin(game, Scatters(12, 3), () =>
                {
                    var ys = GameObject.Find("Reels/Reel4").transform.Cast<Transform>().Select(icon => icon.localPosition.y).OrderBy(y => y).ToList();
                    gap = Mathf.Min(gap, ys.Zip(ys.Skip(1), (a, b) => b - a).Min());
                });
                Assert.True(gap > 0.5f, "the bottles of the fifth reel overlap while it scrolls for the free games");
                Spin(game, Grid("5,1,3,5,2,4,5,3,1,1,4,2,5,1,3"));
                Assert.Equal(Def("secretelixir").Pays[5][3] * 5, Round.LinesScore[2]);
                Assert.Equal(new[] { "x5", "x5", "x5", "5:multiplier" }, new[] { 0, 3, 6 }.Select(cell => Sprite("Cell" + cell + "/multiplierRenderer")).Append(Sprite("Cell12/Animation")));
                var reel = GameObject.Find("Reels/Reel4").transform.Cast<Transform>().Select(icon => icon.name).ToList();
                // The reel's icons are reordered as it scrolls, so each row's bottle is found by
                // the index of its Row child. Symbol 1 is not one of the bottles 2, 3 and 5, so
                // row 1 shows the empty bottle.
                Assert.Equal(new[] { "bottle_5", "bottle_empty", "bottle_3" }, Enumerable.Range(0, 3).Select(row => Sprite("MultiplierReel/Bottle" + reel.IndexOf("Row" + row))));
            }
        }

        /// <summary>
        /// Returns the sprite name, or null when the renderer has no sprite, which is how the tests
        /// tell an unframed cell.
        /// </summary>
        private static string Sprite(string path) => Commands.Find(path).GetComponent<SpriteRenderer>().sprite?.name;

        private static string Frame(int cell) => Sprite("Cell" + cell + "/frameRenderer");
    }
}
