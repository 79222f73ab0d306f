/*
 * Builds the lobby's money popups and hall pieces from code and registers their factories with
 * Engine under prefab paths. RegisterCashbox only passes delegates, so each popup is built when
 * its factory is invoked, while HallMoney and LevelAndStatus change objects that already exist in
 * the hall. A popup is built from a titled Popup with child labels and buttons whose callbacks are
 * bound directly to the controller added to the same object, and most popups go through AutoFill
 * as the last step. Shared builders keep parallel layouts identical: CashboxItems and StatusTable
 * build the five- and six-item containers, Countdown serves both the offer popup and the sale
 * button, and StatusIcon gives each icon its own texture list.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Hosting;
using static Player.Build;

namespace Player
{
    /// <summary>
    /// The lobby's money and progress: the cashboxes, the special offer and its sale button, the
    /// bonus notification prompt, the wheel of fortune, the status, level and bankrupt popups, and
    /// what the hall and its top container carry for them.
    /// </summary>
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the lobby's popup and common prefabs and then the slot sprites. Each
        /// registration passes a method group or a lambda and nothing is invoked here, so a popup
        /// is built only when Engine calls its factory.
        /// </summary>
        private static void RegisterCashbox()
        {
            // The three cashbox prefabs share one builder. Only the Normal type gets Buy on its
            // buy button, and both Bonus ones (the New Year and first-purchase cashboxes) get
            // BuyBonusItem.
            Engine.RegisterPrefab("Prefabs/Popup/Cashbox", () => Cashbox("Cashbox", "Касса", CashboxType.Normal));
            Engine.RegisterPrefab("Prefabs/Popup/NewYearCashbox", () => Cashbox("NewYearCashbox", "Новогодняя касса", CashboxType.Bonus));
            Engine.RegisterPrefab("Prefabs/Popup/FPOCashbox", () => Cashbox("FPOCashbox", "Первая покупка со скидкой", CashboxType.Bonus));
            // This is a plain titled popup with no controller or buttons added here.
            Engine.RegisterPrefab("Prefabs/Popup/FirstOpenNewYearCashbox", () => AutoFill(Popup("FirstOpenNewYearCashbox", "С Новым годом! К каждой покупке в новогодней кассе — бонусные монеты.")));
            Engine.RegisterPrefab("Prefabs/Popup/SpecialOffer", SpecialOffer);
            Engine.RegisterPrefab("Prefabs/Common/Sale", Sale);
            Engine.RegisterPrefab("Prefabs/Popup/WheelOfFortune", WheelOfFortune);
            Engine.RegisterPrefab("Prefabs/Popup/StatusShortInfo", StatusShortInfo);
            Engine.RegisterPrefab("Prefabs/Popup/StatusFullInfo", StatusFullInfo);
            Engine.RegisterPrefab("Prefabs/Popup/NewStatus", NewStatus);
            Engine.RegisterPrefab("Prefabs/Popup/NewLevel", () => NewLevel("NewLevel", false));
            Engine.RegisterPrefab("Prefabs/Popup/NewLevelOpenNewSlot", () => NewLevel("NewLevelOpenNewSlot", true));
            // CashboxLink runs before AutoFill, so the link button already exists when the popup
            // is filled.
            Engine.RegisterPrefab("Prefabs/Popup/Bankrupt", () => AutoFill(CashboxLink(Popup("Bankrupt", "Вы банкрот! Пополните монеты в кассе."))));
            Engine.RegisterPrefab("Prefabs/Popup/NotEnoughMoney", NotEnoughMoney);
            // Sprites are registered once for each slot listed in the "variables" file, passing
            // "cache/" plus the slot id and the id itself. An empty Slots list registers nothing.
            foreach (var slot in JsonUtil.DeserializeFromFile<SlotVariables>("variables").Slots)
            {
                Engine.RegisterSprites("cache/" + slot.Id, slot.Id);
            }
        }

        /// <summary>
        /// The special offer's owner, the bonus coin sound and the bonus cashbox's button with the
        /// blink it has until its first opening.
        /// </summary>
        private static void HallMoney()
        {
            // GameObject.Find returns only active objects and gives null when none matches, so
            // each of these hall objects must exist and be active when this runs, or the chained
            // call throws a NullReferenceException.
            Node("SpecialOffer").AddComponent<SpecialOfferController>();
            GameObject.Find("BonusContainer").AddComponent<AudioController>();
            // The bonus cashbox button reuses OpenPopup and is pointed at the "NewYearCashbox"
            // prefab registered above, so the name must match that registration.
            var bonusCashbox = Button<OpenPopup>(GameObject.Find("TopBarPanel"), "NewYearCashboxButton");
            bonusCashbox.popupName = "NewYearCashbox";
            var blink = Child<UISprite>(bonusCashbox.gameObject, "Blink");
            blink.spriteName = "new_year_blink";
            blink.gameObject.AddComponent<NewYearButtonBlink>();
        }

        /// <summary>
        /// The hall's top container with the experience bar's level-up stripe, the coins' blink
        /// (hidden until shown, with frames), the bankrupt coin's art and the status button's
        /// change animation.
        /// </summary>
        private static GameObject LevelAndStatus(GameObject container)
        {
            // GetComponentInChildren without an argument skips inactive objects, so the bar, top
            // bar and status button must be active in the container. The bankrupt coin lookup
            // below passes true so that it is found even while hidden.
            var bar = container.GetComponentInChildren<GamehallProgressBar>();
            // The stripe's NewLevelAnimation goes on the same object as its UISprite, which is why
            // the next line can reach the sprite through GetComponent.
            bar.stripe = Child<UISprite>(bar.gameObject, "NewLevelStripe").gameObject.AddComponent<NewLevelAnimation>();
            bar.stripe.GetComponent<UISprite>().spriteName = "new_level_stripe";
            bar.stripe.speed = 0.5f;
            bar.stripe.blickAnimation = Child<UI2DSpriteAnimation>(bar.stripe.gameObject, "Blick");
            // The stripe and the coin blink are turned off only after they are fully set up, so
            // their components are in place before anything activates them.
            bar.stripe.gameObject.SetActive(false);
            var blink = container.GetComponentInChildren<TopBar>().BlinkAnimation;
            // Two frames are set on the blink animation, and the UI2DSprite it draws with is added
            // to the same object.
            blink.frames = new[] { Sprite.Create("blink_1"), Sprite.Create("blink_2") };
            blink.gameObject.AddComponent<UI2DSprite>();
            blink.gameObject.SetActive(false);
            container.GetComponentInChildren<BankruptCoin>(true).Background.GetComponent<UISprite>().spriteName = "bankrupt_coin";
            var status = container.GetComponentInChildren<StatusButton>();
            // The status button holds the animation component it was given on its own object.
            status.changeStatusAnimation = status.gameObject.AddComponent<ChangeStatusAnimation>();
            return container;
        }

        /// <summary>
        /// A cashbox: five- and six-item layouts of radio items (points, bonus percent, coins,
        /// price, popular and profit marks), the selected item's status points and Buy.
        /// </summary>
        private static GameObject Cashbox(string name, string title, CashboxType type)
        {
            var popup = Popup(name, title);
            var cashbox = popup.AddComponent<CashboxController>();
            cashbox.cashboxType = type;
            // Both layouts are built and stay inactive as CashboxItems leaves them, and every item
            // in both calls UpdateCashbox when its toggle changes.
            cashbox.Container5Items = CashboxItems(popup, 5, cashbox.UpdateCashbox);
            cashbox.Container6Items = CashboxItems(popup, 6, cashbox.UpdateCashbox);
            cashbox.StatusPointLabel = Label(popup, "StatusPointLabel");
            // The cast gives the conditional operator a common delegate type, because its two
            // branches are bare method groups.
            var buy = Button(popup, "BuyButton", type == CashboxType.Normal ? cashbox.Buy : (EventDelegate.Callback)cashbox.BuyBonusItem);
            cashbox.BuyButtonCollider = buy.GetComponent<Collider>();
            // CloseCashbox is added to the existing close button's onClick, so the popup must
            // already contain "CloseButton", or Find returns null and the call throws.
            popup.transform.Find("CloseButton").GetComponent<UIButton>().onClick.Add(new EventDelegate(cashbox.CloseCashbox));
            return AutoFill(popup);
        }

        /// <summary>
        /// Builds one inactive layout container named "Container5Items" or "Container6Items"
        /// holding Item_1 to Item_count. Each item has a collider for clicks, a toggle, four labels
        /// and the two mark sprites.
        /// </summary>
        private static GameObject CashboxItems(GameObject popup, int count, EventDelegate.Callback onChange)
        {
            var container = Node("Container" + count + "Items", popup, active: false);
            for (var i = 1; i <= count; i++)
            {
                var item = Node("Item_" + i, container);
                item.AddComponent<BoxCollider>();
                var toggle = item.AddComponent<UIToggle>();
                // All items share toggle group 1, including those in the other layout, so NGUI
                // keeps only one of them checked at a time, which makes them radio items.
                toggle.group = 1;
                toggle.onChange.Add(new EventDelegate(onChange));
                foreach (var label in new[] { "Exp", "Status percent", "Coins", "Total" })
                {
                    Label(item, label);
                }
                Child<UISprite>(item, "PopularSprite").spriteName = "popular";
                Child<UISprite>(item, "ProfitSprite").spriteName = "profit";
            }
            return container;
        }

        /// <summary>
        /// Adds a "CashboxButton" link to the "Cashbox" popup and returns the same popup, so it can
        /// be nested inside other builder calls.
        /// </summary>
        private static GameObject CashboxLink(GameObject popup)
        {
            Link(popup, "CashboxButton", "Cashbox");
            return popup;
        }

        private static GameObject SpecialOffer()
        {
            var popup = Popup("SpecialOffer", "Специальное предложение! Только сейчас:");
            // Countdown adds the content controller together with its hours, minutes and seconds
            // labels, and this popup then adds the coin and price labels and binds Buy to the same
            // instance.
            var offer = Countdown(popup);
            offer.CoinsLabel = Label(popup, "Coins");
            offer.NewPriceLabel = Label(popup, "Price");
            Button(popup, "BuyButton", offer.Buy);
            return AutoFill(popup);
        }

        /// <summary>
        /// The top bar's sale button: it reopens the offer and counts its time down. It has no
        /// coins or price label, so it is not auto-filled.
        /// </summary>
        private static GameObject Sale()
        {
            var sale = Node("Sale");
            sale.AddComponent<UIWidget>();
            // The button reopens the prefab registered as "SpecialOffer", so both names must stay
            // the same.
            Button<OpenPopup>(sale, "SaleButton").popupName = "SpecialOffer";
            Countdown(sale);
            return sale;
        }

        /// <summary>
        /// Adds the SpecialOfferContentController to the given owner with Hours, Minutes and
        /// Seconds labels and returns it, so the caller can set more fields or ignore it as Sale
        /// does.
        /// </summary>
        private static SpecialOfferContentController Countdown(GameObject owner)
        {
            var offer = owner.AddComponent<SpecialOfferContentController>();
            offer.HoursLabel = Label(owner, "Hours");
            offer.MinutesLabel = Label(owner, "Minutes");
            offer.SecondsLabel = Label(owner, "Seconds");
            return offer;
        }

        /// <summary>
        /// The wheel: sixteen prize sectors on the turning basis (22.5 degrees apart), the blick,
        /// the pointer, Start, the win flash and the win sum that closes it.
        /// </summary>
        private static GameObject WheelOfFortune()
        {
            var popup = Node("WheelOfFortune");
            popup.AddComponent<UIWidget>();
            // The popup gets its own AudioSource next to its AudioController, as each wheel built
            // by Wheel does.
            popup.AddComponent<AudioSource>();
            popup.AddComponent<AudioController>();
            var wheel = popup.AddComponent<WheelOfFortuneController>();
            wheel.MainPanel = Node("MainPanel", popup);
            wheel.RotatePanel = Child<UIPanel>(wheel.MainPanel, "RotatePanel");
            // Animators are added to the rotate panel, the start button and the arrow without any
            // controller assigned in this method.
            wheel.RotatePanel.gameObject.AddComponent<Animator>();
            wheel.Basis = Wheel(wheel.RotatePanel.gameObject, "Basis");
            wheel.Blick = Wheel(wheel.RotatePanel.gameObject, "Blick");
            wheel.RewardLabelList = new List<UILabel>();
            // Sector i+1 is turned by i × 22.5 degrees, so sector 1 sits at 0 and sector 16 at
            // 337.5, which spreads all 16 over the full 360. RewardLabelList keeps them in that
            // same order.
            for (var i = 0; i < 16; i++)
            {
                var sector = Label(wheel.Basis.gameObject, "Sector" + (i + 1));
                sector.transform.localEulerAngles = new Vector3(0, 0, i * 22.5f);
                // Each sector's collider child is numbered like its sector, for example
                // CircleCollider5 under Sector5.
                Node("CircleCollider" + (i + 1), sector.gameObject).AddComponent<BoxCollider>();
                wheel.RewardLabelList.Add(sector);
            }
            var pointer = Node("PointerContainer", wheel.MainPanel);
            pointer.AddComponent<BoxCollider>();
            // The pointer is given the Basis wheel, the one that carries the sectors, not the
            // Blick.
            pointer.AddComponent<AnimatePointer>().Basis = wheel.Basis;
            wheel.PlayButton = Button(wheel.MainPanel, "StartButton", wheel.StartPlay);
            wheel.PlayButton.gameObject.AddComponent<Animator>();
            wheel.Arrow = Child<UI2DSprite>(wheel.MainPanel, "Arrow");
            wheel.Arrow.gameObject.AddComponent<Animator>();
            wheel.MegaBonusLabel = Child<UI2DSpriteAnimation>(wheel.MainPanel, "MegaBonusLabel");
            wheel.WinFlash = Child<UI2DSprite>(wheel.MainPanel, "WinFlash");
            // The win sum container starts inactive, and its WinSumAnimate and labels are added
            // after the main panel.
            wheel.WinSumAnimation = Node("WinSumAnimation", popup, active: false);
            var sum = wheel.WinSumAnimation.AddComponent<WinSumAnimate>();
            sum.WinSpriteAnimate = Child<UI2DSprite>(wheel.WinSumAnimation, "WinSprite");
            sum.WinLabel = Label(wheel.WinSumAnimation, "WinLabel", "Ваш выигрыш");
            sum.WinSumLabel = Label(wheel.WinSumAnimation, "WinSumLabel");
            return AutoFill(popup);
        }

        /// <summary>
        /// Builds a named RotateWheel with RotateSpeed -15, its own AudioSource and
        /// AudioController, and a PlayPointerSound whose Basis is the wheel itself. Basis and Blick
        /// therefore get identical settings.
        /// </summary>
        private static RotateWheel Wheel(GameObject parent, string name)
        {
            var wheel = Node(name, parent).AddComponent<RotateWheel>();
            wheel.RotateSpeed = -15;
            wheel.gameObject.AddComponent<AudioSource>();
            wheel.gameObject.AddComponent<AudioController>();
            wheel.gameObject.AddComponent<PlayPointerSound>().Basis = wheel;
            return wheel;
        }

        private static List<StatusIconSetting> StatusIcons()
        {
            // One setting per status in Statuses order, each with a new 1×1 texture whose name is
            // "status_" plus the lowercased status name. A status X gives "status_x". A new list
            // is built on each call.
            return Statuses.Select(s => new StatusIconSetting { statusType = s, texture = new Texture2D(1, 1) { name = "status_" + s.ToString().ToLower() } }).ToList();
        }

        /// <summary>
        /// Adds a StatusIcon to the named sprite child and gives it a fresh status list. The
        /// current flag separates the current status icon from the next status icon.
        /// </summary>
        private static GameObject StatusIcon(GameObject parent, string name, bool current)
        {
            var icon = Child<UISprite>(parent, name).gameObject.AddComponent<StatusIcon>();
            icon.isCurrentStatus = current;
            icon.statusIconSetting = StatusIcons();
            return icon.gameObject;
        }

        /// <summary>
        /// The statuses: each status's name and points with the current one marked, the progress
        /// to the next status (or the top-status note), and the link to the full popup.
        /// </summary>
        private static GameObject StatusShortInfo()
        {
            var popup = Popup("StatusShortInfo", "Статусы клуба");
            StatusIcon(popup, "CurrentStatusIcon", true);
            Label(popup, "CurrentStatus").gameObject.AddComponent<StatusLabel>();
            var info = popup.AddComponent<StatusShortController>();
            info.ProgressBarContainer = Node("Progress", popup);
            var bar = Child<UIProgressBar>(info.ProgressBarContainer, "StatusProgressBar");
            Label(bar.gameObject, "PointsLabel");
            bar.gameObject.AddComponent<StatusProgressBar>();
            // The points-to-next label, the next status icon and the progress bar all sit under
            // ProgressBarContainer, which is kept on the controller.
            Label(info.ProgressBarContainer, "PointsToNextStatus").gameObject.AddComponent<PointsToNewLevel>();
            StatusIcon(info.ProgressBarContainer, "NextStatusIcon", false);
            // Diamond holds the top status note, which is separate from the progress container.
            info.Diamond = Label(popup, "TopStatus", "У вас высший статус!").gameObject;
            info.statusesLabel = new List<StatusesLabel>();
            var rows = popup.AddComponent<ShowActiveStatus>();
            rows.statusObjectSettingList = new List<StatusObjectSetting>();
            // One row per status, named after it, with Name and Points labels, an Active sprite
            // and a Normal node. statusesLabel and statusObjectSettingList are filled in the same
            // loop, so their entries line up by index.
            foreach (var status in Statuses)
            {
                var row = Node(status.ToString(), popup);
                info.statusesLabel.Add(new StatusesLabel { statusType = status, statusName = Label(row, "Name"), statusPoints = Label(row, "Points") });
                var active = Child<UISprite>(row, "Active");
                active.spriteName = "row_active";
                rows.statusObjectSettingList.Add(new StatusObjectSetting { Name = status.ToString(), StatusType = status, ActiveStatusObject = active.gameObject, NormalStatusObject = Node("Normal", row) });
            }
            // The link targets the "StatusFullInfo" prefab registered above.
            Link(popup, "MoreButton", "StatusFullInfo");
            return AutoFill(popup);
        }

        /// <summary>
        /// The statuses' privileges: the coins of the current status's packages and each status's
        /// bonus percents, in the layout for the number of packages.
        /// </summary>
        private static GameObject StatusFullInfo()
        {
            var popup = Popup("StatusFullInfo", "Привилегии статусов");
            var full = popup.AddComponent<StatusFullController>();
            full.Container5Items = StatusTable(popup, 5);
            full.Container6Items = StatusTable(popup, 6);
            return AutoFill(popup);
        }

        /// <summary>
        /// Builds one inactive container with Coins_1 to Coins_count under "Coins" and one row per
        /// status with Bonus_1 to Bonus_count. For count 5 that is 5 coin labels and 5 bonus labels
        /// per status.
        /// </summary>
        private static GameObject StatusTable(GameObject popup, int count)
        {
            var container = Node("Container" + count + "Items", popup, active: false);
            var content = container.AddComponent<StatusFullContentController>();
            var coins = Node("Coins", container);
            // ToList runs the lazy Select at once, so each label is created exactly once and in
            // order. Enumerating the query again would create the nodes again.
            content.CoinsLabel = Enumerable.Range(1, count).Select(i => Label(coins, "Coins_" + i)).ToList();
            content.StatusesBonusesLabel = Statuses.Select(s =>
            {
                var row = Node(s.ToString(), container);
                return new StatusesBonusesLabel { statusType = s, bonusRow = Enumerable.Range(1, count).Select(i => Label(row, "Bonus_" + i)).ToList() };
            }).ToList();
            return container;
        }

        private static GameObject NewStatus()
        {
            var popup = Popup("NewStatus", "Поздравляем! У вас новый статус:");
            StatusIcon(popup, "StatusIcon", true);
            Label(popup, "StatusLabel").gameObject.AddComponent<StatusLabel>();
            // The OK button is built with Closing and also carries the animation request, marked
            // as a NewStatus popup.
            Closing(popup, "OkButton").gameObject.AddComponent<PlayAnimateAfterNewLevelOrStatus>().popupType = PopupType.NewStatus;
            return AutoFill(popup);
        }

        /// <summary>
        /// A level-up popup: the level, its bonus and the highest bet; Take adds the bonus and
        /// asks for the bar's animation. The new-slot one also shows the slot and goes to it. The
        /// slot icon is optional to the script, so the popup is not auto-filled.
        /// </summary>
        private static GameObject NewLevel(string name, bool newSlot)
        {
            var popup = Popup(name, newSlot ? "Новый уровень! Открыт новый автомат:" : "Новый уровень!");
            var level = popup.AddComponent<NewLevelController>();
            level.LevelLabel = Label(popup, "Level");
            level.BonusLabel = Label(popup, "Bonus");
            level.BetLabel = Label(popup, "MaxBet");
            // SlotIconScale is set for both variants, but SlotIcon is set only for the new-slot
            // one.
            level.SlotIconScale = Vector3.one;
            var take = Closing(popup, "TakeButton");
            take.gameObject.AddComponent<PlayAnimateAfterNewLevelOrStatus>().popupType = PopupType.NewLevel;
            // Take carries both the animation request and AddBonusCoins in its onClick.
            take.onClick.Add(new EventDelegate(level.AddBonusCoins));
            if (newSlot)
            {
                level.SlotIcon = Child<UI2DSprite>(popup, "SlotIcon");
                Button<NewAvailableSlotButtonController>(popup, "PlayButton");
            }
            return popup;
        }

        private static GameObject NotEnoughMoney()
        {
            // The cashbox link is added first, then ContinueSpin of the controller added here is
            // bound to the continue button.
            var popup = CashboxLink(Popup("NotEnoughMoney", "Недостаточно монет для ставки."));
            Button(popup, "ContinueButton", popup.AddComponent<NotEnoughMoneyController>().ContinueSpin);
            return AutoFill(popup);
        }
    }
}
