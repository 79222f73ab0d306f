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
        internal static readonly int[] LineTwoWin = { 5, 1, 3, 5, 2, 4, 5, 3, 1, 1, 4, 2, 2, 6, 7 };
        internal static readonly int[] ThreeScatters = { 10, 1, 2, 3, 10, 4, 5, 6, 10, 1, 2, 3, 4, 5, 6 };
        internal static readonly int[] ThreeNines = { 9, 1, 2, 3, 9, 4, 5, 6, 9, 1, 2, 3, 4, 5, 6 };
        internal static readonly int[] FiveNines = { 9, 1, 2, 9, 3, 4, 9, 5, 6, 9, 7, 8, 9, 1, 2 };

        internal static SlotController Slot => CommonHelper.SlotController;

        internal static CurrentGameState Round => GameState.CurrentGame;

        internal static void Click(string name) => Assert.Null(Commands.Click(name));

        internal static bool Shown(string path) => Commands.Find(path) != null;

        internal static GameServer.Play Server(TestGame game, string id) => game.Server.GetUser(Device.Phone.Login).Plays[id];

        internal static int Requests(TestGame game, string path) => game.Server.RequestLog.Count(call => call.StartsWith("POST " + path));

        /// <summary>
        /// Logs in, puts the slot's bundle on disk and plays its tile from the hall (or, for a
        /// slot not yet in the hall, loads it as the tile would).
        /// </summary>
        internal static void Enter(TestGame game, string id, bool fromHall = true)
        {
            game.Start();
            Assert.True(game.RunUntil(() => GameObject.Find("SlotsList/Grid/" + id) != null));
            game.RunUntil(() => false, 1);
            Directory.CreateDirectory(Path.GetDirectoryName(AsyncHttpClient.GetSlotPath(id)));
            File.WriteAllBytes(AsyncHttpClient.GetSlotPath(id), new byte[4096]);
            if (!fromHall)
            {
                GamePrefs.Add("selectedSlot", id);
                UnitySlot.Loader.LoadSlot();
            }
            for (var tries = 0; tries < 5 && Engine.ActiveScene != "slotMenu"; tries++)
            {
                Commands.Click("SlotsList/Grid/" + id);
                game.RunUntil(() => Engine.ActiveScene == "slotMenu", 1);
            }
            Assert.True(game.RunUntil(() => Slot != null && Slot.SlotReelsManager.GetSlotInfo() != null));
            Recorder.Messages.Clear();
            Recorder.Wilds.Clear();
            Slot.gameObject.AddComponent<Recorder>();
        }

        /// <summary>
        /// Spins (on the given symbols) and plays the round out, picking in any bonus game that
        /// opens, until the spin button is back.
        /// </summary>
        internal static void Spin(TestGame game, params int[] symbols)
        {
            Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled));
            if (symbols.Length > 0)
            {
                game.Server.QueueSymbols(symbols);
            }
            Click("SpinButton");
            Settle(game);
        }

        internal static void Settle(TestGame game)
        {
            while (true)
            {
                Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled || Pick() != null, 600));
                if (Slot.spinButton.isEnabled)
                {
                    return;
                }
                Click(Player.Screen.PathOf(Pick().transform));
                game.RunUntil(() => false, 4);
            }
        }

        /// <summary>
        /// A pick the open bonus screen takes now.
        /// </summary>
        private static UIButton Pick()
        {
            return Slot.GetComponentsInChildren<UIButton>().FirstOrDefault(button => Player.Screen.PathOf(button.transform).Contains("/BonusGame/")
                && button.isEnabled && button.GetComponent<Collider>().enabled);
        }

        /// <summary>
        /// The bonus game's win is the server's, counted into the win field, the reels back; the
        /// take adds it.
        /// </summary>
        internal static void BackToTheReels(TestGame game, string id)
        {
            Assert.True(Shown(id + "(Clone)/MainGame"));
            Assert.False(Shown("BonusGame"));
            Assert.Empty(Round.CurrentSuperGames);
            Assert.Equal(Server(game, id).Risk, Round.TotalWinScore);
            Assert.Equal((ulong)Round.TotalWinScore, CommonHelper.SlotMenuInfoBar.Win);
            Commands.Click("TakeButton");
            Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
        }

        internal static string[] Reels()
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

                game.Server.InjectFault("/mobile/game/spin/", 500, "INTERNAL_ERROR", "down");
                Spin(game);
                Assert.True(Round.IsError);
                Assert.Equal(LineTwoWin.Select(s => "gnome_" + s), Reels());
                Assert.True(game.RunUntil(() => User.Coins == coins - 21 + (long)win));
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
    
        [Fact]
        public void ThreeScattersStartTheServersFreeSpinsThatTheGameCountsWithItsWildsToTheEnd()
        {
            using (var game = new TestGame())
            {
                Enter(game, "angel");
                Spin(game, ThreeScatters);
                Assert.Equal(0, Server(game, "angel").FreeSpins);
                Assert.True(Requests(game, "/mobile/game/freeSpin/angel") >= 10);
                Assert.Equal(Requests(game, "/mobile/game/freeSpin/angel"), Recorder.Messages.Count(m => m == "SpinStartMessage") - 1);
                Assert.NotEmpty(Recorder.Wilds);
                Assert.All(Recorder.Wilds, wild => Assert.Equal(11, wild));
                Assert.Contains("ShowWinLinesCompletedMessage", Recorder.Messages);
                Assert.False(Shown("FreeSpinsTop") || Shown("FreeSpinsCenter"));
                Assert.Equal(Server(game, "angel").Risk, Round.TotalWinScore);
                Assert.Equal((ulong)Round.TotalWinScore, CommonHelper.SlotMenuInfoBar.Win);
                Click("TakeButton");
                Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
                Spin(game);
                Assert.Equal("CloseFreeSpinMessage", Recorder.Messages[Recorder.Messages.LastIndexOf("SpinMessage") - 1]);
            }
        }

        [Fact]
        public void ThePreDesignedBonusAndTheFruitFreeGamePlayAsTheSpinsReplySetsThem()
        {
            using (var game = new TestGame())
            {
                Enter(game, "fruit", false);
                Spin(game, ThreeNines);
                Assert.Contains("BonusMessage", Recorder.Messages);
                Assert.True(Recorder.Messages.Count(m => m == "BonusSpinMessage") > 0);
                Assert.Empty(Round.PreDesignedBonusData);
                Assert.Equal(Server(game, "fruit").Risk, Round.TotalWinScore);
                Recorder.Messages.Clear();
                Spin(game, ThreeScatters);
                Assert.Equal(0, Server(game, "fruit").FreeSpins);
                Assert.Equal(Requests(game, "/mobile/game/freeGame/fruit"), Recorder.Messages.Count(m => m == "BonusSpinMessage"));
                Assert.Equal(0, GameState.FreeGame.Lives);
                Assert.Equal(Server(game, "fruit").Risk, Round.TotalWinScore);
            }
        }

        [Fact]
        public void MessagesGoInTheOrderTheGameScriptsExpect()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                Spin(game, LineTwoWin);
                var stops = Enumerable.Range(0, 5).SelectMany(reel => Enumerable.Range(0, 3).Select(k => "SetIconMessage " + (reel * 3 + k)).Append("StopReelMessage " + reel));
                Assert.Equal(new[] { "SpinMessage", "SpinStartMessage" }.Concat(stops)
                    .Concat(new[] { "SpinCompleteMessage", "WinSymbolsMessage 1", "WinMessage 2", "ShowWinLinesCompletedMessage" }), Recorder.Messages);
            }
        }

        [Fact]
        public void TheRedBlackGameDoublesAWinClearsALossAndEndsAtItsStepLimit()
        {
            using (var game = new TestGame())
            {
                Enter(game, "angel");
                Slot.GetComponentsInChildren<RiskStepController>(true).First().MaxDoublesCount = 1;
                for (var won = false; !won;)
                {
                    Spin(game, LineTwoWin);
                    var win = Round.TotalWinScore;
                    Click("DoubleButton");
                    Assert.True(game.RunUntil(() => Shown("RedBlackGame/RedButton")));
                    Assert.Equal("1", GameObject.Find("RedBlackGame/Step/StepLabel").GetComponent<UILabel>().text);
                    Click("RedButton");
                    Assert.True(game.RunUntil(() => !Shown("RedBlackGame"), 10));
                    Engine.Step();
                    won = Round.IsDoubleWin;
                    Assert.Equal(won ? win * 2 : 0, Round.TotalWinScore);
                    Assert.Equal(won, Slot.takeButton.isEnabled && !Slot.doubleButton.isEnabled);
                    Commands.Click("TakeButton");
                    Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
                }
            }
        }

        [Fact]
        public void TheFiveCardGameDoublesAHigherCardGoesForwardOnAnEqualOneAndTakeEndsIt()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                for (var taken = false; !taken;)
                {
                    Spin(game, LineTwoWin);
                    Click("DoubleButton");
                    var cards = Slot.GetComponentsInChildren<FiveCardsRiskController>().Single().Cards;
                    Assert.True(game.RunUntil(() => cards[0].openCard));
                    Assert.True(Shown("gnome(Clone)/DoubleGame/InfoBox/Bet"));
                    var win = Round.TotalWinScore;
                    var dealer = CardDescriptor.FromIndex(Round.DealerDoubleCard).IntValue;
                    Click("DoubleGame/Card1");
                    Assert.True(game.RunUntil(() => Slot.RiskStep == 2 && Slot.takeButton.isEnabled || !Shown("DoubleGame"), 10));
                    var card = CardDescriptor.FromIndex(Round.DoubleCards[1]).IntValue;
                    Assert.Equal(card > dealer ? win * 2 : card == dealer ? win : 0, Round.TotalWinScore);
                    Assert.Equal(card == dealer, Round.IsDoubleForward);
                    taken = Shown("DoubleGame");
                    if (taken)
                    {
                        Click("TakeButton");
                        Assert.False(Shown("DoubleGame"));
                    }
                    Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
                }
            }
        }

        /// <summary>
        /// Gnome's lever-and-wagon bonus and chest super game; the safe and door games of
        /// MainBonusController and BonusGameBase play in the bonus slots (Games8bTests, Games8cTests).
        /// </summary>
        [Fact]
        public void BonusGamesPlayToTheirEndAndBackToTheReelsWithTheWinCounted()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                Spin(game, FiveNines);
                Assert.Contains("BonusMessage", Recorder.Messages);
                Assert.True(Requests(game, "/mobile/game/safe/gnome") > 0);
                BackToTheReels(game, "gnome");
            }
        }

        [Fact]
        public void ALevelReachedByASpinUpdatesTheBetsAndOpensTheLevelPopup()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                game.Server.GetUser(Device.Phone.Login).Exp = GameServer.Server.ExpFor(2) - 1;
                Spin(game);
                Assert.Equal(2, User.Level);
                Assert.Equal(GameServer.Server.BetsFor(2), SessionData.Instance.Bets);
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("NewLevelOpenNewSlot"), 2));
                Click("MaxBetButton");
                Assert.Equal(GameServer.Server.BetsFor(2).Max(), Round.Bet);
            }
        }

        [Fact]
        public void WinsComeFromTheLineMasksWithSignedLengthsAndTheScatterLast()
        {
            var masks = GameServer.Server.Lines.Select(rows => rows.Select((row, reel) => 1 << (reel * 3 + row)).Sum()).ToArray();
            Assert.Equal(new[] { 1, 4, 7, 10, 13 }, WMWinInfo.LineCells(masks[0], 3));
            Assert.Equal(new[] { 14, 10, 6, 4, 2 }, WMWinInfo.LineCells(masks[4], -4));
            Round.Clear();
            Round.WinLines = new List<int> { 2, 5 };
            Round.WinLinesLength = new List<int> { 3, -4 };
            Round.LinesScore.Add(2, 30);
            Round.LinesScore.Add(5, 120.5);
            GameState.FreeGame.ScatterScore = 42;
            var wins = WMWinInfo.FromSpin(masks);
            Assert.Equal(new[] { 2, 5, 0 }, wins.Select(w => w.line));
            Assert.Equal(new[] { 3, -4, 0 }, wins.Select(w => w.winLinesCount));
            Assert.Equal(new ulong[] { 30, 120, 42 }, wins.Select(w => w.amount));
            Assert.Equal(new[] { 0, 3, 6, 9, 12 }, wins[0].symbols);
            Assert.Equal(new[] { 14, 10, 6, 4, 2 }, wins[1].symbols);
            Assert.Empty(wins[2].symbols);
        }

        [Fact]
        public void CardsDecodeByIndexAndTheDoubleComparesTheirValues()
        {
            var cards = new[] { 0, 12, 13, 51 }.Select(CardDescriptor.FromIndex).ToArray();
            Assert.Equal(new[] { (CardValue.Two, CardSuit.Clubs), (CardValue.Ace, CardSuit.Clubs), (CardValue.Two, CardSuit.Diamonds), (CardValue.Ace, CardSuit.Spades) },
                cards.Select(c => (c.Value, c.Suit)));
            Assert.True(CardDescriptor.FromIndex(52).IsJoker);
            Assert.Equal(15, CardDescriptor.FromIndex(52).IntValue);
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => SessionData.Instance.IsLoggedIn));
                var play = game.Server.GetUser(Device.Phone.Login).Plays["gnome"] = new GameServer.Play();
                Round.Game = "gnome";
                var seen = new HashSet<int>();
                for (var n = 0; n < 200 && seen.Count < 3; n++)
                {
                    Round.TotalWinScore = play.Risk = 100;
                    var dealer = CardDescriptor.FromIndex(Round.DealerDoubleCard = play.Dealer).IntValue;
                    var done = false;
                    ServerHelper.DoubleFiveCardsGameRequest(1 + n % 4, () => done = true);
                    Assert.True(game.RunUntil(() => done));
                    var order = CardDescriptor.FromIndex(Round.DoubleCards[1 + n % 4]).IntValue.CompareTo(dealer);
                    seen.Add(order);
                    Assert.Equal(order > 0 ? 200 : order == 0 ? 100 : 0, Round.TotalWinScore);
                    Assert.Equal((order >= 0, order == 0), (Round.IsDoubleWin, Round.IsDoubleForward));
                }
                Assert.Equal(3, seen.Count);
            }
        }
    }

    /// <summary>
    /// Records the engine's messages to the game's scripts, and the reels' symbols at the wild
    /// positions when the wins are shown.
    /// </summary>
    public sealed class Recorder : MonoBehaviour
    {
        public static readonly List<string> Messages = new List<string>();
        public static readonly List<int> Wilds = new List<int>();

        void SpinMessage() => Messages.Add("SpinMessage");

        void SpinStartMessage() => Messages.Add("SpinStartMessage");

        void SetIconMessage(int cell) => Messages.Add("SetIconMessage " + cell);

        void StopReelMessage(int reel) => Messages.Add("StopReelMessage " + reel);

        void SpinCompleteMessage() => Messages.Add("SpinCompleteMessage");

        void ShowWinLinesCompletedMessage() => Messages.Add("ShowWinLinesCompletedMessage");

        void BonusMessage() => Messages.Add("BonusMessage");

        void BonusSpinMessage() => Messages.Add("BonusSpinMessage");

        void CloseFreeSpinMessage() => Messages.Add("CloseFreeSpinMessage");

        void WinMessage(WMWinInfo win) => Messages.Add("WinMessage " + win.line);

        void WinSymbolsMessage(List<WMWinInfo> wins)
        {
            Messages.Add("WinSymbolsMessage " + wins.Count);
            Wilds.AddRange(GameState.FreeGame.WildPositions.Select(cell => GameState.CurrentGame.ReelSymbols[cell - 1]));
        }
    }
}
