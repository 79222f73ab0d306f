/*
 * Drives the lost-connection and broken-session flows through a whole TestGame. Each test stops
 * the server or closes its sessions, sends a focus event or makes a request, and waits for the
 * matching popup. It then clicks the reconnect button and uses LoggedInAgain to check that a fresh
 * login went out after a request count taken just before the click. The last test builds a small
 * slot scene whose reels carry a FreeSpinReceiver, and counts how often the engine reaches it when
 * the session breaks and again when the scene's controller is re-inited.
 */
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
    /// The lost connection and the broken session: their popups, and the reconnect that logs in
    /// again and re-inits the controller of the scene.
    /// </summary>
    public class ReconnectTests
    {
        /// <summary>
        /// Counts the engine's calls of its one method; the slot test expects 1 after the session
        /// breaks and 2 after the reconnect.
        /// </summary>
        private class FreeSpinReceiver : MonoBehaviour
        {
            public int Returned;

            /// <summary>
            /// Private and never called in this code, so only a message sent by method name reaches
            /// it; renaming it leaves Returned at zero and fails the counts.
            /// </summary>
            private void ReturnFreeSpinValueBeforeDisconnect()
            {
                Returned++;
            }
        }

        /// <summary>
        /// True once the requests logged after index before include init-session, at least
        /// userInfos user-info calls, and no popup is left open; the hall reconnect waits for 2
        /// info calls, the slot one for 1.
        /// </summary>
        private static bool LoggedInAgain(TestGame game, int before, int userInfos)
        {
            // Skip(before) only works because callers take before from game.Server.Requests, the
            // log's length at that moment, so the first login is not counted.
            var calls = game.Server.RequestLog.Skip(before).ToArray();
            return calls.Contains("GET /mobile/users/init-session") && calls.Count(c => c == "GET /mobile/users/info") >= userInfos && !PopupManager.IsOpenedPopupExist();
        }

        [Fact]
        public void TheGameCenterPathOfTheStartStaysOffOnAndroid()
        {
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(Commands.Find("UI Root (2D)").GetComponent<PrepareApplication>().enabled);
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "GameHallLoader"));
                Assert.Equal("android", SessionData.Instance.UserAgentHeaderVal);
                Assert.False(GameCenterManager.IsInitialized || iCloudManager.HasInstance);
            }
        }

        [Fact]
        public void ABrokenSessionInTheHallLogsInAgainAndReloadsTheHall()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                // With the server's sessions closed, the focus event's request fails and the game
                // opens RuptureSession.
                game.Server.CloseSessions();
                Engine.SendApplicationFocus(true);
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("RuptureSession")));
                // One frame lets the popup set its icon before the sprite name is read.
                Engine.Step();
                Assert.Equal("session_broken", Commands.Find("Icon").GetComponent<UISprite>().spriteName);
                var before = game.Server.Requests;
                Click("ReconnectButton");
                Assert.True(game.RunUntil(() => LoggedInAgain(game, before, 2)));
                Assert.False(GameState.CurrentGame.IsError);
                Assert.True(SessionData.Instance.IsLoggedIn);
            }
        }

        [Fact]
        public void ReconnectReinitsTheControllerOfEachScene()
        {
            using (var game = new TestGame())
            {
                // The server is down before start, so the first login fails and marks the session
                // as LostConnection.
                game.Server.Stop();
                game.Start();
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("LostConnection")));
                Assert.Equal(InvalidSessionType.LostConnection, SessionData.Instance.InvalidSessionType);
                game.Server.Start();
                Click("ReconnectButton");
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "Gamehall"));

                // The preloader must be gone before the popups are closed, or it could reopen over
                // the cleared state.
                Assert.True(game.RunUntil(() => !PopupManager.IsPopupOpened("SystemPreloader")));
                Assert.False(PopupManager.IsPopupOpened("LostConnection"));
                // The player closes the welcome, so the hall's re-init reopens nothing from the history.
                PopupManager.CloseAllPopups();
                PopupManager.ClearPreviousList();
                game.Server.Stop();
                Engine.SendApplicationFocus(true);
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("LostConnection")));
                // The hall's own login retry (Init's failure path) gives up before the server is back,
                // else it and the reconnect each open a session and the one kept may be the stale one.
                Engine.Run(0.5f);
                game.Server.Start();
                var before = game.Server.Requests;
                Click("ReconnectButton");
                Assert.True(game.RunUntil(() => LoggedInAgain(game, before, 2)));

                // Set inside the scene builder, so it stays null until LoadScene runs that lambda.
                FreeSpinReceiver receiver = null;
                Engine.RegisterScene("TestSlot", () =>
                {
                    // The scene gets its own PopupManager so RuptureSession can open there; the
                    // receiver sits on a child of the tagged container that holds the
                    // SlotController.
                    Build.Node("Popups").AddComponent<PopupManager>();
                    var container = Build.Node("Slot", tag: "SlotMenuGameContainer");
                    container.AddComponent<SlotController>();
                    receiver = Build.Node("Reels", container).AddComponent<FreeSpinReceiver>();
                });
                Engine.LoadScene("TestSlot");
                // A frame lets the scene's objects come alive before the sessions are closed under
                // them.
                Engine.Step();
                game.Server.CloseSessions();
                // This user-data request meets the closed session, which breaks the round and
                // opens the popup.
                ServerHelper.GetUserData();
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("RuptureSession")));
                Engine.Step();
                Assert.True(GameState.CurrentGame.IsDone && GameState.CurrentGame.IsError);
                Assert.Equal(1, receiver.Returned);
                before = game.Server.Requests;
                Click("ReconnectButton");
                // Only one user-info call is needed here, against two for the hall.
                Assert.True(game.RunUntil(() => LoggedInAgain(game, before, 1)));
                Assert.False(GameState.CurrentGame.IsError);
                Assert.Equal(2, receiver.Returned);
            }
        }
    }
}
