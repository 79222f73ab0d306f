/*
 * Plays Big Robbery, Island, Alcatraz and Pirate through the scenes: a winning spin, then repeated
 * bonus spins until the wanted round appears, then the risk game, including an idle animation and
 * a lost connection during Island's lines round. The second half skips the scenes and uses Play,
 * Ask and Bonus to call ServerHelper directly. Bonus queues the grid, spins and picks until no
 * lives are left, keeping a copy of every reply. AssertOneLife and the rule tests then check the
 * sequences of those replies against the rules for pays, vaults, doors, rolls, chests, rocks and
 * the raft.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Server;
using Player;
using UnityEngine;
using UnitySlot;
using Xunit;
using static Game.Tests.SlotTests;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// Big Robbery, Island, Alcatraz and Pirate through the player's scenes: enter from the hall,
    /// spin, the bonus rounds and the risk game; then the server's rules their rounds rest on.
    /// </summary>
    public class Games8aTests
    {
        /// <summary>Big Robbery's keys (13) on cells 1 and 4 beside a line 2 win of three 5s.</summary>
        private static readonly int[] TwoKeys = { 5, 13, 3, 5, 13, 4, 5, 3, 1, 1, 4, 2, 2, 6, 7 };

        /// <summary>
        /// Risks the win once on the pick, then takes what is left.
        /// </summary>
        private static void Risk(TestGame game, string pick, System.Action shown = null)
        {
            // The shown callback, when given, runs while the double game is open, so a test can
            // check its display before the result.
            var win = Double(game, pick, shown);
            Assert.Equal(Round.IsDoubleWin ? win * 2 : 0, Round.TotalWinScore);
            Take(game);
        }

        [Fact]
        public void BigRobberyPaysTwoKeysPlaysItsVaultsAndDoorsAndRisksOnTheBags()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "bigrobbery");
                var street = Commands.Find("MainGame/Street").transform;
                // Returns the highest house number among the street's children, with names that
                // are not numbers counting as 0. A rise after a spin means a house was added.
                int Houses() => street.Cast<UnityEngine.Transform>().Select(t => int.TryParse(t.name, out var n) ? n : 0).Max();
                var houses = Houses();
                Spin(game, TwoKeys);
                Assert.True(Houses() > houses);
                Assert.Equal(0, Commands.Find("Street/Car").GetComponent<Animator>().speed);
                Assert.Equal(new[] { 2 }, Round.WinLines);
                Assert.True(GameState.FreeGame.ScatterScore > 0);
                Assert.True(Played(game, "key2") && Played(game, "win:3") && Played(game, "reel:stop"));
                Assert.True(Commands.Find("MainGame/Cell1/Frame").GetComponent<SpriteRenderer>().sprite != null);
                AssertWinTaken(game, "bigrobbery");

                // Spins five 9s until a spin starts the doors, but for no more than 10 tries.
                // Every spin that only reaches the vaults must call the safe endpoint and end back
                // in the main game with neither bonus panel left open.
                for (var tries = 0; Requests(game, "/mobile/game/door/bigrobbery") == 0; tries++)
                {
                    Assert.True(tries < 10);
                    Spin(game, FiveNines);
                    Assert.True(Requests(game, "/mobile/game/safe/bigrobbery") > 0);
                    Assert.True(Shown("bigrobbery(Clone)/MainGame"));
                    Assert.False(Shown("BonusGame/Safe") || Shown("BonusGame/Door"));
                    AssertWinTaken(game, "bigrobbery");
                }

                Spin(game, TwoKeys);
                // Only log entries after this count are searched, so that a reward or risk:lose
                // sound from earlier in the test does not count.
                var seen = game.Log.Count;
                Risk(game, "DoubleGame/LeftBag");
                Assert.True(game.RunUntil(() => Played(game, Round.IsDoubleWin ? "reward" : "risk:lose", seen), 1));
            }
        }

        [Fact]
        public void IslandShowsItsWinsPlaysItsLinesRoundAndRisksOnRedOrBlack()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "island");
                Spin(game, LineTwoWin);
                Assert.Equal(new[] { 2 }, Round.WinLines);
                Assert.True(Played(game, "win:3"));
                Assert.StartsWith("Выигрыш", Text("island(Clone)/MainGame/InfoBox"));
                AssertWinTaken(game, "island");

                // Each three-9s spin must make exactly one door request. The loop ends once the
                // lines round has played its win sound, and gives up after 10 tries.
                for (var tries = 0; !Played(game, "sbonus:win"); tries++)
                {
                    Assert.True(tries < 10);
                    var doors = Requests(game, "/mobile/game/door/island");
                    Spin(game, ThreeNines);
                    Assert.Equal(doors + 1, Requests(game, "/mobile/game/door/island"));
                    Assert.False(Shown("island(Clone)/BonusGame"));
                    AssertWinTaken(game, "island");
                }
                Assert.True(Played(game, "move:num:bns"));

                Spin(game, LineTwoWin);
                Risk(game, "RedBlackGame/RedButton");
            }
        }

        [Fact]
        public void IslandsLinesRoundWaitsForItsPickAfterAnIdleManAndPlaysAgainAfterALostConnection()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "island");
                Spin(game, ThreeNines);
                Part<Island.SBGManAnimator>("Line0/Man").IdleActionAnimations.Add(new AnimationSequence { Sprites = { Sprite.Create("Idle") } });
                game.Server.QueueSymbols(ThreeNines);
                Click("SpinButton");
                Assert.True(game.RunUntil(() => Shown("SuperBonus/Line0")));
                game.RunUntil(() => false, 12);
                Assert.True(Shown("SuperBonus/Line0"));

                // Stopping the server before the pick makes the request fail. After reconnecting,
                // the round closes with no popup left, and a new three-9s spin still makes one
                // door request.
                game.Server.Stop();
                Click("SuperBonus/Line1");
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("LostConnection")));
                game.Server.Start();
                Click("ReconnectButton");
                Assert.True(game.RunUntil(() => !Shown("island(Clone)/BonusGame") && !PopupManager.IsOpenedPopupExist()));
                var doors = Requests(game, "/mobile/game/door/island");
                Spin(game, ThreeNines);
                Assert.Equal(doors + 1, Requests(game, "/mobile/game/door/island"));
            }
        }

        [Fact]
        public void AlcatrazShowsItsLinesPlaysItsRocksAndRaftAndRisksOnRedOrBlack()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "alcatraz");
                Spin(game, LineTwoWin);
                Assert.Equal("2", Text("InfoBox/Win/LineNumber"));
                Assert.Equal(StringUtil.FormatMoney(Round.LinesScore[2]), Text("InfoBox/Win/LineScore"));
                // A full real second passes before the risk prompt is checked, and the check then
                // allows a short run of 1.
                System.Threading.Thread.Sleep(1000);
                Assert.True(game.RunUntil(() => Shown("InfoBox/Risk"), 1));
                AssertWinTaken(game, "alcatraz");

                for (var tries = 0; Requests(game, "/mobile/game/door/alcatraz") == 0; tries++)
                {
                    Assert.True(tries < 10);
                    Spin(game, FiveNines);
                    Assert.True(Played(game, "main:bonus:start") && Played(game, "bonus:rock"));
                    Assert.True(Shown("alcatraz(Clone)/MainGame"));
                    AssertWinTaken(game, "alcatraz");
                }
                Assert.True(Played(game, "superbonus:back"));

                Spin(game, LineTwoWin);
                // While the double game is open, its value shows twice the current win, formatted
                // as money.
                Risk(game, "DoubleGame/RedButton", () => Assert.Equal(StringUtil.FormatMoney((ulong)Round.TotalWinScore * 2),
                    Text("DoubleGame/InfoBox/Value")));
            }
        }

        [Fact]
        public void PirateShowsItsLinesPlaysItsBarrelsAndChestsAndRisksOnTheDice()
        {
            using (var game = new TestGame())
            {
                EnterAtItsLevel(game, "pirate");
                Spin(game, LineTwoWin);
                Assert.Equal("2", Part<UILabel>("InfoBox/Win/LineNumber").text);
                Assert.Equal("pirate_5", Part<UI2DSprite>("InfoBox/Win/Icons/Icon0").sprite2D.name);
                Assert.False(Part<UI2DSprite>("InfoBox/Win/Icons/Icon3").gameObject.activeSelf);
                Assert.True(Shown("InfoBox/Risk"));
                Assert.Equal("PistolShot", Commands.Find("MainGame/Pirate").GetComponent<Animator>().currentStateName);
                AssertWinTaken(game, "pirate");

                game.Server.QueueSymbols(FiveNines);
                Click("SpinButton");
                // Waits until the info box shows the barrel-bonus sprite. Commands.Find may return
                // null before that, which the null-conditional covers.
                Assert.True(game.RunUntil(() => Commands.Find("InfoBox/Common")?.GetComponent<SpriteRenderer>().sprite.name == "barrelBonusInfoSprite"));
                Settle(game);
                Assert.True(Played(game, "main:barrel:start") && Played(game, "bonus:barrel:dice:stop"));
                Assert.True(Requests(game, "/mobile/game/superBarrels/pirate") > 0);
                AssertWinTaken(game, "pirate");

                game.Server.QueueSymbols(FiveTens);
                Click("SpinButton");
                // A chest is clicked until the spin button comes back, with n counting the chests.
                // Each wait also ends early if the round finishes between picks.
                for (var n = 1; !Slot.spinButton.isEnabled; n++)
                {
                    Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled || Shown("Chests/Chest" + n)));
                    Commands.Click("Chests/Chest" + n);
                    game.RunUntil(() => Slot.spinButton.isEnabled, 2);
                }
                Assert.True(Played(game, "main:chest:start:5") && Played(game, "bonus:chest:open"));
                Assert.InRange(Requests(game, "/mobile/game/superChests/pirate"), 1, 5);
                AssertWinTaken(game, "pirate");

                // The bet is raised twice before this win, and the doubled value is then drawn as
                // exactly three digits.
                Click("BetButton");
                Click("BetButton");
                Spin(game, LineTwoWin);
                Risk(game, "DoubleGame/RedButton", () =>
                {
                    var value = Commands.Find("DoubleGame/InfoBox/Value");
                    Assert.Equal((ulong)Round.TotalWinScore * 2, value.GetComponent<SpriteNumber>().Value);
                    var digits = value.transform.Cast<Transform>().ToList();
                    Assert.Equal(3, digits.Count);
                    Assert.All(digits, digit => Assert.Equal(0.25f, digit.localScale.x));
                    // Each digit is scaled to 0.25, and their x positions add up to 0 (to three
                    // decimals), so the number is centred.
                    Assert.Equal(0f, digits.Sum(digit => digit.localPosition.x), 3);
                });
                Assert.True(game.RunUntil(() => Played(game, "risk:win") || Played(game, "risk:lose"), 3));
            }
        }

        /// <summary>
        /// Logs in and makes the game the current one at one coin on every line.
        /// </summary>
        private static void Play(TestGame game, string id)
        {
            // Only a login is needed here. The tests below set the round's game, bet and lines
            // directly instead of entering through the hall.
            game.Start();
            Assert.True(game.RunUntil(() => SessionData.Instance.IsLoggedIn));
            Round.Game = id;
            Round.Bet = 1;
            Round.Lines = GameServer.Server.Lines.Length;
        }

        /// <summary>
        /// Runs one request of ServerHelper to its answer.
        /// </summary>
        private static void Ask(TestGame game, System.Action<System.Action, System.Action> request)
        {
            var done = false;
            // Success and failure both end the wait, so a failed request is caught by the IsError
            // check instead of by a timeout.
            request(() => done = true, () => done = true);
            Assert.True(game.RunUntil(() => done));
            Assert.False(Round.IsError);
        }

        /// <summary>
        /// Spins on the symbols and picks in the bonus they start until the server leaves no life,
        /// a door pick where door says so, with each reply.
        /// </summary>
        private static List<BonusGameState> Bonus(TestGame game, int[] symbols, System.Func<List<BonusGameState>, bool> door)
        {
            // Clears the line scores before each spin, so a win left from the previous round is
            // not carried into this one.
            game.Server.QueueSymbols(symbols);
            Round.LinesScore.Clear();
            Ask(game, (done, failed) => ServerHelper.Spin(response => done(), failed));
            // The spin must open exactly one bonus round before any pick is made.
            Assert.Single(Round.CurrentSuperGames);
            var picks = new List<BonusGameState>();
            do
            {
                // The predicate sees the picks so far and chooses between a door and a vault
                // request for the next pick. The do loop always makes at least one pick.
                Ask(game, door(picks) ? ServerHelper.DoorBonusGameRequest : (System.Action<System.Action, System.Action>)ServerHelper.SafeBonusGameRequest);
                var reply = GameState.BonusGame;
                // The reply fields are copied into a new state, so each entry keeps the values
                // from its own pick.
                picks.Add(new BonusGameState { Score = reply.Score, Coef = reply.Coef, Lives = reply.Lives, Symbol = reply.Symbol, StartDoorGame = reply.StartDoorGame });
            }
            while (picks.Last().Lives > 0);
            return picks;
        }

        /// <summary>
        /// A round of one life: every pick wins but the last, which takes the life; at most max picks.
        /// </summary>
        private static void AssertOneLife(List<BonusGameState> picks, int max)
        {
            // For example, scores 30, 50, 0 with lives 1, 1, 0 pass with max 5, but a 0 before the
            // last pick fails.
            Assert.InRange(picks.Count, 1, max);
            Assert.All(picks.SkipLast(1), pick => Assert.True(pick.Score > 0 && pick.Lives == 1));
            Assert.Equal((0d, 0), (picks.Last().Score, picks.Last().Lives));
        }

        [Fact]
        public void BigRobberysKeysPayFromTwoAndItsVaultsEndAtTheSecondEmptyOneOrAKeyToTheDoors()
        {
            using (var game = new TestGame())
            {
                Play(game, "bigrobbery");
                foreach (var (keys, pays) in new[] { (0, 0), (1, 0), (2, 1), (3, 2) })
                {
                    // Puts keys (13) in the bottom row of the first keys reels and 1 + row
                    // everywhere else, so no line wins. Two keys must pay 21 and three keys 42,
                    // while none or one pays nothing.
                    game.Server.QueueSymbols(Enumerable.Range(0, 15).Select(cell => cell % 3 == 2 && cell / 3 < keys ? 13 : 1 + cell % 3).ToArray());
                    Round.LinesScore.Clear();
                    Ask(game, (done, failed) => ServerHelper.Spin(response => done(), failed));
                    Assert.Equal(pays * 21, GameState.FreeGame.ScatterScore);
                }
                var doors = 0;
                for (var n = 0; n < 20; n++)
                {
                    // Once any pick has started the doors, every later pick is a door request.
                    var picks = Bonus(game, FiveNines, done => done.Any(pick => pick.StartDoorGame));
                    // FindIndex returns -1 when no pick started the doors, so vaults is 0 in that
                    // case. Otherwise it is the 1-based position of the key pick.
                    var vaults = picks.FindIndex(pick => pick.StartDoorGame) + 1;
                    if (vaults == 0)
                    {
                        // Without a key, the vaults end at the second empty one, which leaves 2 to
                        // 4 picks.
                        Assert.Equal(2, picks.Count(pick => pick.Score == 0));
                        Assert.InRange(picks.Count, 2, 4);
                        continue;
                    }
                    doors++;
                    Assert.InRange(picks.Take(vaults).Count(pick => pick.Score == 0), 0, 1);
                    Assert.True(picks[vaults - 1].Score > 0);
                    // With a key, the vaults up to it hold at most one empty one, the key pick
                    // itself scores, and the doors that follow play one life of at most 5 picks.
                    AssertOneLife(picks.Skip(vaults).ToList(), 5);
                }
                // Over 20 rounds, both outcomes must happen at least once.
                Assert.InRange(doors, 1, 19);
            }
        }

        [Fact]
        public void PiratesRollsAndChestsWinUntilTheirOneLifeIsLostAndAlcatrazsRaftFollowsFourRocks()
        {
            using (var game = new TestGame())
            {
                Play(game, "pirate");
                // Keeps the 10s on the first three reels and fills the last two reels with 1 to 6,
                // for a three-chest start.
                var threeTens = FiveTens.Take(9).Concat(new[] { 1, 2, 3, 4, 5, 6 }).ToArray();
                for (var n = 0; n < 10; n++)
                {
                    var rolls = Bonus(game, FiveNines, done => false);
                    AssertOneLife(rolls, 5);
                    // Every winning roll shows a die from 1 to 4, and the losing roll shows 0.
                    Assert.All(rolls.SkipLast(1), roll => Assert.InRange(roll.Symbol, 1, 4));
                    Assert.Equal(0, rolls.Last().Symbol);
                    AssertOneLife(Bonus(game, threeTens, done => false), 3);
                }
                // Only the round's game is switched, and the same login is reused for Alcatraz.
                Round.Game = "alcatraz";
                var rafts = 0;
                for (var n = 0; n < 20; n++)
                {
                    // After four scoring rock picks, every later pick is a raft request.
                    var picks = Bonus(game, ThreeNines, done => done.Count(pick => pick.Score > 0) >= 4);
                    // Lists the 1-based positions of the scoring picks and takes the fourth, or
                    // picks.Count when there are fewer than four. For scores 10, 0, 20, 30, 40, 0
                    // the positions are 1, 3, 4, 5, so rocks is 5.
                    var rocks = picks.Select((pick, i) => pick.Score > 0 ? i + 1 : 0).Where(i => i > 0).Skip(3).FirstOrDefault(picks.Count);
                    if (rocks == picks.Count)
                    {
                        // Without a raft, the rocks end at the second empty pick.
                        Assert.Equal(2, picks.Count(pick => pick.Score == 0));
                        continue;
                    }
                    rafts++;
                    Assert.InRange(rocks, 4, 5);
                    // The fourth scoring rock comes at pick 4 or 5, so at most one rock before it
                    // is empty. The raft picks that follow play one life of at most 6 picks.
                    AssertOneLife(picks.Skip(rocks).ToList(), 6);
                }
                Assert.InRange(rafts, 1, 19);
            }
        }
    }
}
