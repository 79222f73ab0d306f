/*
 * Registers factories for the lobby's social popups and list rows, each built in code from Node,
 * Label, Button and similar helpers, wired to the game's controller components and finished with
 * AutoFill. RegisterSocial first rewrites the configured profile and friends so their avatar links
 * point at the server named in the "variables" file. AddSocialFriends, which Program calls once
 * the local server has started, creates matching server users. The list popups fetch their row
 * prefabs by path, and those rows are registered here as well.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MintSocial;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The lobby's social side: settings, sign-in and merge popups, gifts, friends, invitations,
    /// groups and notification prompts, the push registration and the popups of the start, and
    /// the social network's avatars on the server stand-in.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Reads the server URL from the "variables" file first, so that file must exist before
        /// this runs. The rewritten profiles replace the shared SocialSettings values, and a second
        /// run changes nothing because the prefix is already gone.
        /// </summary>
        private static void RegisterSocial()
        {
            var server = JsonUtil.DeserializeFromFile<SlotVariables>("variables").ServerUrl;
            SocialSettings.Profile = AvatarAt(SocialSettings.Profile, server);
            SocialSettings.Friends = SocialSettings.Friends.Select(friend => AvatarAt(friend, server)).ToList();
            Engine.RegisterPrefab("Prefabs/Popup/Setting", Setting);
            Engine.RegisterPrefab("Prefabs/Popup/SocialLogout", () => AutoFill(WithButton<SocialLogoutButton>(Popup("SocialLogout", "Выйти из Одноклассников?"), "LogoutButton")));
            Engine.RegisterPrefab("Prefabs/Popup/MergeAccounts", MergeAccounts);
            Engine.RegisterPrefab("Prefabs/Popup/MergeDenied", () => AutoFill(Popup("MergeDenied", "Этот профиль Одноклассников уже привязан к другому игроку.")));
            Engine.RegisterPrefab("Prefabs/Popup/MergedAlready", () => AutoFill(Popup("MergedAlready", "Ваш игровой аккаунт уже привязан к другому профилю Одноклассников.")));
            Engine.RegisterPrefab("Prefabs/Popup/Gifts", Gifts);
            Engine.RegisterPrefab("Prefabs/Popup/Friends", Friends);
            Engine.RegisterPrefab("Prefabs/Popup/InviteSocialFriends", InviteSocialFriends);
            Engine.RegisterPrefab("Prefabs/Popup/InviteFriends", InviteFriends);
            // The settings button binds a method of the AllowNotificationController that
            // EnableNotification is expected to add; without it, GetComponent gives null and
            // binding its method throws.
            Engine.RegisterPrefab("Prefabs/Popup/EnableBonusNotification", () =>
            {
                var popup = EnableNotification("EnableBonusNotification", "Включите уведомления в настройках телефона, чтобы знать, когда бонус готов.", LogPopupType.BONUS_NOTIFICATION);
                Button(popup, "SettingsButton", popup.GetComponent<AllowNotificationController>().OpenApplicationSetting);
                return popup;
            });
            Engine.RegisterPrefab("Prefabs/Popup/LostConnection", () => SessionLost("LostConnection", "Нет соединения с сервером. Проверьте подключение к интернету."));
            Engine.RegisterPrefab("Prefabs/Popup/RuptureSession", () => SessionLost("RuptureSession", "Сессия прервана. Войдите в игру снова."));
            // The two gift rows differ only in the button name and which GiftFriendItem method it
            // calls; the selector is given the new item, so each row's button is bound to its own
            // instance.
            Engine.RegisterPrefab("Prefabs/Common/GiftFriendItem", () => GiftRow("GiftFriendItem", "CollectButton", item => item.GetGiftFromFriend));
            Engine.RegisterPrefab("Prefabs/Common/SendGiftItem", () => GiftRow("SendGiftItem", "SendButton", item => item.SendGiftForFriend));
            Engine.RegisterPrefab("Prefabs/Common/GiftLabel", () =>
            {
                var label = Node("GiftLabel");
                label.AddComponent<UIWidget>();
                // GiftLabelAnimation gets its Sum label here, and GiftRow fetches this prefab for
                // every row as its bonus animation.
                label.AddComponent<GiftLabelAnimation>().SumLabel = Label(label, "Sum");
                return label;
            });
            Engine.RegisterPrefab("Prefabs/Common/LeaderBoardsItem", LeaderBoardsItem);
            Engine.RegisterPrefab("Prefabs/Common/SocialFriendItem", () =>
            {
                // Invite rows add a surname and a checkbox with no callback, so a click only flips
                // the box.
                var item = UserRow<SocialFriendItemController>("SocialFriendItem");
                item.Surname = Label(item.gameObject, "Surname");
                item.Checkbox = Toggle(item.gameObject, "Checkbox", string.Empty);
                return AutoFill(item.gameObject);
            });
        }

        /// <summary>
        /// Makes the social network's friends players on the server stand-in, bound to their
        /// profiles, so that the friends, gifts and invite lists of a run have someone in them.
        /// </summary>
        public static void AddSocialFriends(GameServer.Server server)
        {
            // Friend i gets level 3 + 4i and balance 30000 + 45000i; with three friends the levels
            // are 3, 7 and 11 and the balances 30000, 75000 and 120000, so the rankings differ.
            for (var i = 0; i < SocialSettings.Friends.Count; i++)
            {
                var user = server.AddUser(SocialSettings.Friends[i].Email);
                // The "ok" key maps the server user to the social profile id, and the same key is
                // listed in References as well.
                user.ProfileRefs["ok"] = SocialSettings.Friends[i].ProfileId;
                user.References.Add("ok");
                user.Level = 3 + 4 * i;
                user.Balance = 30000 + 45000 * i;
            }
        }

        private static UserProfile AvatarAt(UserProfile profile, string server)
        {
            // Copies every field unchanged except the avatar link, whose fixed local-host prefix
            // becomes the server URL; a link without that prefix passes through unchanged.
            return new UserProfile(profile.ProfileId, profile.FirstName, profile.LastName, profile.Username, profile.Email,
                profile.AvatarLink.Replace("http://127.0.0.1/", server + "/"));
        }

        /// <summary>
        /// The hall's friends and invite buttons and its volume button (tagged VolumeButton, as
        /// the settings look it up).
        /// </summary>
        private static void SocialHall()
        {
            var buttons = Node("SocialButtons");
            Button<OpenPopup>(buttons, "FriendsButton").popupName = "Friends";
            Button<OpenPopup>(buttons, "InviteFriendsButton").popupName = "InviteFriends";
            var volume = Node("VolumeButton", tag: "VolumeButton");
            volume.AddComponent<UI2DSprite>().sprite2D = Sprite.Create("sound_on");
            // NGUI sends clicks only to objects with a collider, which is why clickable nodes here
            // get a BoxCollider.
            volume.AddComponent<BoxCollider>();
            volume.AddComponent<UIButton>().disabledSprite2D = Sprite.Create("sound_off");
            volume.AddComponent<DisableButton>();
        }

        /// <summary>
        /// A checkbox: the click flips it first, then runs the callback.
        /// </summary>
        private static UIToggle Toggle(GameObject parent, string name, string text, EventDelegate.Callback onClick = null)
        {
            var toggle = Node(name, parent).AddComponent<UIToggle>();
            toggle.gameObject.AddComponent<BoxCollider>();
            if (onClick != null)
            {
                // The callback sits on an added UIButton rather than on the toggle's change event,
                // so it runs on clicks only, not when code sets the value.
                toggle.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
            }
            Label(toggle.gameObject, "Label", text);
            return toggle;
        }

        /// <summary>
        /// The sprite is returned even when it is made disabled, so callers can enable it later;
        /// Screen leaves disabled sprites out.
        /// </summary>
        private static UISprite Icon(GameObject parent, string name, string spriteName, bool enabled = true)
        {
            var sprite = Child<UISprite>(parent, name);
            sprite.spriteName = spriteName;
            sprite.enabled = enabled;
            return sprite;
        }

        private static UITexture Avatar(GameObject parent)
        {
            // Starts disabled, so Screen lists no avatar until something enables it.
            var avatar = Child<UITexture>(parent, "Avatar");
            avatar.enabled = false;
            return avatar;
        }

        /// <summary>
        /// Settings: music, sound and notification checkboxes, the user id and build, and the
        /// Odnoklassniki sign-in with the profile, sign-out and merge buttons.
        /// </summary>
        private static GameObject Setting()
        {
            var popup = Popup("Setting", "Настройки");
            var settings = popup.AddComponent<SettingsController>();
            // Each Revert callback runs after the click has already flipped its checkbox,
            // following Toggle's order.
            settings.musicCheckbox = Toggle(popup, "MusicToggle", "Музыка", settings.RevertMusicState).gameObject;
            settings.soundCheckbox = Toggle(popup, "SoundToggle", "Звуки", settings.RevertSoundState).gameObject;
            settings.notificationCheckbox = Toggle(popup, "NotificationToggle", "Уведомления", settings.RevertNotificationState).gameObject;
            settings.IDLabel = Label(popup, "IDLabel");
            settings.BuildVersionLabel = Label(popup, "BuildVersionLabel");

            // One SocialAuthorization owns both the sign-in and the signed-in containers; the
            // signed-in one starts inactive, so Screen shows none of its contents until something
            // activates it.
            var authorization = popup.AddComponent<SocialAuthorization>();
            authorization.authorizationType = AuthorizationType.Settings;
            authorization.OkAuthButtonContainer = Node("OkAuth", popup);
            Button(authorization.OkAuthButtonContainer, "OkAuthButton", authorization.OkAuth);
            Button(authorization.OkAuthButtonContainer, "VkAuthButton", authorization.VkAuth);
            var profile = authorization.OkLogoutButtonContainer = Node("OkLogout", popup, active: false);
            authorization.NameLabel = Label(profile, "NameLabel");
            authorization.DefaultAvatar = Icon(profile, "DefaultAvatar", "avatar_default");
            authorization.Avatar = Avatar(profile);
            Button(profile, "OkLogoutButton", authorization.OkAuth);
            Link(profile, "MergeButton", "MergeAccounts");
            return AutoFill(popup);
        }

        /// <summary>
        /// A lost connection or broken session: its text, the icon of the kind and the reconnect
        /// button, in the container Reconnect hides while it tries.
        /// </summary>
        private static GameObject SessionLost(string name, string text)
        {
            var popup = Node(name);
            popup.AddComponent<UIWidget>();
            var reconnect = popup.AddComponent<Reconnect>();
            var container = reconnect.PopupContainer = Node("Container", popup);
            Label(container, "Text", text);
            var icon = Child<UISprite>(container, "Icon").gameObject.AddComponent<RuptureSessionIcon>();
            // The 1x1 textures carry only names, one per invalid-session kind, for
            // RuptureSessionIcon to choose from.
            icon.ruptureSessionIconSetting = new List<RuptureSessionIconSetting>
            {
                new RuptureSessionIconSetting { invalidSessionType = InvalidSessionType.LostConnection, texture = new Texture2D(1, 1) { name = "no_connection" } },
                new RuptureSessionIconSetting { invalidSessionType = InvalidSessionType.RuptureSession, texture = new Texture2D(1, 1) { name = "session_broken" } }
            };
            Button(container, "ReconnectButton", reconnect.TryReconnect);
            return AutoFill(popup);
        }

        private static GameObject MergeAccounts()
        {
            var popup = Popup("MergeAccounts", "Объединить игровой аккаунт с профилем в Одноклассниках?");
            var merge = popup.AddComponent<MergeAccountController>();
            // NameLabel starts empty, and Screen lists a label only once it has text, so the name
            // appears only after the controller fills it.
            merge.NameLabel = Label(popup, "NameLabel");
            Button(popup, "MergeButton", merge.MergeAccount);
            Button(popup, "LaterButton", merge.CloseMergeAccountPopup);
            return AutoFill(popup);
        }

        /// <summary>
        /// The social sign-in prompt that replaces a list without a session.
        /// </summary>
        private static GameObject AuthPanel(GameObject parent, AuthorizationType type)
        {
            var panel = Node("AuthContainer", parent);
            Label(panel, "Text", "Войдите через Одноклассники, чтобы играть с друзьями.");
            // Each panel has its own SocialAuthorization, separate from the one in Setting, with
            // the type the caller passes.
            var authorization = panel.AddComponent<SocialAuthorization>();
            authorization.authorizationType = type;
            Button(panel, "OkAuthButton", authorization.OkAuth);
            return panel;
        }

        /// <summary>
        /// A tab: the button that opens it (name + "Tab") and the title shown while it is open
        /// (name + "ActiveTab").
        /// </summary>
        private static GameObject Tab(GameObject popup, string name, string title, EventDelegate.Callback open, out GameObject active)
        {
            // Both objects exist at once; showing one and hiding the other is up to the controller
            // that receives them.
            active = Label(popup, name + "ActiveTab", title).gameObject;
            return Button(popup, name + "Tab", open).gameObject;
        }

        /// <summary>
        /// The Odnoklassniki invitation: it opens InviteSocialFriends, coming back to the popup
        /// it was opened from, and counts the invitation.
        /// </summary>
        private static UIButton OkInvite(GameObject parent, string previousPopup, EventDelegate.Callback count)
        {
            var open = Button<OpenInviteSocialFriendPopup>(parent, "OkInviteButton");
            // PreviousPopup takes the caller's popup name, "Gifts" or "InviteFriends" here.
            open.PreviousPopup = previousPopup;
            var button = open.GetComponent<UIButton>();
            button.onClick.Add(new EventDelegate(count));
            return button;
        }

        private static UIButton Done(UIButton button)
        {
            // The Done label is added inactive, so neither Screen nor the player sees it until
            // something activates it.
            Label(button.gameObject, "Done", "Получено").gameObject.SetActive(false);
            return button;
        }

        /// <summary>
        /// Every user row shares this shell: a name, two avatar icons made disabled, and the avatar
        /// texture; callers add the fields specific to T.
        /// </summary>
        private static T UserRow<T>(string name) where T : AbstractUserItem
        {
            var row = Node(name);
            row.AddComponent<UIWidget>();
            var item = row.AddComponent<T>();
            item.Name = Label(row, "Name");
            item.DefaultAvatar = Icon(row, "DefaultAvatar", "avatar_default", false);
            item.SystemAvatar = Icon(row, "SystemAvatar", "avatar_system", false);
            item.Avatar = Avatar(row);
            return item;
        }

        private static GameObject GiftRow(string name, string button, Func<GiftFriendItem, EventDelegate.Callback> onClick)
        {
            var item = UserRow<GiftFriendItem>(name);
            item.GiftSum = Label(item.gameObject, "GiftSum");
            // onClick is applied to this new item, so the button calls the handler of its own row.
            item.Button = Button(item.gameObject, button, onClick(item));
            // GiftLabel is registered in RegisterSocial too, so this lookup finds it whichever
            // factory runs first.
            item.BonusLabelAnimation = Prefab("Prefabs/Common/GiftLabel");
            return AutoFill(item.gameObject);
        }

        private static GiftsFriendsList GiftList(GameObject parent, string name, string row, string empty)
        {
            // A list holds an empty-state label with fixed text, a scroll view with a UITable
            // inside it, and the row prefab it clones.
            var list = Node(name, parent).AddComponent<GiftsFriendsList>();
            list.NoGiftsObject = Label(list.gameObject, "Empty", empty).gameObject;
            list.ScrollContainer = Node("Scroll", list.gameObject);
            list.ScrollView = list.ScrollContainer.AddComponent<UIScrollView>();
            list.TableObject = Child<UITable>(list.ScrollContainer, "Table").gameObject;
            list.FriendItemObject = Prefab(row);
            return list;
        }

        /// <summary>
        /// Gifts: the received and the to-send lists in the "Container" the collected sum flies
        /// in, the community tab with the group, +1 and invitation buttons, and the tabs' badge.
        /// </summary>
        private static GameObject Gifts()
        {
            var popup = Popup("Gifts", "Подарки");
            var gifts = popup.AddComponent<GiftsController>();
            // Each Tab call also writes the title object through out into the controller's
            // active-tab field.
            gifts.GetGiftsTab = Tab(popup, "GetGifts", "Получить", gifts.OpenGetGiftsTab, out gifts.GetGiftsActiveTab);
            gifts.SendGiftsTab = Tab(popup, "SendGifts", "Подарить", gifts.OpenSendGiftsTab, out gifts.SendGiftsActiveTab);
            gifts.CommunityTab = Tab(popup, "Community", "Сообщество", gifts.OpenCommunityTab, out gifts.CommunityActiveTab);
            // The badge is its own GetGiftsTab node: a no-gifts label, plus a sum icon with its
            // own label.
            var badge = Node("GiftsBadge", popup).AddComponent<GetGiftsTab>();
            badge.DefaultLabel = Label(badge.gameObject, "NoNewGifts", "Нет новых подарков").gameObject;
            badge.GiftsSumIcon = Node("GiftsSumIcon", badge.gameObject);
            badge.GiftsSumLabel = Label(badge.GiftsSumIcon, "GetGiftsSumLabel");

            var container = Node("Container", popup);
            gifts.AuthContainer = AuthPanel(container, AuthorizationType.Gifts);
            // Each list is handed over twice, as the list component and as its game object.
            gifts.GetGiftsFriends = GiftList(container, "GetGiftsContainer", "Prefabs/Common/GiftFriendItem", "Подарков пока нет");
            gifts.GetGiftsContainer = gifts.GetGiftsFriends.gameObject;
            gifts.SendGiftsFriends = GiftList(container, "SendGiftsContainer", "Prefabs/Common/SendGiftItem", "Подарки отправлены всем друзьям");
            gifts.SendGiftsContainer = gifts.SendGiftsFriends.gameObject;

            // GiftsCommunity, JoinToSocialNetworkGroup and AddGplusOne all sit on one object; both
            // follow buttons, the Android and the iOS one, call the same AddOKFollowInvite.
            var community = gifts.CommunityAndroidContainer = Node("GiftsCommunity", container);
            var join = community.AddComponent<GiftsCommunity>();
            community.AddComponent<JoinToSocialNetworkGroup>();
            community.AddComponent<AddGplusOne>();
            join.AndroidOkFollowButton = Done(Button(community, "OkFollowButton", join.AddOKFollowInvite));
            // Each bonus label's PrintBonusLabel is told which bonus type it shows, and the label
            // lives inside its button.
            Label(join.AndroidOkFollowButton.gameObject, "Bonus").gameObject.AddComponent<PrintBonusLabel>().BonusesType = BonusesType.FollowSocial;
            join.GooglePlusButton = Done(Button(community, "GooglePlusButton", join.AddGPlus));
            Label(join.GooglePlusButton.gameObject, "Bonus").gameObject.AddComponent<PrintBonusLabel>().BonusesType = BonusesType.LikeGplus;
            // The invitation is counted by the gifts controller, and returning from the invite
            // list leads back to Gifts.
            OkInvite(community, "Gifts", gifts.AddOKInvite);
            Button(community, "EmailInviteButton", gifts.AddEmailInvite);
            Button(community, "SmsInviteButton", gifts.AddSMSInvite);
            gifts.CommunityIOSContainer = Node("CommunityIOS", container);
            join.IOsOkFollowButton = Done(Button(gifts.CommunityIOSContainer, "IOsOkFollowButton", join.AddOKFollowInvite));
            return AutoFill(popup);
        }

        private static FriendsList RankList(GameObject parent, string name)
        {
            // Unlike GiftList, the scroll view sits on the list object itself and there is no
            // empty-state label; rows come from LeaderBoardsItem.
            var list = Node(name, parent).AddComponent<FriendsList>();
            list.ScrollView = list.gameObject.AddComponent<UIScrollView>();
            list.TableObject = Child<UITable>(list.gameObject, "Table").gameObject;
            list.FriendItemObject = Prefab("Prefabs/Common/LeaderBoardsItem");
            return list;
        }

        /// <summary>
        /// Friends: the friends' and all players' rankings, and the invitation of more friends.
        /// </summary>
        private static GameObject Friends()
        {
            var popup = Popup("Friends", "Друзья");
            var friends = popup.AddComponent<FriendsController>();
            friends.FriendsTab = Tab(popup, "Friends", "Друзья", friends.OpenFriendsTab, out friends.FriendsActiveTab);
            friends.AllGamersTab = Tab(popup, "AllGamers", "Все игроки", friends.OpenAllGamersTab, out friends.AllGamersActiveTab);
            // Here the sign-in panel goes directly on the popup, whereas Gifts puts it inside
            // Container.
            friends.AuthContainer = AuthPanel(popup, AuthorizationType.Friends);
            friends.friendsList = RankList(popup, "FriendsContainer");
            friends.FriendsContainer = friends.friendsList.gameObject;
            // Returning from the invite list leads back to Friends; the button sits inside
            // FriendsContainer, so it turns inactive whenever that list does.
            Button<OpenInviteSocialFriendPopup>(friends.FriendsContainer, "InviteButton").PreviousPopup = "Friends";
            friends.allGamersList = RankList(popup, "AllGamersContainer");
            friends.AllGamersContainer = friends.allGamersList.gameObject;
            return AutoFill(popup);
        }

        private static GameObject LeaderBoardsItem()
        {
            var item = UserRow<LeaderBoardsItem>("LeaderBoardsItem");
            var row = item.gameObject;
            // All four position labels start empty, and Screen lists only those later given text.
            item.FirstPosition = Label(row, "FirstPosition");
            item.SecondPosition = Label(row, "SecondPosition");
            item.ThirdPosition = Label(row, "ThirdPosition");
            item.DefaultPosition = Label(row, "DefaultPosition");
            item.YoursLabel = Label(row, "YoursLabel", "Вы").gameObject;
            item.YoursHighlight = Icon(row, "YoursHighlight", "row_highlight").gameObject;
            item.StatusIcon = Child<UISprite>(row, "StatusIcon").gameObject.AddComponent<SetStatusIcon>();
            item.StatusIcon.statusIconSetting = StatusIcons();
            item.Level = Label(row, "Level");
            item.Coins = Label(row, "Coins");
            // Each ranking row can send a gift by itself, with SendGiftComplete as the object the
            // controller can show once it is sent.
            item.SendGiftButton = Button(row, "SendGiftButton", item.SendGiftForFriend);
            item.SendGiftComplete = Label(row, "SendGiftComplete", "Подарок отправлен").gameObject;
            return AutoFill(row);
        }

        /// <summary>
        /// The Odnoklassniki friends to invite: search field and button, select-all, the list and
        /// the invite button.
        /// </summary>
        private static GameObject InviteSocialFriends()
        {
            // It is built with Node, not Popup, so it supplies its own text and CloseButton.
            var popup = Node("InviteSocialFriends");
            popup.AddComponent<UIWidget>();
            Label(popup, "Text", "Пригласите друзей из Одноклассников и получите бонус!");
            var invite = popup.AddComponent<InviteSocialFriendsController>();
            Button(popup, "CloseButton", invite.ClosePopup);
            invite.SearchLabel = Label(popup, "SearchLabel", "Поиск друзей");
            Button(popup, "SearchButton", invite.Search);
            // Select-all flips its checkbox before SelectAll runs, following Toggle's order.
            invite.SelectAllCheckbox = Toggle(popup, "SelectAll", "Выбрать всех", invite.SelectAll);
            invite.ScrollContainer = Node("Scroll", popup);
            invite.ScrollView = invite.ScrollContainer.AddComponent<UIScrollView>();
            invite.SocialFriendsTable = Child<UITable>(invite.ScrollContainer, "Table").gameObject;
            invite.SocialFriendItemPrefab = Prefab("Prefabs/Common/SocialFriendItem");
            invite.EmptyDescriptionContainer = Label(popup, "Empty", "Нет друзей для приглашения.").gameObject;
            invite.InviteButton = Button(popup, "InviteButton", invite.Send);
            invite.InviteButtonCollider = invite.InviteButton.GetComponent<BoxCollider>();
            return AutoFill(popup);
        }

        /// <summary>
        /// Invitations: the invite, community and mailing tabs with their buttons.
        /// </summary>
        private static GameObject InviteFriends()
        {
            // The three tab buttons call the controller's Show methods, and both community
            // containers, Android and iOS, are always built.
            var popup = Popup("InviteFriends", "Пригласите друзей");
            var invite = popup.AddComponent<InviteController>();
            popup.AddComponent<JoinToSocialNetworkGroup>();
            popup.AddComponent<AddGplusOne>();
            Button(popup, "InviteTab", invite.ShowInviteContainer);
            Button(popup, "CommunityTab", invite.ShowCommunityContainer);
            Button(popup, "MaillingTab", invite.ShowMaillingContainer);
            invite.InviteContainer = Node("InviteContainer", popup);
            // Returning from the social invite list leads back to InviteFriends.
            invite.OkInviteButton = OkInvite(invite.InviteContainer, "InviteFriends", invite.AddOKInvite);
            Button(invite.InviteContainer, "VkInviteButton", invite.AddVKInvite);
            Button(invite.InviteContainer, "WhatsAppInviteButton", invite.AddWhatsAppInvite);
            invite.CommunityAndroidContainer = Node("CommunityAndroid", popup);
            invite.AndroidOkFollowButton = Done(Button(invite.CommunityAndroidContainer, "OkFollowButton", invite.AddOKFollowInvite));
            Button(invite.CommunityAndroidContainer, "VkFollowButton", invite.AddVKFollowInvite);
            invite.GooglePlusButton = Done(Button(invite.CommunityAndroidContainer, "GooglePlusButton", invite.AddGPlus));
            invite.CommunityIOSContainer = Node("CommunityIOS", popup);
            invite.IOsOkFollowButton = Done(Button(invite.CommunityIOSContainer, "IOsOkFollowButton", invite.AddOKFollowInvite));
            invite.MaillingContainer = Node("MaillingContainer", popup);
            // Here the email and SMS buttons are kept in controller fields, whereas Gifts only
            // binds them.
            invite.EmailInviteButton = Button(invite.MaillingContainer, "EmailInviteButton", invite.AddEmailInvite);
            invite.SmsInviteButton = Button(invite.MaillingContainer, "SmsInviteButton", invite.AddSMSInvite);
            return AutoFill(popup);
        }
    }
}
