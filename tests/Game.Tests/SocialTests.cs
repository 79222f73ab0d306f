/*
 * Drives the lobby's social features end to end through a TestGame. Each test enters the hall,
 * clicks UI elements by name and pumps the game with RunUntil until a condition holds. It then
 * checks client state (SocialProfile, User, GamePrefs, popups, toasts) against the fake server's
 * user record and request log. SignIn is the shared sign-in step several tests call after
 * EnterHall. Injected server faults and the SocialSettings switches LoginSucceeds and Profile
 * steer the tests into their failure branches.
 */
using System.Linq;
using Core.Server;
using MintSocial;
using Player;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// The lobby's social jobs and settings, played through the hall's popups.
    /// </summary>
    public class SocialTests
    {
        /// <summary>
        /// Waits until both Authorization and SystemPreloader are gone, so the caller resumes only
        /// after any preloader shown during sign-in has closed too. The assert fails if RunUntil
        /// gives up first.
        /// </summary>
        internal static void SignIn(TestGame game)
        {
            PopupManager.Open("Authorization");
            Click("OkAuthButton");
            Assert.True(game.RunUntil(() => !PopupManager.IsPopupOpened("Authorization") && !PopupManager.IsPopupOpened("SystemPreloader")));
        }

        /// <summary>
        /// Matches against every toast recorded on the phone, so a toast shown earlier in the same
        /// test still counts. That is why the group test clears the list before expecting a message
        /// it has already seen.
        /// </summary>
        private static bool Toasted(string text)
        {
            return Device.Phone.Toasts.Contains(text);
        }

        [Fact]
        public void SignInFromSettingsShowsTheProfileAndSignOutGoesThroughSocialLogout()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                Click("InfoButton");
                Click("OkAuthButton");
                // Pumps frames until the ok reference is merged on the client, then checks that
                // the server's record for this login holds the same value.
                Assert.True(game.RunUntil(() => User.MergedReferences.Contains("ok")));
                Assert.Equal("500100", game.Server.GetUser(Device.Phone.Login).ProfileRefs["ok"]);

                Click("Setting(Clone)/CloseButton");
                Click("InfoButton");
                // The lookup is repeated inside the condition because Find returns null until the
                // logout panel exists. The texture name matching the server's avatar URL shows the
                // image came from there.
                Assert.True(game.RunUntil(() => Commands.Find("OkLogout/Avatar") != null && Commands.Find("OkLogout/Avatar").GetComponent<UITexture>().enabled));
                Assert.Equal("Иван Петров", Text("NameLabel"));
                Assert.Equal(game.Server.BaseUrl + "/avatar.png", Commands.Find("OkLogout/Avatar").GetComponent<UITexture>().mainTexture.name);

                Click("OkLogoutButton");
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("SocialLogout")));
                Click("LogoutButton");
                // Logout takes effect right after the click while Setting stays open; the extra
                // Engine.Step lets the panel rebuild so the ok sign-in button is back.
                Assert.False(SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI));
                Assert.Equal("Setting", PopupManager.GetOpenedPopupName());
                Engine.Step();
                Assert.NotNull(Commands.Find("OkAuth/OkAuthButton"));

                // With a live VK session, the VK button leads to the same LogoutButton
                // confirmation, which ends that session.
                SocialProfile.Login(Provider.VKONTAKTE, null, null);
                Click("VkAuthButton");
                Click("LogoutButton");
                Assert.False(SocialProfile.IsSessionValid(Provider.VKONTAKTE));
            }
        }

        [Fact]
        public void SignInFromTheAuthorizationPopupBindsTheAccountAndClosesIt()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                // Forcing the social login to fail first checks the error toast and that no
                // session is left before the successful run.
                SocialSettings.LoginSucceeds = false;
                PopupManager.Open("Authorization");
                Click("OkAuthButton");
                Assert.True(game.RunUntil(() => Toasted("Ошибка авторизации, попробуйте позже.")));
                Assert.False(SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI));
                // Clears whatever the failed attempt left open; SignIn reopens Authorization
                // itself.
                PopupManager.CloseAllPopups();
                SocialSettings.LoginSucceeds = true;
                SignIn(game);
                Assert.True(SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI));
                // The request log proves the client posted a merge-profile call, not just a local
                // login.
                Assert.Contains(game.Server.RequestLog, c => c.StartsWith("POST /mobile/users/merge-profile"));
                Assert.Equal("500100", User.ProfileReferences["ok"]);
                Assert.False(PopupManager.IsOpenedPopupExist());
            }
        }

        [Fact]
        public void SignInClosesThePreloaderWhenTheProfileReloadAfterTheMergeFails()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                // With the profile reload after the merge failing, SignIn returning at all shows
                // the preloader still closes, and the merge itself is kept on the server.
                game.Server.InjectFault("/mobile/users/info", 500, "INTERNAL_ERROR", "INTERNAL_ERROR");
                SignIn(game);
                Assert.Equal("500100", game.Server.GetUser(Device.Phone.Login).ProfileRefs["ok"]);
            }
        }

        [Fact]
        public void MergeOutcomes()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                // A second server user already holding the same ok reference makes this account's
                // merge be refused, so MergeDenied opens and the session is dropped.
                var other = game.Server.AddUser("other-device");
                other.ProfileRefs["ok"] = "500100";
                SignIn(game);
                Assert.True(PopupManager.IsPopupOpened("MergeDenied"));
                Assert.False(SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI));
                Click("MergeDenied(Clone)/CloseButton");

                other.ProfileRefs.Remove("ok");
                SocialProfile.Login(Provider.ODNOKLASSNIKI, null, null);
                // Each tuple is (status, error code, expected toast), and the code is passed as
                // both error fields. A 404 closes MergeAccounts while a 500 leaves it open, which
                // the assertion encodes as Item1 == 500. The popup left open by the 500 pass is
                // what the retry after the loop clicks; that retry is expected to succeed.
                foreach (var fault in new[] { (404, "NOT_FOUND", "Пожалуйста, установите приложение в Одноклассниках."), (500, "INTERNAL_ERROR", "Возникла ошибка, попробуйте позже.") })
                {
                    game.Server.InjectFault("/mobile/users/merge-profile", fault.Item1, fault.Item2, fault.Item2);
                    PopupManager.Open("MergeAccounts");
                    Assert.Equal("ИВАН!", Text("MergeAccounts(Clone)/NameLabel"));
                    Click("MergeButton");
                    Assert.True(game.RunUntil(() => Toasted(fault.Item3)));
                    Assert.Equal(fault.Item1 == 500, PopupManager.IsPopupOpened("MergeAccounts"));
                }
                Click("MergeButton");
                Assert.True(game.RunUntil(() => !PopupManager.IsPopupOpened("MergeAccounts") && User.MergedReferences.Contains("ok")));

                SocialProfile.Logout(Provider.ODNOKLASSNIKI);
                // Signing in as the first fake friend gives a profile the server reports as merged
                // before, so the merge ends with a toast and the popup closes.
                SocialSettings.Profile = SocialSettings.Friends[0];
                SocialProfile.Login(Provider.ODNOKLASSNIKI, null, null);
                PopupManager.Open("MergeAccounts");
                Click("MergeButton");
                Assert.True(game.RunUntil(() => Toasted("Данная учетная запись ранее была объединена.")));
                Assert.False(PopupManager.IsPopupOpened("MergeAccounts"));

                PopupManager.Open("MergeAccounts");
                // Without a session, MergeButton must not start a request, so no preloader
                // appears.
                SocialProfile.Logout(Provider.ODNOKLASSNIKI);
                Click("MergeButton");
                Assert.False(PopupManager.IsPopupOpened("SystemPreloader"));
                PopupManager.CloseAllPopups();
                PopupManager.Open("Authorization");
                Click("OkAuthButton");
                // Signing in again with the ok account already bound to this user opens
                // MergedAlready and drops the session, and the server reference stays as it was.
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("MergedAlready")));
                Assert.False(SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI));
                Assert.Equal("500100", game.Server.GetUser(Device.Phone.Login).ProfileRefs["ok"]);
            }
        }

        [Fact]
        public void SettingsAreKeptInThePrefsAndReadBackOnTheNextStart()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                Click("InfoButton");
                Assert.Equal(StringUtil.FormatUserID(User.ID), Text("IDLabel"));
                Assert.Equal("Версия [b]1.0.0[-]", Text("BuildVersionLabel"));
                Click("MusicToggle");
                Click("SoundToggle");
                Click("NotificationToggle");
                // Music and sound both off switch the hall's volume button to the sound_off
                // sprite.
                Assert.Equal("sound_off", Commands.Find("VolumeButton").GetComponent<UI2DSprite>().sprite2D.name);

                // Restart followed by EnterHall makes the client read the toggles back from the
                // prefs written above.
                game.Restart();
                EnterHall(game, closePopups: true);
                Click("InfoButton");
                Assert.Equal(new[] { false, false, false }, new[] { "MusicToggle", "SoundToggle", "NotificationToggle" }.Select(t => Commands.Find(t).GetComponent<UIToggle>().value));
                // The default passed is true, so reading false proves the value was stored.
                Assert.False(GamePrefs.GetBool("isShowNotification", true));
                Assert.Equal("sound_off", Commands.Find("VolumeButton").GetComponent<UI2DSprite>().sprite2D.name);
                Click("Setting(Clone)/CloseButton");
                Click("VolumeButton");
                // Defaults of false mean a true result must come from the prefs the volume button
                // just wrote.
                Assert.True(GamePrefs.GetBool("isPlayMusic", false) && GamePrefs.GetBool("isPlaySound", false));
                Assert.Equal("sound_on", Commands.Find("VolumeButton").GetComponent<UI2DSprite>().sprite2D.name);
            }
        }

        [Fact]
        public void GroupsAndThePlusOnePayOnceAndRateUsOpensTheStore()
        {
            using (var game = new TestGame())
            {
                // Marking fruit as coming soon gives the hall a Soon tile whose click opens
                // FollowSlot.
                game.Server.Soon.Add("fruit");
                EnterHall(game, closePopups: true);
                SignIn(game);
                // Captured after sign-in, so each later expected balance is coins plus the bonuses
                // paid so far. For example, after both group joins it must be coins + like_ok +
                // like_vk.
                var bonus = GameServer.Server.BonusValues;
                var coins = User.Coins;
                Click("fruit/Soon");
                Assert.Equal("Fruit Cocktail", Text("FollowSlot(Clone)/SlotTitle"));
                Click("JoinButton");
                Assert.True(game.RunUntil(() => Toasted("Вы успешно вступили в группу.") && !PopupManager.IsOpenedPopupExist()));
                Assert.Equal(coins + bonus["like_ok"], User.Coins);
                PopupManager.Open("FollowGroup");
                Click("JoinButton");
                Assert.True(game.RunUntil(() => Toasted("Вы уже являетесь участником группы.") && !PopupManager.IsOpenedPopupExist()));

                Click("InviteFriendsButton");
                Click("CommunityTab");
                // Commands.Click returns a message instead of clicking a disabled button; the ok
                // group bonus was already paid through FollowSlot.
                Assert.Equal("OkFollowButton is disabled", Commands.Click("OkFollowButton"));
                SocialSettings.LoginSucceeds = false;
                Click("VkFollowButton");
                Assert.True(game.RunUntil(() => Toasted("Ошибка авторизации, попробуйте позже.") && !PopupManager.IsPopupOpened("SystemPreloader"), 2));
                SocialSettings.LoginSucceeds = true;
                Click("VkFollowButton");
                Assert.True(game.RunUntil(() => User.Coins == coins + bonus["like_ok"] + bonus["like_vk"]));
                Device.Phone.Toasts.Clear();
                Click("VkFollowButton");
                Assert.True(game.RunUntil(() => Toasted("Вы уже являетесь участником группы.")));
                Click("GooglePlusButton");
                Assert.True(game.RunUntil(() => User.Coins == coins + bonus["like_ok"] + bonus["like_vk"] + bonus["like_gplus"]));
                // One more step lets the button refresh to disabled after its bonus is paid.
                Engine.Step();
                Assert.Equal("GooglePlusButton is disabled", Commands.Click("GooglePlusButton"));
                // The server records each bonus once, in the order they were paid.
                Assert.Equal(new[] { "likeOK", "likeVK", "likeGPlus" }, game.Server.GetUser(Device.Phone.Login).ObtainedBonuses);

                PopupManager.CloseAllPopups();
                PopupManager.Open("RateUs");
                Click("RateButton");
                // Rating records the opened store URL and sets the ratingSuccess pref.
                Assert.Contains("https://goo.gl/KL9xDc", Engine.OpenedUrls);
                Assert.True(GamePrefs.GetBool("ratingSuccess"));
            }
        }

        [Fact]
        public void NotificationPromptsAndThePushRegistration()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                // Entering the hall registers for push, storing the OneSignal player id in prefs
                // and tagging it with the user id.
                Assert.Equal(OneSignal.PlayerId, GamePrefs.GetString("oneSignalID"));
                Assert.Equal(User.ID.ToString(), OneSignal.Tags["User_ID"]);

                // A stored false for isShowNotification makes the next start prompt
                // EnableNotification.
                GamePrefs.Add("isShowNotification", false);
                game.Restart();
                // Only Start is called, not EnterHall, so the prompt is expected during startup.
                game.Start();
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("EnableNotification")));
                Engine.Step();
                Click("AllowButton");
                Assert.True(SessionData.Instance.IsShowNotification && SessionData.Instance.IsNotificationSettingChanged);
                // Only events named POPUP_… are compared, and exactly these two are expected, in
                // this order.
                Assert.Equal(new[] { "POPUP_NOT_OPEN", "POPUP_NOT_ACCEPT" }, Amplitude.Instance.Events.Select(e => e.Name).Where(n => n.StartsWith("POPUP_")));

                PopupManager.Open("EnableBonusNotification");
                // SettingsButton opens the system app settings exactly once, as counted by the
                // phone.
                Click("SettingsButton");
                Assert.Equal(1, Device.Phone.AppSettingsOpened);
            }
        }
    }
}
