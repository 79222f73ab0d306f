/*
 * Plays the slot engine through the player's scenes on a TestGame and a scripted server. Helpers
 * log in and enter a slot, spin on queued symbols, settle bonus games by clicking picks, and take
 * or risk the win, checking each amount against the server's record. Recorder sits on the slot's
 * object and lists the messages the engine sends to the game scripts, so tests can assert their
 * order and the wild symbols. The last tests call the win and card rules directly. Recorder's
 * lists are static and are cleared on each Enter.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Server;
using Player;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;
using static Game.Tests.Ui;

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
        /// <summary>
        /// Cells run reel by reel, index reel*3+row as Reels() reads them; ThreeScatters puts 10 at
        /// cells 0, 4 and 8, a diagonal over reels 0 to 2, and ThreeNines puts 9 on the same cells.
        /// </summary>
        internal static readonly int[] ThreeScatters = { 10, 1, 2, 3, 10, 4, 5, 6, 10, 1, 2, 3, 4, 5, 6 };
        internal static readonly int[] ThreeNines = { 9, 1, 2, 3, 9, 4, 5, 6, 9, 1, 2, 3, 4, 5, 6 };
        /// <summary>
        /// 9 at cells 0, 3, 6, 9 and 12 fills row 0 of every reel.
        /// </summary>
        internal static readonly int[] FiveNines = { 9, 1, 2, 9, 3, 4, 9, 5, 6, 9, 7, 8, 9, 1, 2 };
        internal static readonly int[] FiveTens = { 10, 1, 2, 10, 3, 4, 10, 5, 6, 10, 7, 8, 10, 1, 2 };

        internal static SlotController Slot => CommonHelper.SlotController;

        internal static CurrentGameState Round => GameState.CurrentGame;

        /// <summary>
        /// First throws if the server defines no game with that id.
        /// </summary>
        internal static GameServer.GameDef Def(string id) => GameServer.Server.Games.First(g => g.Id == id);

        /// <summary>
        /// The server's own record of the phone user's play in that game, where Risk holds the win
        /// and FreeSpins the spins left.
        /// </summary>
        internal static GameServer.Play Server(TestGame game, string id) => game.Server.GetUser(Device.Phone.Login).Plays[id];

        /// <summary>
        /// Counts by prefix, so "/mobile/game/spin/" counts spins of every game, while
        /// "/mobile/game/freeSpin/angel" counts only Angel's.
        /// </summary>
        internal static int Requests(TestGame game, string path) => game.Server.RequestLog.Count(call => call.StartsWith("POST " + path));

        /// <summary>
        /// How many times the game asked for the sound clip, counting the log from its line from.
        /// </summary>
        internal static int Sounds(TestGame game, string clip, int from = 0)
        {
            // Reads under a lock on the log; from skips earlier lines, so a caller can count only
            // the lines written after a saved index.
            lock (game.Log) return game.Log.Skip(from).Count(line => line.EndsWith("[AudioController] Play " + clip));
        }

        internal static bool Played(TestGame game, string clip, int from = 0) => Sounds(game, clip, from) > 0;

        /// <summary>
        /// Logs in, puts the slot's bundle on disk and plays its tile from the hall.
        /// </summary>
        internal static void Enter(TestGame game, string id)
        {
            game.Start();
            Assert.True(game.RunUntil(() => GameObject.Find("SlotsList/Grid/" + id) != null));
            // A condition that never holds turns RunUntil into a plain wait of the given limit.
            game.RunUntil(() => false, 1);
            // Writes a 4096-byte file where the client looks for the bundle, so the slot counts as
            // on disk before its tile is clicked.
            Directory.CreateDirectory(Path.GetDirectoryName(AsyncHttpClient.GetSlotPath(id)));
            File.WriteAllBytes(AsyncHttpClient.GetSlotPath(id), new byte[4096]);
            // Up to five clicks, each waiting for the slot scene; a click that lands before the
            // hall takes input is simply retried.
            for (var tries = 0; tries < 5 && Engine.ActiveScene != "slotMenu"; tries++)
            {
                Commands.Click("SlotsList/Grid/" + id);
                game.RunUntil(() => Engine.ActiveScene == "slotMenu", 1);
            }
            Assert.True(game.RunUntil(() => Slot != null && Slot.SlotReelsManager.GetSlotInfo() != null));
            // The lists are static and outlive a test, so they are emptied before this slot's
            // Recorder starts adding.
            Recorder.Messages.Clear();
            Recorder.Wilds.Clear();
            // The Recorder goes on the controller's own object, where the engine's messages to the
            // game scripts arrive.
            Slot.gameObject.AddComponent<Recorder>();
        }

        /// <summary>
        /// Enters the game from the hall for a player of its level.
        /// </summary>
        internal static void EnterAtItsLevel(TestGame game, string id)
        {
            // The level must be set before Enter logs in, so the slot's tile is open to this
            // player.
            game.Server.AddUser(Device.Phone.Login).Level = Def(id).MinLevel;
            Enter(game, id);
        }

        /// <summary>
        /// Spins (on the given symbols) and plays the round out, each frame calling watch if given.
        /// </summary>
        internal static void Spin(TestGame game, int[] symbols = null, Action watch = null)
        {
            Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled));
            // Queued before the click so the next spin reply carries these symbols; without them
            // the server picks its own.
            if (symbols != null)
            {
                game.Server.QueueSymbols(symbols);
            }
            Click("SpinButton");
            Settle(game, watch);
        }

        /// <summary>
        /// Runs until the spin button is back, each frame calling watch if given; in a bonus game
        /// that opens, touches the pick touched longest ago, a pause apart.
        /// </summary>
        internal static void Settle(TestGame game, Action watch = null)
        {
            // Maps each pick to the round it was last clicked in.
            var touched = new Dictionary<UIButton, int>();
            // At most 30 rounds; a bonus game still open after that fails the test.
            for (var n = 0; n < 30; n++)
            {
                Assert.True(game.RunUntil(() =>
                {
                    watch?.Invoke();
                    // Stops waiting on either outcome: the round is over, or a bonus screen offers
                    // picks.
                    return Slot.spinButton.isEnabled || Picks().Any();
                }, 900));
                if (Slot.spinButton.isEnabled)
                {
                    return;
                }
                // Untouched picks rank -1 and go first, then the one touched longest ago; with
                // picks A and B, round 0 takes A, round 1 takes B, round 2 takes A again.
                var pick = Picks().OrderBy(button => touched.TryGetValue(button, out var last) ? last : -1).First();
                touched[pick] = n;
                Click(Player.Screen.PathOf(pick.transform));
                game.RunUntil(() => false, 4);
            }
            Assert.Fail("The bonus game did not end");
        }

        /// <summary>
        /// The picks the open bonus screen takes now.
        /// </summary>
        private static IEnumerable<UIButton> Picks()
        {
            // A pick is an enabled button under a BonusGame node whose collider is on too, so
            // picks already opened or still locked are passed over.
            return Slot.GetComponentsInChildren<UIButton>().Where(button => Player.Screen.PathOf(button.transform).Contains("/BonusGame/")
                && button.isEnabled && button.GetComponent<Collider>().enabled);
        }

        /// <summary>
        /// Takes the win: the balance is the server's.
        /// </summary>
        internal static void Take(TestGame game)
        {
            // After the take, the client's coins must equal the server's balance.
            Commands.Click("TakeButton");
            Assert.Equal(game.Server.GetUser(Device.Phone.Login).Balance, User.Coins);
        }

        /// <summary>
        /// The round's win is the server's, shown in the win field, and taken into the balance;
        /// no script has failed.
        /// </summary>
        internal static void AssertWinTaken(TestGame game, string id)
        {
            // The server keeps the round's win in Risk, so the client's total must match it before
            // the take.
            Assert.Equal(Server(game, id).Risk, Round.TotalWinScore);
            Assert.Equal((ulong)Round.TotalWinScore, CommonHelper.SlotMenuInfoBar.Win);
            Take(game);
            // Any exception logged during the round fails the test here.
            lock (game.Log) Assert.DoesNotContain(game.Log, line => line.StartsWith("[Exception]"));
        }

        /// <summary>
        /// The bonus game is over, the reels back, its win the server's, counted into the win
        /// field and taken.
        /// </summary>
        internal static void BackToTheReels(TestGame game, string id)
        {
            Assert.True(Shown(id + "(Clone)/MainGame"));
            Assert.False(Shown("BonusGame"));
            Assert.Empty(Round.CurrentSuperGames);
            AssertWinTaken(game, id);
        }

        /// <summary>
        /// Opens the risk game on the round's win, its step limit set to one, and makes the pick
        /// (path screen/button) once it shows, calling shown first if given, until the screen
        /// closes; returns the win risked.
        /// </summary>
        internal static double Double(TestGame game, string pick, Action shown = null)
        {
            // Taking inactive steps too sets the limit before the risk screen shows, so one pick
            // ends the game.
            foreach (var step in Slot.GetComponentsInChildren<RiskStepController>(true))
            {
                step.MaxDoublesCount = 1;
            }
            // Read before the click, so the caller can compare the result with twice this amount.
            var win = Round.TotalWinScore;
            Click("DoubleButton");
            Assert.True(game.RunUntil(() => Shown(pick)));
            shown?.Invoke();
            game.RunUntil(() => false, 1);
            Click(pick);
            // Waits for the pick's parent screen to close: for "RedBlackGame/RedButton" that is
            // "RedBlackGame", up to 20.
            Assert.True(game.RunUntil(() => !Shown(pick.Substring(0, pick.LastIndexOf('/'))), 20));
            Engine.Step();
            return win;
        }

        /// <summary>
        /// The component at the end of the path in the slot, shown or not.
        /// </summary>
        internal static T Part<T>(string path) where T : Component
        {
            // Single throws unless exactly one component in the slot has a path ending in path.
            return Slot.GetComponentsInChildren<T>(true).Single(part => Player.Screen.PathOf(part.transform).EndsWith(path));
        }

        internal static string[] Reels()
        {
            // Cell c is read from Reel(c/3)/Row(c%3), so cell 7 is Reel2/Row1, matching the layout
            // of the symbol arrays.
            return Enumerable.Range(0, 15).Select(cell => GameObject.Find("Reels/Reel" + cell / 3 + "/Row" + cell % 3).GetComponent<SpriteRenderer>().sprite.name).ToArray();
        }

        [Fact]
        public void ASlotIsDownloadedFromTheHallAndUpdatedWhenTheServerHasANewVersion()
        {
            var gnome = Def("gnome");
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => Shown("gnome/DownloadButton")));
                // Every request under /slots/ fails with 500, so the first download shows the
                // error toast and leaves the tile undownloaded.
                game.Server.InjectFault("/slots/", 500, "INTERNAL_ERROR", "broken");
                Click("gnome/DownloadButton");
                Click("DownloadSlot(Clone)/DownloadButton");
                Assert.True(game.RunUntil(() => Device.Phone.Toasts.Contains("Произошла ошибка во время загрузки. Попробуйте позже.")));
                Assert.True(Shown("gnome/DownloadButton"));
                Assert.False(Shown("gnome/ProgressBar"));
                Assert.False(User.IsSlotDownloaded("gnome"));

                // The injected fault no longer applies here, since this second download completes.
                Click("gnome/DownloadButton");
                Assert.Equal("Gnome", Text("DownloadSlot(Clone)/Title"));
                Click("DownloadSlot(Clone)/DownloadButton");
                Assert.True(game.RunUntil(() => User.IsSlotDownloaded("gnome") && !Shown("gnome/ProgressBar")));
                Assert.Contains(game.Log, line => line.Contains("Downloading percent 100%"));
                Assert.False(Shown("gnome/DownloadButton") || Shown("gnome/UpdateButton"));
                Assert.Equal("1", GamePrefs.GetString("slotVersion_gnome"));
                Assert.True(game.RunUntil(() => GameObject.Find("SlotsList/Grid/gnome").GetComponent<BoxCollider>().enabled));

                // The server now offers version 2, so after the restart the tile shows an update
                // button instead.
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
                    // The game definition belongs to the shared server, so the old version is
                    // restored even when an assert fails, or later tests would see version 2.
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
                // The slot opens with all 21 lines.
                Assert.Equal("21", Text("InfoBar/Lines"));
                Click("BackButton");
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "Gamehall"));
                // One frame lets the hall's objects start before they are counted, and the count
                // must be exactly one after the round trip.
                Engine.Step();
                Assert.Single(UnityEngine.Object.FindObjectsOfType(typeof(AdColonyPlayV4VCController)));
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
                var win = Def("gnome").Pays[5][3];
                Assert.Equal(LineTwoWin.Select(s => "gnome_" + s), Reels());
                // The spin costs 21: 21 lines at the first bet.
                Assert.Equal(coins - 21, User.Coins);
                Assert.Equal("2", Text("InfoBox/Win/LineNumber"));
                Assert.Equal(StringUtil.FormatMoney(win), Text("InfoBox/Win/LineScore"));
                Assert.Equal((ulong)win, CommonHelper.SlotMenuInfoBar.Win);
                Assert.True(game.RunUntil(() => Shown("InfoBox/Risk"), 3));
                Take(game);
                Assert.Equal(coins - 21 + (long)win, User.Coins);

                // With the spin failing, the round is marked an error, the reels keep the last
                // symbols and the 21 comes back to the balance.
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
                // One LinesButton click and one BetButton click make the next spin go out as 1
                // line at bet 2.
                Assert.Contains(game.Server.RequestLog, call => call.StartsWith("POST /mobile/game/spin/gnome") && call.EndsWith("linesCount=1&betLine=2"));
                Click("MaxBetButton");
                // MaxBet sets both the lines and the bet to their maximums: 21 lines and the
                // level's highest bet.
                Assert.Equal((21, GameServer.Server.BetsFor(1).Max()), (Round.Lines, Round.Bet));
                Click("LinesButton");

                Click("AutoplayButton");
                // Autoplay must have made at least four spins before the popup interrupts it.
                Assert.True(game.RunUntil(() => Requests(game, "/mobile/game/spin/") >= 4));
                PopupManager.Open("NewStatus");
                Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled, 60));
                var spins = Requests(game, "/mobile/game/spin/");
                // No spin request may come during these 10 while autoplay stands stopped.
                game.RunUntil(() => false, 10);
                Assert.Equal(spins, Requests(game, "/mobile/game/spin/"));
                Assert.True(SessionData.Instance.IsAutoplayWasStopped);
                PopupManager.Close("NewStatus");
                Click("ResumeAutoplayButton");
                Assert.True(game.RunUntil(() => Requests(game, "/mobile/game/spin/") > spins + 1));
                Click("AutoplayButton");
                Assert.True(game.RunUntil(() => Slot.spinButton.isEnabled, 60));

                // Both the server and the client's temporary balance drop to 1, below the bet, so
                // the spin opens NotEnoughMoney and never reaches the server.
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
                // After the scatter spin the server has no free spins left, and the game made at
                // least ten free-spin requests.
                Assert.True(Requests(game, "/mobile/game/freeSpin/angel") >= 10);
                // One SpinStartMessage per free spin plus one for the paid spin that started them.
                Assert.Equal(Requests(game, "/mobile/game/freeSpin/angel"), Recorder.Messages.Count(m => m == "SpinStartMessage") - 1);
                Assert.NotEmpty(Recorder.Wilds);
                // Every recorded wild position shows symbol 11.
                Assert.All(Recorder.Wilds, wild => Assert.Equal(11, wild));
                Assert.Contains("ShowWinLinesCompletedMessage", Recorder.Messages);
                Assert.False(Shown("FreeSpinsTop") || Shown("FreeSpinsCenter"));
                AssertWinTaken(game, "angel");
                Spin(game);
                // The message just before the latest paid SpinMessage closes the free spins.
                Assert.Equal("CloseFreeSpinMessage", Recorder.Messages[Recorder.Messages.LastIndexOf("SpinMessage") - 1]);
            }
        }

        [Fact]
        public void ThePreDesignedBonusAndTheFruitFreeGamePlayAsTheSpinsReplySetsThem()
        {
            using (var game = new TestGame())
            {
                Enter(game, "fruit");
                Spin(game, ThreeNines);
                Assert.Contains("BonusMessage", Recorder.Messages);
                Assert.True(Recorder.Messages.Count(m => m == "BonusSpinMessage") > 0);
                // The pre-designed bonus leaves no data behind once it has played.
                Assert.Empty(Round.PreDesignedBonusData);
                Assert.Equal(Server(game, "fruit").Risk, Round.TotalWinScore);
                Recorder.Messages.Clear();
                Spin(game, ThreeScatters);
                Assert.Equal(0, Server(game, "fruit").FreeSpins);
                // Each free-game request shows as one BonusSpinMessage, and the game ends with no
                // lives left.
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
                // For each reel, its three cells reel*3+k are set and then the reel stops; reel 1
                // gives SetIconMessage 3, 4, 5, then StopReelMessage 1.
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
                // Loops until a red pick wins, at most 10 tries; each loss clears the win, and the
                // loop takes it before spinning again.
                for (var (won, tries) = (false, 0); !won; tries++)
                {
                    Assert.True(tries < 10);
                    Spin(game, LineTwoWin);
                    var win = Double(game, "RedBlackGame/RedButton", () => Assert.Equal("1", Text("RedBlackGame/Step/StepLabel")));
                    won = Round.IsDoubleWin;
                    // A win doubles the amount risked and a loss clears it to zero.
                    Assert.Equal(won ? win * 2 : 0, Round.TotalWinScore);
                    // Only after a win is the take button on and the double button off, since the
                    // step limit of one is reached.
                    Assert.Equal(won, Slot.takeButton.isEnabled && !Slot.doubleButton.isEnabled);
                    Take(game);
                }
            }
        }

        [Fact]
        public void TheFiveCardGameDoublesAHigherCardGoesForwardOnAnEqualOneAndTakeEndsIt()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                for (var (taken, tries) = (false, 0); !taken; tries++)
                {
                    Assert.True(tries < 10);
                    Spin(game, LineTwoWin);
                    Click("DoubleButton");
                    var cards = Slot.GetComponentsInChildren<FiveCardsRiskController>().Single().Cards;
                    // Waits until the dealer's card, card 0, is face up.
                    Assert.True(game.RunUntil(() => cards[0].openCard));
                    Assert.True(Shown("gnome(Clone)/DoubleGame/InfoBox/Bet"));
                    var win = Round.TotalWinScore;
                    var dealer = CardDescriptor.FromIndex(Round.DealerDoubleCard).IntValue;
                    Click("DoubleGame/Card1");
                    // Either the game goes on to step 2 with take enabled, or it closes on a loss.
                    Assert.True(game.RunUntil(() => Slot.RiskStep == 2 && Slot.takeButton.isEnabled || !Shown("DoubleGame"), 10));
                    var card = CardDescriptor.FromIndex(Round.DoubleCards[1]).IntValue;
                    // A higher card doubles the win, an equal one keeps it and a lower one clears
                    // it.
                    Assert.Equal(card > dealer ? win * 2 : card == dealer ? win : 0, Round.TotalWinScore);
                    Assert.Equal(card == dealer, Round.IsDoubleForward);
                    // The game is still open only when the pick won or tied, so the loop takes the
                    // win then; a loss closes it and the loop spins again.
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
                // Five 9s on the top row start the bonus, which must call the server's safe game
                // at least once.
                Assert.True(Requests(game, "/mobile/game/safe/gnome") > 0);
                BackToTheReels(game, "gnome");
            }
        }

        [Fact]
        public void TheDoorGameRaisesItsErrorWhenItsRequestFails()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                // Built straight in the hall: no slot is needed to test the door game's failure
                // path.
                var door = Build.Node("DoorGame").AddComponent<DoorGame>();
                var errors = 0;
                door.EventError += () => errors++;
                // With the server down, Select's request fails and must raise EventError exactly
                // once within 10.
                game.Server.Stop();
                door.Select();
                Assert.True(game.RunUntil(() => errors == 1, 10));
            }
        }

        [Fact]
        public void ALevelReachedByASpinUpdatesTheBetsAndOpensTheLevelPopup()
        {
            using (var game = new TestGame())
            {
                Enter(game, "gnome");
                // One short of level 2's experience, so the experience from any spin reaches level
                // 2.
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
            // Each line's mask sets bit reel*3+row for the row it uses on each reel.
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
            // Index 0 is the Two of Clubs, 12 the Ace of Clubs, 13 the Two of Diamonds and 51 the
            // Ace of Spades: thirteen values per suit.
            var cards = new[] { 0, 12, 13, 51 }.Select(CardDescriptor.FromIndex).ToArray();
            Assert.Equal(new[] { (CardValue.Two, CardSuit.Clubs), (CardValue.Ace, CardSuit.Clubs), (CardValue.Two, CardSuit.Diamonds), (CardValue.Ace, CardSuit.Spades) },
                cards.Select(c => (c.Value, c.Suit)));
            Assert.True(CardDescriptor.FromIndex(52).IsJoker);
            // Index 52 is the joker, valued 15, above any other card.
            Assert.Equal(15, CardDescriptor.FromIndex(52).IntValue);
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => SessionData.Instance.IsLoggedIn));
                var play = game.Server.GetUser(Device.Phone.Login).Plays["gnome"] = new GameServer.Play();
                Round.Game = "gnome";
                var seen = new HashSet<int>();
                // Runs until a higher, an equal and a lower card have each been seen, at most 200
                // rounds; 1 + n % 4 cycles the pick through cards 1 to 4.
                for (var n = 0; n < 200 && seen.Count < 3; n++)
                {
                    // A fresh risk of 100 each round, so the result is 200, 100 or 0.
                    Round.TotalWinScore = play.Risk = 100;
                    var dealer = CardDescriptor.FromIndex(Round.DealerDoubleCard = play.Dealer).IntValue;
                    var done = false;
                    ServerHelper.DoubleFiveCardsGameRequest(1 + n % 4, () => done = true);
                    Assert.True(game.RunUntil(() => done));
                    var order = CardDescriptor.FromIndex(Round.DoubleCards[1 + n % 4]).IntValue.CompareTo(dealer);
                    seen.Add(order);
                    Assert.Equal(order > 0 ? 200 : order == 0 ? 100 : 0, Round.TotalWinScore);
                    // A higher or equal card counts as a double win, and only an equal one goes
                    // forward.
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
        /// <summary>
        /// Static and shared by every Recorder; Enter clears both lists before adding one to the
        /// slot.
        /// </summary>
        public static readonly List<string> Messages = new List<string>();
        public static readonly List<int> Wilds = new List<int>();

        /// <summary>
        /// These methods are private and never called in this code, so only messages sent by method
        /// name reach them; each name must match the message exactly.
        /// </summary>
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
            // Wild positions count from 1, so cell-1 indexes the symbols; with all wilds shown as
            // 11, the free-spin test checks the symbol at each.
            Wilds.AddRange(GameState.FreeGame.WildPositions.Select(cell => GameState.CurrentGame.ReelSymbols[cell - 1]));
        }
    }
}
