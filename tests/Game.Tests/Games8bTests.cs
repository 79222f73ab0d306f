using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;
using static Game.Tests.SlotTests;

namespace Game.Tests
{
    /// <summary>
    /// Sweet Life, Monkey, Fairy Land 2 and Garage through the player's scenes: a spin with its
    /// info box, the bonus game to its second stage and back, the risk game; then the rules they
    /// rest on.
    /// </summary>
    public class Games8bTests
    {
        /// <summary>
        /// Enters the game from the hall for a player of its level.
        /// </summary>
        private static TestGame Start(string id)
        {
            var game = new TestGame();
            game.Server.AddUser(Device.Phone.Login).Level = GameServer.Server.Games.First(g => g.Id == id).MinLevel;
            Enter(game, id);
            return game;
        }

        /// <summary>
        /// Spins on the symbols and plays the bonus game that opens to its end, touching the pick
        /// touched longest ago, a pause apart; lives, if given, are the bonus game's on the server.
        /// </summary>
        private static void Play(TestGame game, int[] symbols, int lives = 0)
        {
            Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled));
            game.Server.QueueSymbols(symbols);
            Click("SpinButton");
            var touched = new Dictionary<UIButton, int>();
            for (var n = 0; n < 30; n++)
            {
                Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled || Picks().Any(), 600));
                if (Slot.spinButton.isEnabled)
                {
                    return;
                }
                if (n == 0 && lives > 0)
                {
                    Server(game, Round.Game).Bonus.Lives = lives;
                }
                var pick = Picks().OrderBy(button => touched.TryGetValue(button, out var last) ? last : -1).First();
                touched[pick] = n;
                Click(Player.Screen.PathOf(pick.transform));
                game.RunUntil(() => false, 12);
            }
            var screen = new System.IO.StringWriter();
            Player.Screen.Print(screen);
            Assert.Fail(screen + string.Join("\n", game.Log.TakeLast(60)));
        }

        private static IEnumerable<UIButton> Picks()
        {
            return Slot.GetComponentsInChildren<UIButton>().Where(button => Player.Screen.PathOf(button.transform).Contains("/BonusGame/")
                && button.isEnabled && button.GetComponent<Collider>().enabled);
        }

        private static bool Played(TestGame game, string clip) => game.Log.Any(line => line.EndsWith("Play " + clip));

        private static T Part<T>(string path) where T : Component => Commands.Find(path).GetComponent<T>();

        /// <summary>
        /// Opens the risk game on the win and plays one step of it, the slot's limit set to one.
        /// </summary>
        private static double Double(TestGame game, string pick)
        {
            Slot.SlotReelsManager.GetSlotInfo().GetComponentInChildren<RiskStepController>(true).MaxDoublesCount = 1;
            var win = Round.TotalWinScore;
            Click("DoubleButton");
            Assert.True(game.RunUntil(() => Shown(pick)));
            game.RunUntil(() => false, 1);
            Click(pick);
            Assert.True(game.RunUntil(() => !Shown("DoubleGame"), 20));
            Engine.Step();
            return win;
        }

        [Fact]
        public void SweetLifeShowsItsWinsPlaysTheBeehivesThenTheBearsAndTheBearsRedBlack()
        {
            using (var game = Start("sweetlife"))
            {
                Play(game, LineTwoWin);
                var win = Round.TotalWinScore;
                Assert.Equal("line_2", Part<SpriteRenderer>("InfoBox/Win/LineNumber").sprite.name);
                Assert.Equal(StringUtil.FormatMoney(win), Part<UILabel>("InfoBox/Win/LineScore").text);
                Assert.Equal("Eating", Part<Animator>("MainGame/Bear").currentStateName);

                Double(game, "DoubleGame/RedButton");
                Assert.True(Played(game, "risk:hit"));
                Assert.Equal(Round.IsDoubleWin ? 2 * win : 0, Round.TotalWinScore);
                Assert.True(Played(game, Round.IsDoubleWin ? "risk:win" : "risk:buzz"));
                Commands.Click("TakeButton");

                Play(game, FiveNines, 9);
                Assert.True(Played(game, "main:bonus:start"));
                Assert.Equal(5, Requests(game, "/mobile/game/safe/sweetlife"));
                Assert.Equal(1, Requests(game, "/mobile/game/door/sweetlife"));
                Assert.True(Played(game, "bonus:open"));
                BackToTheReels(game, "sweetlife");
            }
        }

        [Fact]
        public void MonkeyAnimatesItsSpinsPullsTheRopesThenPicksATableAndPlaysTheFiveCards()
        {
            using (var game = Start("monkey"))
            {
                Play(game, LineTwoWin);
                var main = Part<Animator>("MainGame/Monkey");
                Assert.Equal(new[] { "StartSpin", "EndSpin", "WinMessage" }, main.setTriggers.Where(t => t == "StartSpin" || t == "EndSpin" || t == "WinMessage"));
                Assert.True(main.GetBool("helmet"));

                var win = Double(game, "DoubleGame/Card1");
                var result = Round.TotalWinScore == 2 * win ? "Win" : Round.TotalWinScore == win ? "Forward" : "Lose";
                Assert.Contains(result, Slot.GetComponentInChildren<Monkey.DoubleAnimator>(true).GetComponent<Animator>().setTriggers);
                Commands.Click("TakeButton");

                for (var rounds = 0; Requests(game, "/mobile/game/door/monkey") == 0; rounds++)
                {
                    Assert.True(rounds < 10);
                    Play(game, FiveNines);
                    Assert.True(Played(game, "main:bonus:start_music"));
                    Assert.True(Played(game, "bonus:hit") || Played(game, "bonus:eat"));
                    BackToTheReels(game, "monkey");
                }
                Assert.True(Played(game, "bonus:door:open"));
            }
        }

        [Fact]
        public void FairyLandShowsItsWinsLeadsTheFrogOverTheLeavesToTheCrocodilesAndPlaysRedBlack()
        {
            using (var game = Start("fairyland2"))
            {
                Play(game, LineTwoWin);
                Assert.Equal("2", Part<UILabel>("InfoBox/Win/LineNumber").text);
                Assert.Equal(StringUtil.FormatMoney(Round.TotalWinScore), Part<UILabel>("InfoBox/Win/LineScore").text);

                var win = Double(game, "DoubleGame/BlackButton");
                Assert.True(Played(game, "risk:wait"));
                Assert.Equal(Round.IsDoubleWin ? 2 * win : 0, Round.TotalWinScore);
                Commands.Click("TakeButton");

                for (var rounds = 0; Requests(game, "/mobile/game/door/fairyland2") == 0; rounds++)
                {
                    Assert.True(rounds < 20);
                    Play(game, FiveNines);
                    Assert.True(Played(game, "main:bonus:start") && Played(game, "bonus:background"));
                    BackToTheReels(game, "fairyland2");
                }
                Assert.True(Played(game, "superbonus:background"));
                Assert.True(Played(game, "superbonus:win") || Played(game, "superbonus:die"));
            }
        }
    }
}
