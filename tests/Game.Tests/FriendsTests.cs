using System.Linq;
using Core.Server;
using MintSocial;
using Player;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;
using static Game.Tests.SocialTests;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// Gifts, the friends' rankings and the invitations, with the social friends as players on the
    /// server stand-in.
    /// </summary>
    public class FriendsTests
    {
        /// <summary>
        /// Gives an empty array when the table path is not found, so a length check keeps polling
        /// instead of throwing. Rows are the table's direct children, and those with activeSelf
        /// false are left out, so only displayed rows count.
        /// </summary>
        private static Transform[] Rows(string table)
        {
            var found = Commands.Find(table);
            return found == null ? new Transform[0] : found.transform.Cast<Transform>().Where(row => row.gameObject.activeSelf).ToArray();
        }

        /// <summary>
        /// Each row needs a Name child with a UILabel; a row without one makes Find return null and
        /// the lookup throw.
        /// </summary>
        private static string[] Names(string table)
        {
            return Rows(table).Select(row => row.Find("Name").GetComponent<UILabel>().text).ToArray();
        }

        /// <summary>
        /// Reads only the child's own activeSelf, so a child under a hidden parent still counts as
        /// shown; the child must exist.
        /// </summary>
        private static bool Shown(Transform row, string child)
        {
            return row.Find(child).gameObject.activeSelf;
        }

        /// <summary>
        /// The caller owns the returned game and disposes of it with using.
        /// </summary>
        private static TestGame SignedInWithFriends()
        {
            var game = new TestGame();
            Scenes.AddSocialFriends(game.Server);
            EnterHall(game, closePopups: true);
            SignIn(game);
            return game;
        }

        /// <summary>
        /// The count shows 2 after one added gift because the account already holds one gift after
        /// setup, as the next test's first wait confirms.
        /// </summary>
        [Fact]
        public void GiftsAreListedWithTheirSendersCollectedAndSent()
        {
            using (var game = new TestGame())
            {
                Scenes.AddSocialFriends(game.Server);
                EnterHall(game, closePopups: true);
                // Before SignIn the gifts popup offers only authorization, and it must be closed
                // before signing in.
                Click("GiftsButton");
                Assert.NotNull(Commands.Find("Container/AuthContainer/OkAuthButton"));
                Click("Gifts(Clone)/CloseButton");
                var user = game.Server.GetUser(Device.Phone.Login);
                // Added on the server before SignIn, so the first count after sign-in already
                // includes it.
                user.Gifts.Add(new GameServer.Gift { Uuid = "from-maria", SocialId = "500101" });
                SignIn(game);
                Assert.True(game.RunUntil(() => Text("GiftsSumLabel") == "2"));

                Click("GiftsButton");
                Assert.True(game.RunUntil(() => Rows("GetGiftsContainer/Scroll/Table").Length == 2));
                Assert.Equal(new[] { "Фортуна", "Мария" }, Names("GetGiftsContainer/Scroll/Table"));
                // The first row is the system gift, shown with SystemAvatar rather than a friend's
                // picture.
                Assert.True(Shown(Rows("GetGiftsContainer/Scroll/Table")[0], "SystemAvatar"));
                var maria = Rows("GetGiftsContainer/Scroll/Table")[1];
                // The friend's avatar texture loads asynchronously; only after it is enabled and
                // after one more Engine.Run(1) is the default sprite expected to be off.
                Assert.True(game.RunUntil(() => maria.Find("Avatar").GetComponent<UITexture>().enabled));
                Engine.Run(1);
                Assert.False(maria.Find("DefaultAvatar").GetComponent<UISprite>().enabled);
                var coins = User.Coins;
                // CollectButton resolves to the first row's button, so the system gift is taken,
                // the gift_to_friend bonus is paid and the friend's gift stays on the server.
                Click("CollectButton");
                Assert.True(game.RunUntil(() => Rows("GetGiftsContainer/Scroll/Table").Length == 1));
                Assert.Equal(coins + GameServer.Server.BonusValues["gift_to_friend"], User.Coins);
                Assert.Equal("1", Text("GiftsSumLabel"));
                Assert.Equal("from-maria", user.Gifts.Single().Uuid);

                Click("SendGiftsTab");
                // Six friends can receive a gift; sending takes the first row's friend out of the
                // list, leaving five.
                Assert.Equal(6, Rows("SendGiftsContainer/Scroll/Table").Length);
                Click("SendButton");
                Assert.True(game.RunUntil(() => Rows("SendGiftsContainer/Scroll/Table").Length == 5));
                // The gift arrives with SocialId 500100, the sender id the tests expect for the
                // signed-in player, which the ranking test checks as well.
                Assert.Contains(game.Server.GetUser("maria@mail.test").Gifts, g => g.SocialId == "500100");

                Click("CommunityTab");
                Assert.NotNull(Commands.Find("GiftsCommunity/OkFollowButton"));
                // With JoinToSocialNetworkGroup removed from GiftsCommunity, the follow click is
                // expected to show SystemPreloader; Engine.Step lets the destroy take effect
                // before the click.
                Object.Destroy(Commands.Find("GiftsCommunity").GetComponent<JoinToSocialNetworkGroup>());
                Engine.Step();
                Click("OkFollowButton");
                Assert.True(PopupManager.IsPopupOpened("SystemPreloader"));
                // The preloader must close again within the limit of 4 given to RunUntil.
                Assert.True(game.RunUntil(() => !PopupManager.IsPopupOpened("SystemPreloader"), 4));
            }
        }

        /// <summary>
        /// The label caps at 999 while SessionData keeps the full count. A focus event makes the
        /// game fetch the count again; after the gifts are cleared the test waits for the next
        /// count request and still expects 1201, so that request leaves the sum as it was.
        /// </summary>
        [Fact]
        public void GiftCountsComeFromTheServerCappedAt999()
        {
            using (var game = SignedInWithFriends())
            {
                Assert.True(game.RunUntil(() => SessionData.Instance.GiftsSum == 1));
                var user = game.Server.GetUser(Device.Phone.Login);
                // 1200 system gifts on top of the one already there make 1201.
                user.Gifts.AddRange(Enumerable.Range(0, 1200).Select(i => new GameServer.Gift { Uuid = "g" + i, SocialId = "system" }));
                Engine.SendApplicationFocus(true);
                Assert.True(game.RunUntil(() => SessionData.Instance.GiftsSum == 1201));
                // Engine.Step lets the label pick up the new sum before it is read.
                Engine.Step();
                Assert.Equal("999", Text("GiftsSumLabel"));

                user.Gifts.Clear();
                Engine.SendApplicationFocus(true);
                // Requests is taken as the log's length now, so Skip(before) looks only at
                // requests made after the clear.
                var before = game.Server.Requests;
                Assert.True(game.RunUntil(() => game.Server.RequestLog.Skip(before).Contains("GET /mobile/gift/v2/count")));
                // One more Engine.Run(1) lets the response be handled before the sum is checked.
                Engine.Run(1);
                Assert.Equal(1201, SessionData.Instance.GiftsSum);
            }
        }

        /// <summary>
        /// Seven rows are the six friends and the player. The rows array is read once and used
        /// again after switching tabs, so the test relies on the friends table keeping its row
        /// objects across the tab change.
        /// </summary>
        [Fact]
        public void FriendsRankingShowsRanksAndTheOwnRowAndGiftsFromARow()
        {
            using (var game = SignedInWithFriends())
            {
                Click("FriendsButton");
                Assert.True(game.RunUntil(() => Rows("FriendsContainer/Table").Length == 7));
                var rows = Rows("FriendsContainer/Table");
                // The first row carries rank 1, the name, level 23 and the coins formatted by
                // StringUtil.FormatMoney, read from the FirstPosition, Name, Level and Coins
                // labels in that order.
                Assert.Equal(new[] { "1", "Сергей", "23", StringUtil.FormatMoney(255000) }, new[] { "FirstPosition", "Name", "Level", "Coins" }.Select(c => rows[0].Find(c).GetComponent<UILabel>().text));
                Assert.Equal("status_bronze", rows[0].Find("StatusIcon").GetComponent<UISprite>().spriteName);
                // Rows below the top use DefaultPosition. The sixth row is the player's own: it
                // shows YoursLabel in place of Name and has no send-gift button.
                Assert.Equal("6", rows[5].Find("DefaultPosition").GetComponent<UILabel>().text);
                Assert.True(Shown(rows[5], "YoursLabel") && !Shown(rows[5], "Name") && !Shown(rows[5], "SendGiftButton"));

                Click("AllGamersTab");
                // On the all-gamers tab the player's row is the fourth.
                Assert.True(Shown(Rows("AllGamersContainer/Table")[3], "YoursLabel"));
                Click("FriendsTab");
                // The first SendGiftButton found is in the top row, so the gift goes to that
                // friend, and that row swaps its button for SendGiftComplete.
                Click("SendGiftButton");
                Assert.True(game.RunUntil(() => Shown(rows[0], "SendGiftComplete") && !Shown(rows[0], "SendGiftButton")));
                Assert.Contains(game.Server.GetUser("sergey@mail.test").Gifts, g => g.SocialId == "500100");
            }
        }

        /// <summary>
        /// InviteButton is clicked twice: first in the friends popup to open the social
        /// invitations, then inside them to send. Searching narrows six rows to one, SelectAll
        /// ticks that row, and the invite pays the invite_ok bonus, records one invite and logs a
        /// FRIENDS_INVITE event of type FRIENDS.
        /// </summary>
        [Fact]
        public void InviteSocialFriendsSendsTheFoundAndSelectedFriendsForTheReward()
        {
            using (var game = SignedInWithFriends())
            {
                Click("FriendsButton");
                Click("InviteButton");
                Assert.True(game.RunUntil(() => Rows("Scroll/Table").Length == 6));
                // Commands.Type returns null when the text was typed; the filter applies only on
                // SearchButton.
                Assert.Null(Commands.Type("SearchLabel ол"));
                Click("SearchButton");
                Assert.Equal(new[] { "Ольга" }, Names("Scroll/Table"));
                Click("SelectAll");
                var coins = User.Coins;
                Click("InviteButton");
                Assert.True(game.RunUntil(() => User.Coins == coins + GameServer.Server.BonusValues["invite_ok"]));
                // Single() requires exactly one invite, so one send carried only the found,
                // selected friend, id 500103.
                var invite = SocialSettings.Invites.Single();
                Assert.Equal(new[] { "500103" }, invite.Ids);
                Assert.StartsWith("Иван Петров приглашает тебя в Фортуна!", invite.Text);
                Assert.Contains(Amplitude.Instance.Events, e => e.Name == "FRIENDS_INVITE" && (string)e.Properties["type"] == "FRIENDS");
            }
        }

        /// <summary>
        /// Without social friends the popup shows Empty instead of Scroll and refuses the invite
        /// click. In the loop, matching ignores case, a query matches any word of a name by prefix,
        /// several words show every friend matched by any of them in list order, an empty query
        /// shows all six, and a query matching nobody empties the table.
        /// </summary>
        [Fact]
        public void FriendSearchMatchesWordPrefixesAndSelectAllTakesTheShownRows()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                SignIn(game);
                PopupManager.Open("InviteSocialFriends");
                // Waits until no Scroll exists under the popup, which is the empty state.
                Assert.True(game.RunUntil(() => Commands.Find("InviteSocialFriends(Clone)/Scroll") == null));
                Assert.NotNull(Commands.Find("InviteSocialFriends(Clone)/Empty"));
                // A disabled button makes Commands.Click return a message instead of null.
                Assert.Equal("InviteButton is disabled", Commands.Click("InviteButton"));
                Click("InviteSocialFriends(Clone)/CloseButton");

                Scenes.AddSocialFriends(game.Server);
                PopupManager.Open("InviteSocialFriends");
                Assert.True(game.RunUntil(() => Rows("Scroll/Table").Length == 6));
                // Each pair is a query and the expected names, joined by spaces in table order,
                // with an empty string for no rows.
                foreach (var search in new[] { ("МАР", "Мария"), ("смир", "Алексей"), ("ел ле", "Елена Сергей"), ("", "Мария Алексей Ольга Дмитрий Елена Сергей"), ("петров", "") })
                {
                    Commands.Type("SearchLabel " + search.Item1);
                    Click("SearchButton");
                    Assert.Equal(search.Item2, string.Join(" ", Names("Scroll/Table")));
                }
                // SelectAll under this filter ticks only the shown row; after the search is
                // cleared, that row is still the only one ticked among all six.
                Commands.Type("SearchLabel ел");
                Click("SearchButton");
                Click("SelectAll");
                Commands.Type("SearchLabel");
                Click("SearchButton");
                Assert.Equal(new[] { "Елена" }, Rows("Scroll/Table").Where(r => r.Find("Checkbox").GetComponent<UIToggle>().value).Select(r => r.Find("Name").GetComponent<UILabel>().text));
                // A later search and clear leaves no row ticked, so the earlier selection does not
                // survive another search.
                Commands.Type("SearchLabel мар");
                Click("SearchButton");
                Commands.Type("SearchLabel");
                Click("SearchButton");
                Assert.DoesNotContain(Rows("Scroll/Table"), r => r.Find("Checkbox").GetComponent<UIToggle>().value);
            }
        }

        /// <summary>
        /// Mail and SMS invitations reach Device.Phone.Shares in click order, each carrying the
        /// Android link, and the messenger buttons log events named after them. OkInviteButton
        /// replaces InviteFriends with InviteSocialFriends and records InviteFriends as
        /// ParentInvitePopup.
        /// </summary>
        [Fact]
        public void InvitationsByMailAndSmsReachThePhoneAndOkOpensTheFriendsInvitation()
        {
            using (var game = new TestGame())
            {
                EnterHall(game, closePopups: true);
                SignIn(game);
                Click("InviteFriendsButton");
                Click("MaillingTab");
                Click("EmailInviteButton");
                Click("SmsInviteButton");
                // Both shares arrive asynchronously, so the test waits until two are recorded
                // before checking their order.
                Assert.True(game.RunUntil(() => Device.Phone.Shares.Count == 2));
                Assert.Equal(new[] { "email", "sms" }, Device.Phone.Shares.Select(s => s.Kind));
                Assert.All(Device.Phone.Shares, s => Assert.Contains("Android: https://app.example/android", s.Text));
                Assert.StartsWith("Сыграй со мной в клубе \"Фортуна\"!", Device.Phone.Shares[0].Text);

                Click("InviteTab");
                Click("WhatsAppInviteButton");
                Click("VkInviteButton");
                Assert.True(game.RunUntil(() => Amplitude.Instance.Events.Any(e => e.Name == "whatsapp") && Amplitude.Instance.Events.Any(e => e.Name == "vk")));
                // The messenger invites show SystemPreloader; OkInviteButton is clicked only after
                // it closes.
                Assert.True(game.RunUntil(() => !PopupManager.IsPopupOpened("SystemPreloader")));
                Click("OkInviteButton");
                Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened("InviteSocialFriends") && !PopupManager.IsPopupOpened("InviteFriends")));
                Assert.Equal("InviteFriends", SessionData.Instance.ParentInvitePopup);
            }
        }
    }
}
