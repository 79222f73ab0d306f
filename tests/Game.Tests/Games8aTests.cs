using System.Collections.Generic;
using System.Linq;
using Player;
using UnityEngine;
using UnitySlot;
using Xunit;
using static Game.Tests.SlotTests;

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
        private static readonly int[] FiveTens = { 10, 1, 2, 10, 3, 4, 10, 5, 6, 10, 7, 8, 10, 1, 2 };

        private static void EnterAt(TestGame game, string id)
        {
            game.Server.AddUser(Device.Phone.Login).Level = GameServer.Server.Games.First(g => g.Id == id).MinLevel;
            Enter(game, id);
        }

        private static bool Logged(TestGame game, string line, int from = 0) => game.Log.Skip(from).Any(l => l.EndsWith(line));

        /// <summary>
        /// The win of the round is the server's, shown in the win field, and taken into the balance.
        /// </summary>
        private static void AssertWinTaken(TestGame game, string id)
        {
            Assert.Equal(Server(game, id).Risk, Round.TotalWinScore);
            Assert.Equal((ulong)Round.TotalWinScore, CommonHelper.SlotMenuInfoBar.Win);
            Commands.Click("TakeButton");
            Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
        }

        [Fact]
        public void BigRobberyPaysTwoKeysPlaysItsVaultsAndDoorsAndRisksOnTheBags()
        {
            using (var game = new TestGame())
            {
                EnterAt(game, "bigrobbery");
                Spin(game, TwoKeys);
                Assert.Equal(new[] { 2 }, Round.WinLines);
                Assert.True(GameState.FreeGame.ScatterScore > 0);
                Assert.True(Logged(game, "Play key2") && Logged(game, "Play win:3") && Logged(game, "Play reel:stop"));
                Assert.True(Commands.Find("MainGame/Cell1/Frame").GetComponent<SpriteRenderer>().sprite != null);
                AssertWinTaken(game, "bigrobbery");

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
                var win = Round.TotalWinScore;
                var seen = game.Log.Count;
                Click("DoubleButton");
                Assert.True(game.RunUntil(() => Shown("DoubleGame/LeftBag")));
                Click("LeftBag");
                Assert.True(game.RunUntil(() => !Shown("DoubleGame"), 10));
                Assert.Equal(Round.IsDoubleWin ? win * 2 : 0, Round.TotalWinScore);
                Assert.True(game.RunUntil(() => Logged(game, Round.IsDoubleWin ? "Play reward" : "Play risk:lose", seen), 1));
                Commands.Click("TakeButton");
                Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
            }
        }
    }
}
