/*
 * Checks the game hall after EnterHall. This covers the top bar and carousel built from the test
 * server's user and game list, the ordered catalogue requests, and the versions kept in GamePrefs
 * across a restart. It also covers the popups chosen by launch count or version, the reconnect
 * dialog and its retries, and the popup manager's stacking depths. Each test builds a fresh
 * TestGame, shapes the server or the prefs before entering the hall, and reads the scene through
 * the Ui helpers and Commands.
 */
using System;
using System.Linq;
using Core.Server;
using Player;
using UnityEngine;
using UnityEngine.Hosting;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// The game hall as the program loads it after login: its load chain, top bar, carousel and
    /// popups.
    /// </summary>
    public class HallTests
    {
        /// <summary>
        /// The carousel position ("n/total") of a slot's tile.
        /// </summary>
        internal static string PositionOf(string slotId)
        {
            // ItemIndex counts from zero, so with 25 games the tile at index 0 reads 1/25.
            return (Commands.Find("Grid/" + slotId).GetComponent<SlotItemCenterOnClick>().ItemIndex + 1) + "/" + GameServer.Server.Games.Count;
        }

        [Fact]
        public void TheHallShowsTheUsersCoinsLevelStatusBonusTimerAndSlots()
        {
            using (var game = new TestGame())
            {
                var user = game.Server.AddUser(Device.Phone.Login);
                user.Balance = 1234567;
                // Five minutes ahead, so the timer reads 00:04 or 00:05 depending on how much time
                // passes before it is read.
                user.BonusDue = DateTime.UtcNow.AddMinutes(5);
                // A slot index saved when the list was longer.
                GamePrefs.Add("selectedSlotIndex", 30);
                EnterHall(game);
                Assert.Equal("1 234 567", Text("TopBar/CoinLabel"));
                Assert.Equal("1 уровень", Text("TopBar/LevelLabel"));
                Assert.Equal("status_bronze", Commands.Find("TopBar/StatusButton").GetComponent<UISprite>().spriteName);
                Assert.Equal("Бронза", Text("StatusText/Bronze"));
                Assert.Matches(@"00:0[45]:\d\d", Text("BonusContainer/TimerLabel"));
                var tiles = GameObject.Find("Grid").transform.Cast<Transform>().ToList();
                // Both sides are sorted, so tile order is ignored here. The next check requires
                // the tiles to be ordered by minimum level.
                Assert.Equal(GameServer.Server.Games.OrderBy(g => g.Id).Select(g => g.Id), tiles.Select(t => t.name).OrderBy(n => n));
                Assert.Equal(GameServer.Server.Games.Select(g => g.MinLevel).OrderBy(l => l), tiles.Select(t => t.GetComponent<SlotItemActions>().SlotInfo.MinLevel));
                // The saved index 30 lies beyond the 25 tiles, and the carousel still starts on
                // the first tile.
                Assert.Equal("1/25", Text("SlotPosition"));
                // The log is locked while it is scanned so that no line is added during the
                // enumeration.
                lock (game.Log) Assert.DoesNotContain(game.Log, line => line.StartsWith("[Exception]"));
            }
        }

        [Fact]
        public void TheLoadChainRunsInOrderAndKeepsTheCatalogueVersions()
        {
            using (var game = new TestGame())
            {
                var user = game.Server.AddUser(Device.Phone.Login);
                user.References.Add("ok");
                user.ProfileRefs["ok"] = "500100";
                EnterHall(game);
                // Keeps the calls from the second users/info request onward, drops advert and gift
                // calls, and trims each call to method and path. What is left must be the hall's
                // load chain in order.
                var hall = game.Server.RequestLog.SkipWhile(c => !c.StartsWith("GET /mobile/users/info")).Skip(1)
                    .SkipWhile(c => !c.StartsWith("GET /mobile/users/info")).Where(c => !c.Contains("/advert/") && !c.Contains("/gift/")).Select(c => c.Split(' ')[0] + " " + c.Split(' ')[1]).ToList();
                Assert.Equal(new[]
                {
                    "GET /mobile/users/info", "GET /mobile/bonuses/list?version=-1",
                    "GET /mobile/products/list?version=-1", "GET /mobile/products/bonuses?version=-1",
                    "GET /mobile/products/specials?version=-1", "POST /mobile/users/bundle-version"
                }, hall);
                // The gift count is still requested even though the chain check above filtered it
                // out.
                Assert.Contains("GET /mobile/gift/v2/count", game.Server.RequestLog);
                Assert.True(AppStore.Store.IsConnected);
                Assert.True(Slots.Billing.IAPManager.Instance.Initialized);
                Assert.NotEmpty(SessionData.Instance.CashboxItemsList);

                game.Restart();
                EnterHall(game);
                // After the restart, each catalogue call must carry the version saved under its
                // pref key. The default -1 matches what a first load sends.
                foreach (var (path, key) in new[] { ("bonuses/list", "bonusesVersion"), ("products/list", "cashboxItemVersion"), ("products/bonuses", "bonusCashboxItemVersion"), ("products/specials", "specialOfferItemVersion") })
                {
                    Assert.Contains("GET /mobile/" + path + "?version=" + GamePrefs.GetInt(key, -1), game.Server.RequestLog);
                }
                Assert.NotEmpty(SessionData.Instance.CashboxItemsList);
            }
        }

        [Fact]
        public void TheWelcomePopupOpensOnANewVersionAndItsPlayButtonCentresItsSlot()
        {
            using (var game = new TestGame())
            {
                game.Server.AddUser(Device.Phone.Login);
                EnterHall(game);
                // Only the welcome popup opens for a new user on a first start.
                Assert.Equal(new[] { "Welcome" }, Popups());
                Click("PlayButton");
                // The popup's play button centres the carousel on the angel slot.
                Assert.Equal(PositionOf("angel"), Text("SlotPosition"));
                Assert.Empty(Popups());
            }
        }

        [Theory]
        [InlineData(3, 1, "Authorization")]
        [InlineData(6, 5, "RateUs")]
        [InlineData(16, 10, "FollowGroup")]
        [InlineData(30, 20, "StatusUpdateInfo")]
        public void AutomaticPopupsFollowTheLaunchCount(int launch, int level, string popup)
        {
            using (var game = new TestGame())
            {
                game.Server.AddUser(Device.Phone.Login).Level = level;
                // Saved one lower because each start adds one to launchCount, so this start is the
                // launch under test.
                GamePrefs.Add("launchCount", (long)launch - 1);
                // The saved build version and the last-shown counts of 1 keep the other popups
                // away, so only the row's popup is expected.
                GamePrefs.Add("buildVersion", "1.0.0");
                GamePrefs.Add("ratingLastShowCount", 1L);
                GamePrefs.Add("followGroupLastShowCount", 1L);
                GamePrefs.Add("statusesInfoLastShowCount", 1L);
                EnterHall(game);
                Assert.Equal(new[] { popup }, Popups());

                game.Restart();
                EnterHall(game);
                // On the next launch the count has moved past the row's value, so no popup opens.
                Assert.Empty(Popups());
            }
        }

        [Fact]
        public void AServerErrorInTheChainShowsTheReconnectDialogAndItsAnswerRetries()
        {
            using (var game = new TestGame())
            {
                game.Server.InjectFault("/mobile/products/list", 500, "INTERNAL_ERROR", "down");
                EnterHall(game);
                Assert.Equal("Возникли проблемы при обращении к серверу", NativeDialogs.Current.Message);
                // The chain stopped at the failing products call, so no cashbox items were loaded.
                Assert.Null(SessionData.Instance.CashboxItemsList);
                // This fault is injected before answering, so the retry's chain meets it and a
                // second dialog must follow. Answering that one completes the chain.
                game.Server.InjectFault("/mobile/users/info", 500, "INTERNAL_ERROR", "down");
                Assert.True(NativeDialogs.Answer("Повторить"));
                Assert.True(game.RunUntil(() => NativeDialogs.Current != null));
                Assert.True(NativeDialogs.Answer("Повторить"));
                Assert.True(game.RunUntil(() => SessionData.Instance.CashboxItemsList != null));
                Assert.Null(NativeDialogs.Current);
            }
        }

        [Fact]
        public void AFailedGameStateOnPlayClosesThePreloader()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                Engine.Run(10);
                // A file at the gnome slot's path makes the tile count as downloaded, so the click
                // goes to the game state request.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(AsyncHttpClient.GetSlotPath("gnome")));
                System.IO.File.WriteAllBytes(AsyncHttpClient.GetSlotPath("gnome"), new byte[4096]);
                game.Server.InjectFault("/mobile/game/state", 500, "INTERNAL_ERROR", "down");
                Engine.Run(1);
                Click("Grid/gnome");
                Assert.True(game.RunUntil(() => game.Server.RequestLog.Any(c => c.StartsWith("GET /mobile/game/state/gnome")), 5));
                // With the state request failing, the preloader must close and the hall scene stay
                // active.
                Assert.True(game.RunUntil(() => !PopupManager.IsPopupOpened("SystemPreloader"), 5));
                Assert.Equal("Gamehall", Engine.ActiveScene);
            }
        }

        [Fact]
        public void TheCarouselMovesAndItsTilesShowTheirState()
        {
            using (var game = new TestGame())
            {
                // fruit is marked as coming soon, so its tile leads to the FollowSlot popup.
                game.Server.Soon.Add("fruit");
                EnterHall(game);
                Click("CloseButton");
                // Commands.Click reports a disabled control instead of clicking it, so at the
                // first tile the left arrow is off.
                Assert.Equal("LeftControl is disabled", Commands.Click("LeftControl"));
                var first = GameObject.Find("Grid").transform.Cast<Transform>().First(t => t.GetComponent<SlotItemCenterOnClick>().ItemIndex == 0).name;
                Assert.True(Shown(first + "/DownloadButton"));
                Click("RightControl");
                Assert.Equal("2/25", Text("SlotPosition"));
                Click("Grid/columbus");
                Assert.Equal(PositionOf("columbus"), Text("SlotPosition"));
                Assert.Equal("3", Text("columbus/Locked/RequiredLevel"));
                Click("Grid/bookofra");
                Assert.Equal(PositionOf("bookofra"), Text("SlotPosition"));
                Assert.True(Shown("bookofra/DownloadButton"));
                Assert.False(Shown("bookofra/New"));
                // A file at bookofra's path marks it as downloaded. Moving away and back refreshes
                // the tile, which then shows New.
                System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(AsyncHttpClient.GetSlotPath("bookofra")));
                System.IO.File.WriteAllText(AsyncHttpClient.GetSlotPath("bookofra"), "bundle");
                Click("RightControl");
                Click("LeftControl");
                Assert.True(Shown("bookofra/New"));
                Click("Grid/resident");
                // resident is the last tile, so the right control is disabled there.
                Assert.Equal("25/25", Text("SlotPosition"));
                Assert.Equal("RightControl is disabled", Commands.Click("RightControl"));
                Click("Grid/fruit");
                Click("fruit/Soon");
                Assert.Equal(new[] { "FollowSlot" }, Popups());
                Assert.Equal("Fruit Cocktail", Text("FollowSlot(Clone)/SlotTitle"));
            }
        }

        [Fact]
        public void PopupsOpenCloseReopenFromHistoryAndStackTheirDepth()
        {
            using (var game = new TestGame())
            {
                EnterHall(game);
                PopupManager.CloseAllPopups();
                PopupManager.Open("Logout");
                PopupManager.Open("RateUs");
                // Reopening an open popup adds no copy, and the list keeps the order of first
                // opening.
                PopupManager.Open("Logout");
                Assert.Equal(new[] { "Logout", "RateUs" }, Popups());
                var depths = PopupManager.Instance.transform.Cast<Transform>().Select(t => t.GetComponent<UIWidget>().depth).ToArray();
                // Each stacked popup sits 100 above the one beneath it.
                Assert.Equal(new[] { 0, 100 }, depths);
                // A widget of RateUs drawn at 199 in its prefab, on its layer.
                var top = Commands.Find("RateUs(Clone)").GetComponentsInChildren<UIWidget>().Last();
                top.depth = 299;
                PopupManager.OpenSystemPopup();
                // With a child raised to 299, the system preloader goes to 400, the next hundred
                // above it, and the child's depth is left as it was set.
                Assert.Equal(400, Commands.Find("SystemPreloader(Clone)").GetComponent<UIWidget>().depth);
                Assert.Equal(299, top.depth);
                PopupManager.CloseSystemPopup();

                PopupManager.CloseAllPopups();
                Engine.Step();
                Assert.Empty(Popups());
                // CloseAllPopups clears the screen, but closing RateUs afterwards brings Logout
                // back from the history.
                PopupManager.Close("RateUs");
                Engine.Step();
                Assert.Equal(new[] { "Logout" }, Popups());
                Click("Logout(Clone)/CloseButton");
                // Closing Logout shows FirstRegisterWelcome, the popup opened before it in the
                // history.
                Assert.Equal(new[] { "FirstRegisterWelcome" }, Popups());
                Click("CloseButton");
                Assert.Empty(Popups());
            }
        }

        [Fact]
        public void EscapeOpensTheLogoutPopupWhoseQuitButtonQuits()
        {
            using (var game = new TestGame())
            {
                EnterHall(game);
                Engine.PressKey(KeyCode.Escape);
                // A step is needed for the key press to be handled.
                Engine.Step();
                Assert.Equal(new[] { "Logout" }, Popups());
                Click("QuitButton");
                Assert.True(Engine.QuitRequested);
            }
        }
    }
}
