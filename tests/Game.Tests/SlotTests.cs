using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Server;
using Player;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The slot engine through the player's scenes: download, enter, spin, free spins, risk and
    /// bonus games, levels; then the rules they rest on.
    /// </summary>
    public class SlotTests
    {
        /// <summary>Gnome's top row 5 5 5 1 2 wins on line 2 only; Angel has its scatter 10 on three reels.</summary>
        private static readonly int[] LineTwoWin = { 5, 1, 3, 5, 2, 4, 5, 3, 1, 1, 4, 2, 2, 6, 7 };
        private static readonly int[] ThreeScatters = { 10, 1, 2, 3, 10, 4, 5, 6, 10, 1, 2, 3, 4, 5, 6 };
        private static readonly int[] ThreeNines = { 9, 1, 2, 3, 9, 4, 5, 6, 9, 1, 2, 3, 4, 5, 6 };

        private static SlotController Slot => CommonHelper.SlotController;

        private static CurrentGameState Round => GameState.CurrentGame;

        private static void Click(string name) => Assert.Null(Commands.Click(name));

        private static bool Shown(string path) => Commands.Find(path) != null;

        private static GameServer.Play Server(TestGame game, string id) => game.Server.GetUser(Device.Phone.Login).Plays[id];

        private static int Requests(TestGame game, string path) => game.Server.RequestLog.Count(call => call.StartsWith("POST " + path));

        /// <summary>
        /// Logs in, puts the slot's bundle on disk and plays its tile from the hall.
        /// </summary>
        private static void Enter(TestGame game, string id)
        {
            game.Start();
            Assert.True(game.RunUntil(() => GameObject.Find("SlotsList/Grid/" + id) != null));
            Directory.CreateDirectory(Path.GetDirectoryName(AsyncHttpClient.GetSlotPath(id)));
            File.WriteAllBytes(AsyncHttpClient.GetSlotPath(id), new byte[4096]);
            for (var tries = 0; tries < 5 && Engine.ActiveScene != "slotMenu"; tries++)
            {
                Commands.Click("SlotsList/Grid/" + id);
                game.RunUntil(() => Engine.ActiveScene == "slotMenu", 1);
            }
            Assert.True(game.RunUntil(() => Slot != null && Slot.SlotReelsManager.GetSlotInfo() != null));
        }

        private static void Spin(TestGame game, params int[] symbols)
        {
            if (symbols.Length > 0)
            {
                game.Server.QueueSymbols(symbols);
            }
            Click("SpinButton");
            Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled, 600));
        }

        private static string[] Reels()
        {
            return Enumerable.Range(0, 15).Select(cell => GameObject.Find("Reels/Reel" + cell / 3 + "/Row" + cell % 3).GetComponent<SpriteRenderer>().sprite.name).ToArray();
        }

        [Fact]
        public void ASlotIsDownloadedFromTheHallAndUpdatedWhenTheServerHasANewVersion()
        {
            var gnome = GameServer.Server.Games.First(g => g.Id == "gnome");
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => Shown("gnome/DownloadButton")));
                game.Server.InjectFault("/slots/", 500, "INTERNAL_ERROR", "broken");
                Click("gnome/DownloadButton");
                Click("DownloadSlot(Clone)/DownloadButton");
                Assert.True(game.RunUntil(() => Device.Phone.Toasts.Contains("Произошла ошибка во время загрузки. Попробуйте позже.")));
                Assert.True(Shown("gnome/DownloadButton"));
                Assert.False(User.IsSlotDownloaded("gnome"));

                Click("gnome/DownloadButton");
                Assert.Equal("Gnome", GameObject.Find("DownloadSlot(Clone)/Title").GetComponent<UILabel>().text);
                Click("DownloadSlot(Clone)/DownloadButton");
                Assert.True(game.RunUntil(() => User.IsSlotDownloaded("gnome") && !Shown("gnome/ProgressBar")));
                Assert.Contains(game.Log, line => line.Contains("Downloading percent 100%"));
                Assert.False(Shown("gnome/DownloadButton") || Shown("gnome/UpdateButton"));
                Assert.Equal("1", GamePrefs.GetString("slotVersion_gnome"));
                Assert.True(game.RunUntil(() => GameObject.Find("SlotsList/Grid/gnome").GetComponent<BoxCollider>().enabled));

                gnome.Version = 2;
                try
                {
                    game.Restart();
                    game.Start();
                    Assert.True(game.RunUntil(() => Shown("gnome/UpdateButton")));
                    Click("gnome/UpdateButton");
                    Click("DownloadSlot(Clone)/DownloadButton");
                    Assert.True(game.RunUntil(() => GamePrefs.GetString("slotVersion_gnome") == "2"));
                    Assert.False(Shown("gnome/UpdateButton"));
                    Assert.False(SessionData.Instance.SlotList.First(s => s.Id == "gnome").UpdateSlot);
                }
                finally
                {
                    gnome.Version = 1;
                }
            }
        }

        [Fact]
        public void PlayLoadsTheSlotWithTheServersBetsAndBackReturnsToTheHall()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                Assert.Contains(game.Server.RequestLog, call => call.StartsWith("GET /mobile/game/state/gnome"));
                Assert.Equal("gnome", Round.Game);
                Assert.Equal(GameServer.Server.BetsFor(1), SessionData.Instance.Bets);
                Assert.Same(Slot.transform, Slot.SlotReelsManager.GetSlotInfo().transform.parent);
                Assert.Equal("21", GameObject.Find("InfoBar/Lines").GetComponent<UILabel>().text);
                Click("BackButton");
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "Gamehall"));
            }
        }

        [Fact]
        public void ASpinTakesTheBetShowsTheServersSymbolsAndEachWinAndTheTakeAddsTheWin()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                var coins = User.Coins;
                Spin(game, LineTwoWin);
                var win = GameServer.Server.Games.First(g => g.Id == "gnome").Pays[5][3];
                Assert.Equal(LineTwoWin.Select(s => "gnome_" + s), Reels());
                Assert.Equal(coins - 21, User.Coins);
                Assert.Equal("2", GameObject.Find("InfoBox/Win/LineNumber").GetComponent<UILabel>().text);
                Assert.Equal(StringUtil.FormatMoney(win), GameObject.Find("InfoBox/Win/LineScore").GetComponent<UILabel>().text);
                Assert.Equal((ulong)win, CommonHelper.SlotMenuInfoBar.Win);
                game.RunUntil(() => Shown("InfoBox/Risk"), 3);
                Assert.True(Shown("InfoBox/Risk"));
                Click("TakeButton");
                Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
                Assert.Equal(coins - 21 + (long)win, User.Coins);
            }
        }

        [Fact]
        public void LinesBetAndMaxBetChangeThePlayAutoplayStopsOnAPopupAndResumesAndTooLittleMoneyAsksForMore()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                Click("LinesButton");
                Click("BetButton");
                Spin(game);
                Assert.Contains(game.Server.RequestLog, call => call.StartsWith("POST /mobile/game/spin/gnome") && call.EndsWith("linesCount=1&betLine=2"));
                Click("MaxBetButton");
                Assert.Equal((21, GameServer.Server.BetsFor(1).Max()), (Round.Lines, Round.Bet));
                Click("LinesButton");

                Click("AutoplayButton");
                Assert.True(game.RunUntil(() => Requests(game, "/mobile/game/spin/") >= 4));
                PopupManager.Open("NewStatus");
                Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled, 60));
                var spins = Requests(game, "/mobile/game/spin/");
                game.RunUntil(() => false, 10);
                Assert.Equal(spins, Requests(game, "/mobile/game/spin/"));
                Assert.True(SessionData.Instance.IsAutoplayWasStopped);
                PopupManager.Close("NewStatus");
                Click("ResumeAutoplayButton");
                Assert.True(game.RunUntil(() => Requests(game, "/mobile/game/spin/") > spins + 1));
                Click("AutoplayButton");
                Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled, 60));

                game.Server.GetUser(Device.Phone.Login).Balance = SessionData.Instance.TempUserBalance = 1;
                Click("SpinButton");
                Assert.True(PopupManager.IsPopupOpened("NotEnoughMoney"));
                Assert.True(Slot.spinButton.isEnabled);
            }
        }
    }
}
