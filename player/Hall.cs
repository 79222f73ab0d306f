/*
 * Builds the game hall scene and the hall's shared prefabs in code. RegisterHall maps resource
 * paths to builder functions. Gamehall creates the scene's root nodes, loads some of those prefabs
 * back by the same paths through Prefab, and finally runs AutoFill over every root object. The top
 * container, slot tile and popups each have their own builder, which sets component fields and
 * button handlers directly and ends in AutoFill. Statuses drives both the status button textures
 * and the status text labels, so the two follow one order.
 */
using System.Collections.Generic;
using Core.Server;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The game hall: its scene, the top container, the slot tile and the hall's own popups.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Goes from Bronze to Diamond. TopContainer adds one button setting and one text label per
        /// entry, in this order.
        /// </summary>
        private static readonly StatusType[] Statuses = { StatusType.Bronze, StatusType.Silver, StatusType.Gold, StatusType.Ruby, StatusType.Emerald, StatusType.Diamond };

        private static void RegisterHall()
        {
            Engine.RegisterScene("Gamehall", Gamehall);
            // LevelAndStatus is applied to the built top container before it is handed out.
            Engine.RegisterPrefab("Prefabs/Common/TopContainer", () => LevelAndStatus(TopContainer()));
            Engine.RegisterPrefab("Prefabs/Common/SlotItem", SlotItem);
            // The returned object is the Selector button's own object, the one carrying
            // SlotItemCenterOnClick.
            Engine.RegisterPrefab("Prefabs/Common/SlotRadioSelector", () => AutoFill(Button<SlotItemCenterOnClick>(Node("SlotRadioSelector"), "Selector").gameObject));
            Engine.RegisterPrefab("Prefabs/Common/BonusLabel", BonusLabel);
            // The returned object is the Coin child, which carries both the UI2DSprite and
            // CumulativeBonusCoin.
            Engine.RegisterPrefab("Prefabs/Common/FlyingCoin", () => AutoFill(Child<UI2DSprite>(Node("FlyingCoin"), "Coin").gameObject.AddComponent<CumulativeBonusCoin>().gameObject));
            Engine.RegisterPrefab("Prefabs/Popup/SystemPreloader", () => { var popup = Node("SystemPreloader"); popup.AddComponent<UIWidget>(); Label(popup, "Text", "Загрузка..."); return popup; });
            // WithButton returns the popup, so AutoFill runs on the whole popup rather than on the
            // quit button.
            Engine.RegisterPrefab("Prefabs/Popup/Logout", () => AutoFill(WithButton<AppQuitButton>(Popup("Logout", "Вы действительно хотите выйти из игры?"), "QuitButton")));
            Engine.RegisterPrefab("Prefabs/Popup/Welcome", () => WelcomePopup("Welcome", "Добро пожаловать в клуб! Попробуйте новый автомат."));
            Engine.RegisterPrefab("Prefabs/Popup/FirstRegisterWelcome", () => AutoFill(Popup("FirstRegisterWelcome", "Добро пожаловать! Вам начислены приветственные монеты.")));
            Engine.RegisterPrefab("Prefabs/Popup/RateUs", () => RatePopup("RateUs", "Понравилась игра? Оцените нас!", VotingType.RateUs));
            Engine.RegisterPrefab("Prefabs/Popup/GooglePlusRate", () => RatePopup("GooglePlusRate", "Поставьте +1 и получите бонус!", VotingType.GooglePlus));
            Engine.RegisterPrefab("Prefabs/Popup/FollowGroup", () => FollowGroup("FollowGroup", "Вступайте в нашу группу и получите бонус!"));
            Engine.RegisterPrefab("Prefabs/Popup/FollowSlot", FollowSlot);
            Engine.RegisterPrefab("Prefabs/Popup/Authorization", Authorization);
            Engine.RegisterPrefab("Prefabs/Popup/EnableNotification", () => EnableNotification("EnableNotification", "Включите уведомления, чтобы не пропустить бонус.", LogPopupType.NOTIFICATION));
            Engine.RegisterPrefab("Prefabs/Popup/StatusUpdateInfo", StatusUpdateInfo);
        }

        private static GameObject Prefab(string path)
        {
            // Resources.Load returns null when nothing is at the path, and the cast gives null for
            // any asset that is not a GameObject. The paths passed here are ones registered in
            // RegisterHall.
            return Resources.Load(path) as GameObject;
        }

        /// <summary>
        /// Awake order follows creation: the popup container, the animations, the top bar, the
        /// cumulative bonus, the slot list and AdColony exist before GameHallController starts the
        /// hall's load chain.
        /// </summary>
        private static void Gamehall()
        {
            Node("Popups").AddComponent<PopupManager>();
            // LabelPrefab is the BonusLabel prefab registered in RegisterHall.
            Node("BonusAnimation").AddComponent<BonusAnimation>().LabelPrefab = Prefab("Prefabs/Common/BonusLabel");

            var topBarPanel = Node("TopBarPanel", tag: "[GameHall]TopBarPanel");
            // The free money container starts inactive, with its button already under it.
            var freeMoney = Node("FreeMoneyContainer", topBarPanel, active: false);
            Button(freeMoney, "FreeMoneyButton");
            topBarPanel.AddComponent<AddTopBar>().funTopBarHeight = 90;

            var bonus = Node("BonusContainer", tag: "[GameHall]BonusContainer");
            bonus.AddComponent<AudioSource>();
            var cumulative = bonus.AddComponent<CumulativeBonus>();
            // Both the normal and the mega bonus button call the same GetBonus handler.
            cumulative.GetBonusButton = Button(bonus, "GetBonusButton", cumulative.GetBonus).gameObject;
            cumulative.GetMegaBonusButton = Button(bonus, "GetMegaBonusButton", cumulative.GetBonus).gameObject;
            cumulative.TimerLabel = Label(bonus, "TimerLabel").gameObject;
            cumulative.FlyingCoin = Prefab("Prefabs/Common/FlyingCoin");
            // The flying coins' finish point is a node on the top bar panel.
            cumulative.FlyingCoinFinishObject = Node("FlyingCoinFinish", topBarPanel);
            cumulative.CreateFlyingCoinDelay = 0.1f;
            cumulative.NumCoins = 5;
            cumulative.BonusLevelSpriteList = new List<GameObject>();
            // Step1..Step5 are added in order, so BonusLevelSpriteList[0] is Step1.
            for (var step = 1; step <= 5; step++)
            {
                cumulative.BonusLevelSpriteList.Add(Child<UISprite>(bonus, "Step" + step).gameObject);
            }

            var list = Node("SlotsList", tag: "SlotsList");
            list.AddComponent<UIPanel>();
            list.AddComponent<UIScrollView>();
            list.AddComponent<BoxCollider>();
            var slots = list.AddComponent<SlotsList>();
            slots.showSlotPosition = true;
            slots.showSlotRadioSelector = true;
            slots.SlotItemPrefab = Prefab("Prefabs/Common/SlotItem");
            slots.SlotRadioSelectorPrefab = Prefab("Prefabs/Common/SlotRadioSelector");
            // The grid has 300 by 300 cells, and UICenterOnChild on it centres a child tile.
            var grid = Child<UIGrid>(list, "Grid");
            grid.cellWidth = 300;
            grid.cellHeight = 300;
            grid.gameObject.AddComponent<UICenterOnChild>();
            // The arrow buttons are wired straight to the list's PreviousSlot and NextSlot.
            Button(list, "LeftControl", slots.PreviousSlot);
            Button(list, "RightControl", slots.NextSlot);
            Label(list, "SlotPosition");
            Child<UIGrid>(list, "SlotRadioSelectorContainer");
            Node("SlotArrowControl", list, "SlotArrowControl").AddComponent<AudioController>();

            // The tag is the Tags enum name. The component is disabled right after its ids are
            // set.
            var adColony = Node("AdColonyController", tag: Tags.AdColonyController.ToString()).AddComponent<AdColonyPlayV4VCController>();
            adColony.androidAppId = "app-stand-in";
            adColony.androidZoneId = "zone-stand-in";
            adColony.enabled = false;

            var root = Node("UI Root (2D)", tag: "UIRoot");
            root.AddComponent<AmplitudeController>().AndroidAPIKey = "amplitude-stand-in";
            // SocialHall and HallMoney run before GameHallController is added, so their parts
            // exist when it is created.
            SocialHall();
            HallMoney();
            // GameObject.Find returns only an active object with that exact name, and null
            // otherwise.
            root.AddComponent<GameHallController>().BonusCashboxSticker = GameObject.Find("NewYearCashboxButton");
            // AutoFill runs last, over every root object, once all components are attached.
            foreach (var node in Engine.RootObjects)
            {
                AutoFill(node);
            }
        }

        /// <summary>
        /// The top bar: coins, level and experience, status, bankrupt coin, gifts badge and the
        /// container's buttons.
        /// </summary>
        private static GameObject TopContainer()
        {
            var container = Node("TopContainer");
            container.AddComponent<UIWidget>();
            var bar = Node("TopBar", container, "TopBar");
            var topBar = bar.AddComponent<TopBar>();
            topBar.CoinLabel = Label(bar, "CoinLabel");
            topBar.LevelLabel = Label(bar, "LevelLabel");
            var statusButton = Child<UISprite>(bar, "StatusButton").gameObject;
            // The collider and UIButton on the same object let NGUI deliver taps to the status
            // button.
            statusButton.AddComponent<BoxCollider>();
            statusButton.AddComponent<UIButton>();
            topBar.StatusButton = statusButton.AddComponent<StatusButton>();
            topBar.StatusButton.statusButtonSetting = new List<StatusButtonSetting>();
            foreach (var status in Statuses)
            {
                // Each status gets two 1×1 textures named from its lower-cased name; Gold gives
                // status_gold and status_gold_pressed.
                topBar.StatusButton.statusButtonSetting.Add(new StatusButtonSetting
                {
                    statusType = status,
                    normalTexture = new Texture2D(1, 1) { name = "status_" + status.ToString().ToLower() },
                    pressTexture = new Texture2D(1, 1) { name = "status_" + status.ToString().ToLower() + "_pressed" }
                });
            }
            statusButton.AddComponent<OpenStatusPopup>().popupName = "StatusShortInfo";
            topBar.CumulativeBonusCoin = Node("CumulativeBonusCoin", bar);
            topBar.BlinkAnimation = Child<UI2DSpriteAnimation>(bar, "Blink");
            topBar.gameObject.AddComponent<AudioSource>();

            var buttons = container.AddComponent<TopContainerButtons>();
            buttons.infoButton = Button<OpenPopup>(container, "InfoButton").gameObject;
            // The OpenPopup is read back from the stored GameObject and set to open "Setting".
            buttons.infoButton.GetComponent<OpenPopup>().popupName = "Setting";
            buttons.backButton = Button<BackButton>(container, "BackButton").gameObject;
            // The cashbox button is not kept on TopContainerButtons; it only opens the "Cashbox"
            // popup.
            Button<OpenPopup>(container, "CashboxButton").popupName = "Cashbox";

            var bankrupt = Node("BankruptCoin", container).AddComponent<BankruptCoin>();
            bankrupt.Background = Child<UISprite>(bankrupt.gameObject, "Background").gameObject;

            var experience = Child<UIProgressBar>(container, "ExperienceBar");
            Label(experience.gameObject, "ExperienceLabel");
            Child<UISprite>(experience.gameObject, "Experience");
            // The progress bar's parts (label and Experience sprite) are created before
            // GamehallProgressBar is added to it.
            experience.gameObject.AddComponent<GamehallProgressBar>().GrowingSpeed = 1;

            var statusText = Node("StatusText", container).AddComponent<CurrentStatusTextLabel>();
            statusText.statusTextLabelSetting = new List<StatusTextLabelSetting>();
            foreach (var status in Statuses)
            {
                // Each label is named after its status and shows the text StringUtil.GetEnumValue
                // gives for it.
                statusText.statusTextLabelSetting.Add(new StatusTextLabelSetting { statusType = status, label = Label(statusText.gameObject, status.ToString(), StringUtil.GetEnumValue(status)) });
            }

            var gifts = Button<OpenPopup>(container, "GiftsButton");
            gifts.popupName = "Gifts";
            // The badge lives on the gifts button, and its sum container and label are children of
            // that button.
            var badge = gifts.gameObject.AddComponent<GiftLabelForGamehall>();
            badge.GiftsSumContainer = Node("GiftsSum", gifts.gameObject);
            badge.GiftsSumLabel = Label(badge.GiftsSumContainer, "GiftsSumLabel");
            return AutoFill(container);
        }

        /// <summary>
        /// One tile of the carousel: a tap centres it, and on the centred tile starts the game.
        /// </summary>
        private static GameObject SlotItem()
        {
            var tile = Node("SlotItem");
            tile.AddComponent<UIWidget>();
            var collider = tile.AddComponent<BoxCollider>();
            var actions = tile.AddComponent<SlotItemActions>();
            // A tap reaches actions.Play through the UIButton's onClick.
            tile.AddComponent<UIButton>().onClick.Add(new EventDelegate(actions.Play));
            tile.AddComponent<SlotItemCenterOnClick>();
            // SlotCollider is the tile's own BoxCollider, the one created above.
            actions.SlotCollider = collider;
            actions.Icon = Child<UI2DSprite>(tile, "Icon");
            // The download progress bar starts inactive and shows its value in the Percent label.
            actions.ProgressBar = Node("ProgressBar", tile, active: false);
            actions.ProgressBar.AddComponent<UIProgressBar>();
            actions.ProgressBar.AddComponent<ProgressBar>().label = Label(actions.ProgressBar, "Percent").gameObject;
            // The download and update buttons call the tile's DownloadSlot and UpdateSlot.
            actions.DownloadButton = Button(tile, "DownloadButton", actions.DownloadSlot).gameObject;
            actions.UpdateButton = Button(tile, "UpdateButton", actions.UpdateSlot).gameObject;
            actions.LockedSprite = Child<UISprite>(tile, "Locked").gameObject;
            actions.RequiredLevel = Label(actions.LockedSprite, "RequiredLevel");
            actions.Soon = Button(tile, "Soon", actions.OpenSoonPopup).gameObject;
            // The Soon and New markers start hidden.
            actions.Soon.SetActive(false);
            actions.NewSlot = Label(tile, "New", "Новинка").gameObject;
            actions.NewSlot.SetActive(false);
            return AutoFill(tile);
        }

        private static GameObject BonusLabel()
        {
            var label = Node("BonusLabel");
            label.AddComponent<UIWidget>();
            label.AddComponent<UI2DSpriteAnimation>();
            // sumLabel is the Sum label created under the bonus label.
            label.AddComponent<BonusLabelAnimation>().sumLabel = Label(label, "Sum");
            return AutoFill(label);
        }

        private static GameObject WithButton<T>(GameObject popup, string name) where T : Component
        {
            // The button's component is discarded, and the popup is returned so calls can chain
            // into AutoFill.
            Button<T>(popup, name);
            return popup;
        }

        private static GameObject WelcomePopup(string name, string text)
        {
            var popup = Popup(name, text);
            // The play button is tied to the slot id "angel".
            Button<WelcomePopupPlayController>(popup, "PlayButton").SlotId = "angel";
            return AutoFill(popup);
        }

        private static GameObject RatePopup(string name, string text, VotingType voting)
        {
            var popup = Popup(name, text);
            var rate = Button<RateUsPopupController>(popup, "RateButton");
            rate.VotingType = voting;
            // Every rate popup, whatever its voting type, also gets AddGplusOne on its rate
            // button.
            rate.gameObject.AddComponent<AddGplusOne>();
            return AutoFill(popup);
        }

        private static GameObject FollowGroup(string name, string text)
        {
            var popup = Popup(name, text);
            popup.AddComponent<JoinToSocialNetworkGroup>();
            var join = popup.AddComponent<JoinGroupController>();
            // JoinButton calls the group controller's Send.
            Button(popup, "JoinButton", join.Send);
            return AutoFill(popup);
        }

        /// <summary>
        /// A coming-soon slot's popup: its title, and joining the group for news of it.
        /// </summary>
        private static GameObject FollowSlot()
        {
            var popup = FollowGroup("FollowSlot", "Этот автомат скоро появится. Вступайте в группу, чтобы не пропустить!");
            // The title label gets SoonSlotLabel, on top of the group popup built by FollowGroup.
            Label(popup, "SlotTitle").gameObject.AddComponent<SoonSlotLabel>();
            return popup;
        }

        private static GameObject Authorization()
        {
            var popup = Popup("Authorization", "Войдите через Одноклассники, чтобы играть с друзьями.");
            var authorization = popup.AddComponent<SocialAuthorization>();
            authorization.authorizationType = AuthorizationType.Authorization;
            authorization.OkAuthButtonContainer = Node("OkAuth", popup);
            // The auth button sits inside the OkAuth container and calls OkAuth.
            Button(authorization.OkAuthButtonContainer, "OkAuthButton", authorization.OkAuth);
            return AutoFill(popup);
        }

        private static GameObject EnableNotification(string name, string text, LogPopupType type)
        {
            var popup = Popup(name, text);
            var log = popup.AddComponent<LogPopup>();
            log.LogPopupType = type;
            var allow = popup.AddComponent<AllowNotificationController>();
            // AllowButton gets both the log's and the controller's AllowNotification handlers.
            Closing(popup, "AllowButton", log.AllowNotification, allow.AllowNotification);
            // transform.Find searches direct children only, so Popup must create CloseButton, with
            // a UIButton, right under the popup. Tapping it logs DeniedNotification.
            popup.transform.Find("CloseButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(log.DeniedNotification));
            return AutoFill(popup);
        }

        private static GameObject StatusUpdateInfo()
        {
            var popup = Popup("StatusUpdateInfo", "Статусы обновились! Узнайте о новых привилегиях.");
            // The statuses button opens the same "StatusShortInfo" popup as the top bar's status
            // button.
            Button<OpenStatusPopup>(popup, "StatusesButton").popupName = "StatusShortInfo";
            return AutoFill(popup);
        }
    }
}
