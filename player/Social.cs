using System.Linq;
using MintSocial;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The lobby's social side: settings, sign-in and merge popups, the volume button, and the social
    /// network's avatars on the server stand-in.
    /// </summary>
    public static partial class Scenes
    {
        private static void RegisterSocial()
        {
            var server = JsonUtil.DeserializeFromFile<SlotVariables>("variables").ServerUrl;
            SocialSettings.Profile = AvatarAt(SocialSettings.Profile, server);
            SocialSettings.Friends = SocialSettings.Friends.Select(friend => AvatarAt(friend, server)).ToList();
            if (!HallAdditions.Contains(SocialHall))
            {
                HallAdditions.Add(SocialHall);
            }
            Engine.RegisterPrefab("Prefabs/Popup/Setting", Setting);
            Engine.RegisterPrefab("Prefabs/Popup/SocialLogout", () => AutoFill(WithButton<SocialLogoutButton>(Popup("SocialLogout", "Выйти из Одноклассников?"), "LogoutButton")));
            Engine.RegisterPrefab("Prefabs/Popup/MergeAccounts", MergeAccounts);
            Engine.RegisterPrefab("Prefabs/Popup/MergeDenied", () => AutoFill(Popup("MergeDenied", "Этот профиль Одноклассников уже привязан к другому игроку.")));
            Engine.RegisterPrefab("Prefabs/Popup/MergedAlready", () => AutoFill(Popup("MergedAlready", "Ваш игровой аккаунт уже привязан к другому профилю Одноклассников.")));
        }

        private static UserProfile AvatarAt(UserProfile profile, string server)
        {
            return new UserProfile(profile.ProfileId, profile.FirstName, profile.LastName, profile.Username, profile.Email,
                profile.AvatarLink.Replace("http://127.0.0.1/", server + "/"));
        }

        /// <summary>
        /// The hall's volume button (tagged VolumeButton, as the settings look it up).
        /// </summary>
        private static void SocialHall()
        {
            var volume = Node("VolumeButton", tag: "VolumeButton");
            volume.AddComponent<UI2DSprite>().sprite2D = Sprite.Create("sound_on");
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
                toggle.gameObject.AddComponent<UIButton>().onClick.Add(new EventDelegate(onClick));
            }
            Label(toggle.gameObject, "Label", text);
            return toggle;
        }

        private static UISprite Icon(GameObject parent, string name, string spriteName, bool enabled = true)
        {
            var sprite = Child<UISprite>(parent, name);
            sprite.spriteName = spriteName;
            sprite.enabled = enabled;
            return sprite;
        }

        private static UITexture Avatar(GameObject parent)
        {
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
            settings.musicCheckbox = Toggle(popup, "MusicToggle", "Музыка", settings.RevertMusicState).gameObject;
            settings.soundCheckbox = Toggle(popup, "SoundToggle", "Звуки", settings.RevertSoundState).gameObject;
            settings.notificationCheckbox = Toggle(popup, "NotificationToggle", "Уведомления", settings.RevertNotificationState).gameObject;
            settings.IDLabel = Label(popup, "IDLabel");
            settings.BuildVersionLabel = Label(popup, "BuildVersionLabel");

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
            var merge = Button<OpenPopup>(profile, "MergeButton");
            merge.popupName = "MergeAccounts";
            merge.CheckOpenedPopup = false;
            return AutoFill(popup);
        }

        private static GameObject MergeAccounts()
        {
            var popup = Popup("MergeAccounts", "Объединить игровой аккаунт с профилем в Одноклассниках?");
            var merge = popup.AddComponent<MergeAccountController>();
            merge.NameLabel = Label(popup, "NameLabel");
            Button(popup, "MergeButton", merge.MergeAccount);
            Button(popup, "LaterButton", merge.CloseMergeAccountPopup);
            return AutoFill(popup);
        }
    }
}
