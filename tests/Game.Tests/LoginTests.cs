/*
 * Starts the program against the test server and follows the login path through the request log,
 * the credentials saved in GamePrefs, SessionData and User. It then calls request handlers
 * directly to see how server errors, transport failures, credentials and catalogue versions reach
 * their listeners. Calls reduces the log to method and path so that sequences compare exactly, and
 * Basic rebuilds the Authorization header the client stores.
 */
using System;
using System.Linq;
using System.Net;
using System.Text;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start up to login (PrepareApplication in the SplashScreen scene) and the server layer it
    /// rests on.
    /// </summary>
    public class LoginTests
    {
        /// <summary>
        /// The calls in order, the user data and the FTP address (sent together) in a fixed order.
        /// </summary>
        private static string[] Calls(TestGame game)
        {
            // Keeps method and path and drops the query. For example, "GET
            // /mobile/products/list?version=-1 …" becomes "GET /mobile/products/list".
            var calls = game.Server.RequestLog.Select(c => string.Join(" ", c.Split(' ').Take(2)).Split('?')[0]).ToArray();
            // The user data and the FTP address are requested together and may be logged in either
            // order. Each ftp call just before an info call is swapped after it, so the expected
            // lists always read info, then ftp.
            for (var i = 1; i < calls.Length; i++)
            {
                if (calls[i] == "GET /mobile/users/info" && calls[i - 1] == "GET /mobile/config/ftp")
                {
                    calls[i - 1] = calls[i];
                    calls[i] = "GET /mobile/config/ftp";
                }
            }
            return calls;
        }

        private static string Basic(string login, string secret)
        {
            // Builds the Basic scheme header: base64 of the ASCII bytes of login, colon and
            // secret.
            return "Basic " + Convert.ToBase64String(Encoding.ASCII.GetBytes(login + ":" + secret));
        }

        [Fact]
        public void FirstStartRegistersTheDeviceAndLogsIn()
        {
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "GameHallLoader"));
                // Restore and device creation sit between two init-session calls, and user info,
                // the FTP address and the enabled slots follow the second one.
                Assert.Equal(new[]
                {
                    "GET /mobile/users/init-session", "PUT /mobile/users/restore", "POST /mobile/users/android/create",
                    "GET /mobile/users/init-session", "GET /mobile/users/info", "GET /mobile/config/ftp", "GET /mobile/slots/enabled"
                }, Calls(game));
                var user = game.Server.GetUser(Device.Phone.Login);
                // The stored credential uses the account password, while the session credential
                // below uses the session value.
                Assert.Equal(Basic(user.Login, user.Password), GamePrefs.GetString("credential"));
                Assert.Equal(user.Login, GamePrefs.GetString("credentialLogin"));
                Assert.True(GamePrefs.GetBool("firstRegistration"));
                Assert.Equal(1, GamePrefs.GetLong("launchCount"));
                Assert.True(SessionData.Instance.IsLoggedIn);
                Assert.Equal(Basic(user.Login, user.Session), SessionData.Instance.SessionTokenCredential);
                Assert.Equal(user.Id, User.ID);
                Assert.Equal(user.Balance, User.Coins);
                Assert.Equal(user.Level, User.Level);
                Assert.Equal(StatusType.Bronze, User.CurrentStatus);
                Assert.Empty(User.MergedReferences);
                Assert.Equal(game.Server.BaseUrl + "/slots/", SessionData.Instance.FtpUrl);
            }
        }

        [Fact]
        public void LaterStartWithSavedCredentialsOpensTheSessionAtOnce()
        {
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "GameHallLoader"));
                var user = game.Server.GetUser(Device.Phone.Login);
                user.Balance = 12345;
                // The request count before the restart. Skipping that many calls leaves only the
                // second start's calls, which have no registration.
                var before = game.Server.Requests;

                game.Restart();
                game.Start();
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "GameHallLoader"));
                Assert.Equal(new[] { "GET /mobile/users/init-session", "GET /mobile/users/info", "GET /mobile/config/ftp", "GET /mobile/slots/enabled" },
                    Calls(game).Skip(before));
                // The balance changed on the server after the first start is read fresh on login.
                Assert.Equal(12345, User.Coins);
                Assert.Equal(user.Id, User.ID);
                Assert.Equal(2, GamePrefs.GetLong("launchCount"));
            }
        }

        [Fact]
        public void ServerErrorsReachTheCallerAsTheCodeExpects()
        {
            using (var game = new TestGame())
            {
                Exception notFound = null, unauthorized = null, transport = null;
                new RestorePasswordHandler(new RestorePasswordRequest("nobody")).AddErrorListener(e => notFound = e).DoRequest();
                new GiftsCountHandler(new EmptyRequest()).AddErrorListener(e => unauthorized = e).DoRequest();
                Assert.True(game.RunUntil(() => notFound != null && unauthorized != null));
                // A restore for an unknown login and a gift count made before login both arrive as
                // ParseResponseException, carrying the server's code and name.
                Assert.Equal("NOT_FOUND", Assert.IsType<ParseResponseException>(notFound).SysName);
                Assert.Equal(404, ((ParseResponseException)notFound).ServerCode);
                Assert.Equal("UNAUTHORIZED", Assert.IsType<ParseResponseException>(unauthorized).SysName);

                game.Server.Stop();
                new GetFtpUrlHandler().AddErrorListener(e => transport = e).DoRequest();
                Assert.True(game.RunUntil(() => transport != null));
                // With the server stopped, the failure is a transport WebException rather than a
                // parsed response.
                Assert.IsType<WebException>(transport);
            }
        }

        [Fact]
        public void RegistrationErrorsRetryTheSessionOrStop()
        {
            using (var game = new TestGame())
            {
                game.Server.InjectFault("/mobile/users/android/create", 409, "USER_ALREADY_EXISTS", "exists");
                game.Start();
                Assert.True(game.RunUntil(() => SessionData.Instance.IsLoggedIn));
                // A 409 from create starts the whole session sequence again: two rounds of init,
                // restore and create, then a successful login.
                Assert.Equal(new[]
                {
                    "GET /mobile/users/init-session", "PUT /mobile/users/restore", "POST /mobile/users/android/create",
                    "GET /mobile/users/init-session", "PUT /mobile/users/restore", "POST /mobile/users/android/create",
                    "GET /mobile/users/init-session", "GET /mobile/users/info", "GET /mobile/config/ftp"
                }, Calls(game).Take(9));
            }
            using (var game = new TestGame())
            {
                game.Server.InjectFault("/mobile/users/android/create", 400, "may not be empty", "may not be empty", 100);
                game.Start();
                // Runs with a condition that is never true, so all retries happen within the limit
                // of 30.
                game.RunUntil(() => false, 30);
                Assert.False(SessionData.Instance.IsLoggedIn);
                // The fault outlasts the attempts, and the client stops after 11 create calls
                // without logging in.
                Assert.Equal(11, Calls(game).Count(c => c == "POST /mobile/users/android/create"));
            }
        }

        [Fact]
        public void TheStoredCredentialIsSentBeforeLoginAndTheSessionOneAfter()
        {
            using (var game = new TestGame())
            {
                var user = game.Server.AddUser("someone");
                SessionData.Instance.Credential = Basic(user.Login, user.Password);
                SessionData.Instance.SessionTokenCredential = Basic(user.Login, "not-a-session");
                GiftsCountResponse before = null;
                Exception after = null;
                // Before IsLoggedIn is set, the call authenticates with Credential, which holds
                // the real password, and succeeds.
                new GiftsCountHandler(new EmptyRequest()).AddOkListener(r => before = r).DoRequest();
                Assert.True(game.RunUntil(() => before != null));

                SessionData.Instance.IsLoggedIn = true;
                // After IsLoggedIn is set, the session credential is used, and its false session
                // value is rejected with UNAUTHORIZED.
                new GiftsCountHandler(new EmptyRequest()).AddErrorListener(e => after = e).DoRequest();
                Assert.True(game.RunUntil(() => after != null));
                Assert.Equal("UNAUTHORIZED", ((ParseResponseException)after).SysName);
            }
        }

        [Fact]
        public void CatalogueVersionsAreKeptInThePrefsAndSentBack()
        {
            using (var game = new TestGame())
            {
                game.Start();
                Assert.True(game.RunUntil(() => SessionData.Instance.IsLoggedIn));
                CashboxItemsResponse first = null, second = null;
                new CashboxItemsHandler(new EmptyRequest()).AddOkListener(r => first = r).DoRequest();
                Assert.True(game.RunUntil(() => first != null));
                // The first list request sends -1 and must leave a positive version in the prefs.
                var version = GamePrefs.GetInt("cashboxItemVersion", -1);
                Assert.True(version > 0);
                Assert.NotEmpty(first.CashboxItems.Items);

                new CashboxItemsHandler(new EmptyRequest()).AddOkListener(r => second = r).DoRequest();
                Assert.True(game.RunUntil(() => second != null));
                Assert.Contains(game.Server.RequestLog, c => c.StartsWith("GET /mobile/products/list?version=-1"));
                Assert.Contains(game.Server.RequestLog, c => c.StartsWith("GET /mobile/products/list?version=" + version));
                // The second request sends the saved version and gets no items back, only the same
                // version.
                Assert.Empty(second.CashboxItems.Items);
                Assert.Equal(version, second.Version);
            }
        }
    }
}
