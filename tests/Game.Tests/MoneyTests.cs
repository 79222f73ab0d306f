/*
 * Integration tests for the hall's money and progress features, run against the fake server and
 * phone that TestGame provides. The tests click UI nodes by path and then check label texts, the
 * open popup stack, the server's user record and its request log. Most tests enter through Enter,
 * which creates the server user, lets a delegate adjust it before the first load and waits for the
 * hall. Other tests build only the nodes they need inside a bare TestGame and call static
 * controllers directly. State is shared through SessionData.Instance, User, GamePrefs and
 * PopupManager, so values set on them matter only inside the using block of the current TestGame.
 * Time moves only through Engine.Step, Engine.Run and RunUntil, so every wait is bounded by a
 * limit.
 */
using System;
using System.Linq;
using Core.Server;
using Player;
using Slots.Billing;
using UnityEngine;
using UnityEngine.Hosting;
using UnitySlot;
using Xunit;
using static Game.Tests.Ui;

namespace Game.Tests
{
    /// <summary>
    /// The hall's money and progress: cashboxes and purchases, the special offer, the cumulative
    /// bonus and its wheel, the video bonus, statuses, levels and bankruptcy.
    /// </summary>
    public class MoneyTests
    {
        /// <summary>
        /// Toast text the client shows when a purchase cannot go through; tests compare Toasts()
        /// against it after BuyButton is clicked while AppStore.Store.Paid is still false.
        /// </summary>
        private const string PurchaseFailed = "Покупки не доступный в данный момент. Попробуйте позже.";

        /// <summary>
        /// Starts the program for a known user set up beforehand and waits for the loaded hall,
        /// its automatic popups closed.
        /// </summary>
        private static GameServer.User Enter(TestGame game, Action<GameServer.User> setUp = null)
        {
            // The server record must exist before EnterHall so that the login finds it. setUp runs
            // between the two steps, so values such as Level or BonusDue are already in place when
            // the client first reads the user.
            var user = game.Server.AddUser(Device.Phone.Login);
            setUp?.Invoke(user);
            EnterHall(game, closePopups: true);
            // Later purchase steps rely on the store having finished initializing, so a failure
            // here points at setup rather than at the purchase flow.
            Assert.True(IAPManager.Instance.Initialized);
            return user;
        }

        /// <summary>
        /// Waits for the popup and the frame in which its scripts start.
        /// </summary>
        private static void Opened(TestGame game, string popup)
        {
            // RunUntil returns false when the limit runs out, which fails the test here instead of
            // at a later label lookup.
            Assert.True(game.RunUntil(() => PopupManager.IsPopupOpened(popup), 10));
            Engine.Step();
        }

        /// <summary>
        /// Takes the toasts shown so far and empties the phone's list. Each check therefore sees
        /// only toasts raised after the previous call, and a toast already taken earlier in a test
        /// cannot make a later Assert.Empty fail.
        /// </summary>
        private static string[] Toasts()
        {
            var toasts = Device.Phone.Toasts.ToArray();
            Device.Phone.Toasts.Clear();
            return toasts;
        }

        /// <summary>
        /// Covers the cashbox's six items, a store failure that leaves no trace, and a paid
        /// purchase that the server checks and credits.
        /// </summary>
        [Fact]
        public void TheCashboxSellsTheStatusItemsAndAPaidPurchaseIsCheckedAndCredited()
        {
            using (var game = new TestGame())
            {
                var user = Enter(game);
                Click("CashboxButton");
                // Items are listed largest first; Item_1 carries the profit marker but not the
                // popular one.
                Assert.Equal(new[] { "750 000", "280 000", "130 000", "60 000", "35 000", "10 000" }, Enumerable.Range(1, 6).Select(i => Text("Item_" + i + "/Exp")).ToArray());
                // The coins include the 10% status bonus: 750 000 * 1.1 = 825 000.
                Assert.Equal(new[] { "10%", "825 000", "49.99 руб." }, new[] { "Status percent", "Coins", "Total" }.Select(l => Text("Item_1/" + l)).ToArray());
                Assert.NotNull(Commands.Find("Item_1/ProfitSprite"));
                Assert.Null(Commands.Find("Item_1/PopularSprite"));
                Assert.Equal("299", Text("StatusPointLabel"));
                Click("Item_3");
                // Selecting another item replaces the status points shown for the purchase.
                Assert.Equal("999", Text("StatusPointLabel"));

                // With the store unpaid, the purchase must fail without a preloader popup and
                // without any request to the purchase endpoints, and BuyButton's collider must
                // stay enabled so the user can retry.
                Click("BuyButton");
                Assert.Equal(new[] { PurchaseFailed }, Toasts());
                Assert.DoesNotContain("SystemPreloader", Popups());
                Assert.True(Commands.Find("BuyButton").GetComponent<Collider>().enabled);
                Assert.DoesNotContain(game.Server.RequestLog, c => c.Contains("/purchase/"));

                // From here the fake store completes payments, so the client sends the receipt to
                // the server for checking.
                AppStore.Store.Paid = true;
                Click("BuyButton");
                // Trace for Item_3: a starting balance of 50 000 plus 130 000 * 1.1 = 143 000
                // gives 193 000.
                Assert.True(game.RunUntil(() => Text("TopBar/CoinLabel") == "193 000"));
                // Only the method and path of each logged request are compared, that is, the first
                // two space-separated parts, so query strings and bodies do not matter.
                Assert.Contains("POST /mobile/purchase/handle", game.Server.RequestLog.Select(c => string.Join(" ", c.Split(' ').Take(2))));
                Assert.Equal(193000, user.Balance);
                Assert.Equal(999, User.CurrentStatusPoints);
                // 999 points is one short of the 1 000 needed for silver, so silver is still the
                // next status rather than the current one.
                Assert.Equal(StatusType.Silver, User.NextStatus);
                // The first deposit is stored in prefs; the special offer checks this flag and
                // stays hidden once it is set.
                Assert.True(GamePrefs.GetBool("funDidDeposit"));
                Assert.Empty(Toasts());

                Click("CloseButton");
                Click("NewYearCashboxButton");
                // The first opening of the new-year cashbox stacks an extra first-open popup on
                // top and removes the button's Blink child.
                Assert.Equal(new[] { "NewYearCashbox", "FirstOpenNewYearCashbox" }, Popups());
                Assert.Equal(new[] { "350 000", "300 000", "250 000", "200 000", "150 000", "100 000" }, Enumerable.Range(1, 6).Select(i => Text("Item_" + i + "/Exp")).ToArray());
                Assert.Null(Commands.Find("NewYearCashboxButton/Blink"));
            }
        }

        /// <summary>
        /// The special offer appears on the second cashbox close, offers its item with a countdown
        /// and a scheduled notification, and disappears with its top-bar button when the countdown
        /// ends.
        /// </summary>
        [Fact]
        public void TheSpecialOfferFollowsCashboxVisitsShowsTheNearestOfferAndHidesWhenItsTimeRunsOut()
        {
            using (var game = new TestGame())
            {
                // Shortens the offer's lifetime so that it ends within the test. The timer check
                // below reads it as six seconds.
                game.Server.SpecialDuration = 6000;
                // Level 5 is the lowest level at which the offer appears, as the offer theory
                // below shows.
                Enter(game, u => u.Level = 5);
                Click("CashboxButton");
                Click("CloseButton");
                // One cashbox visit is not enough; the offer needs two.
                Assert.Empty(Popups());
                Click("CashboxButton");
                Click("CloseButton");
                Assert.Equal(new[] { "SpecialOffer" }, Popups());
                Assert.Equal("60000", Text("SpecialOffer(Clone)/Coins"));
                Assert.Equal("1.99 руб.", Text("SpecialOffer(Clone)/Price"));
                Assert.Matches("00:00:0[1-6]", Text("SpecialOffer(Clone)/Hours") + ":" + Text("SpecialOffer(Clone)/Minutes") + ":" + Text("SpecialOffer(Clone)/Seconds"));
                // Notification id 11 is scheduled together with the offer.
                Assert.Contains(Device.Phone.Notifications, n => n.Id == 11);
                Click("BuyButton");
                Assert.Equal(new[] { PurchaseFailed }, Toasts());
                Click("CloseButton");
                // The top-bar sale button created with the offer reopens the same popup.
                Click("TopBar/Sale(Clone)/SaleButton");
                Assert.Equal(new[] { "SpecialOffer" }, Popups());

                // The loop sleeps in real time while stepping frames, so the six-second offer can
                // run out. The 10-second limit gives it margin before the popup and the Sale clone
                // are checked for removal.
                var end = DateTime.UtcNow.AddSeconds(10);
                while ((Popups().Length > 0 || Commands.Find("Sale(Clone)") != null) && DateTime.UtcNow < end)
                {
                    Engine.Step();
                    System.Threading.Thread.Sleep(20);
                }
                Assert.Empty(Popups());
                Assert.Null(Commands.Find("Sale(Clone)"));
            }
        }

        /// <summary>
        /// Collecting the cumulative bonus credits coins, lights the next step and restarts a
        /// roughly ten-minute timer. When notifications are off, collecting instead asks the user
        /// to enable them.
        /// </summary>
        [Fact]
        public void TheCumulativeBonusCollectsIntoTheCoinsRestartsItsTimerAndAsksForNotificationsWhenOff()
        {
            using (var game = new TestGame())
            {
                var user = Enter(game);
                Assert.Equal("СУПЕР БОНУС", Text("BonusContainer/BonusLabel"));
                Click("GetBonusButton");
                Assert.True(game.RunUntil(() => Commands.Find("BonusContainer/TimerLabel") != null, 10));
                // First collection: 50 000 + 1 000 = 51 000.
                Assert.Equal("51 000", Text("TopBar/CoinLabel"));
                Assert.Equal(51000, user.Balance);
                Assert.Equal(new[] { "Step1", "Step2" }, Enumerable.Range(1, 5).Select(i => "Step" + i).Where(n => Commands.Find("BonusContainer/" + n) != null).ToArray());
                // Allows a few seconds of delay between the server setting the timer and the label
                // being read.
                Assert.Matches("00:(09:5[5-9]|10:00)", Text("BonusContainer/TimerLabel"));
                var left = TimeSpan.Parse(Text("BonusContainer/TimerLabel"));
                Engine.Run(5);
                // Five seconds of engine time must take four to five seconds off the label, so the
                // label follows game time and its seconds are rounded.
                Assert.InRange((left - TimeSpan.Parse(Text("BonusContainer/TimerLabel"))).TotalSeconds, 4, 5);
                // Id 2 is the bonus-ready notification scheduled while notifications are on.
                Assert.Contains(Device.Phone.Notifications, n => n.Id == 2);
                Assert.Empty(Popups());

                SessionData.Instance.IsShowNotification = false;
                // Makes the next bonus due at once; the focus event below makes the client reload
                // the user and show the button again.
                user.BonusDue = game.Server.Clock();
                Engine.SendApplicationFocus(true);
                Assert.True(game.RunUntil(() => Commands.Find("GetBonusButton") != null));
                Click("GetBonusButton");
                Opened(game, "EnableBonusNotification");
                // The second step pays 2 000 (51 000 to 53 000). No notification is scheduled
                // because the flag was turned off above.
                Assert.Equal("53 000", Text("TopBar/CoinLabel"));
                Assert.Empty(Device.Phone.Notifications);
                Click("AllowButton");
                Assert.True(SessionData.Instance.IsShowNotification);
                Assert.Empty(Popups());
            }
        }

        /// <summary>
        /// At step 5 the wheel replaces the bonus. The prize is chosen by the server, and the wheel
        /// must stop with that prize under the pointer. A server error closes the wheel without
        /// using up the step.
        /// </summary>
        [Fact]
        public void TheWheelAtTheFifthStepStopsOnTheServersPrizeAndAddsItOrRestartsTheTimerOnAnError()
        {
            using (var game = new TestGame())
            {
                var user = Enter(game, u => u.BonusStep = 5);
                Assert.Equal("МЕГА БОНУС", Text("BonusContainer/BonusLabel"));
                // The wheel's sectors come from SessionData, so clicking before they load would
                // open an empty wheel.
                Assert.True(game.RunUntil(() => SessionData.Instance.WheelOfFortuneItems != null));
                Click("GetMegaBonusButton");
                Assert.Equal(new[] { "WheelOfFortune" }, Popups());
                var wheel = Commands.Find("WheelOfFortune(Clone)").GetComponent<WheelOfFortuneController>();
                // All 16 sectors are filled, with the 50 000 top prize at index 13.
                Assert.Equal(16, wheel.RewardLabelList.Count(l => l.text != ""));
                Assert.Equal(13, wheel.RewardLabelList.FindIndex(l => l.text == "50 000"));
                var before = user.Balance;
                Click("StartButton");
                Assert.True(game.RunUntil(() => wheel.WinSumAnimation.activeSelf, 30));
                Engine.Step();
                // The prize is read from the server balance, not from the UI, so it is whatever
                // the server drew.
                var prize = user.Balance - before;
                Assert.Contains(prize, GameServer.Server.Prizes.Select(p => (long)p));
                var sector = wheel.RewardLabelList.First(l => l.text == StringUtil.FormatMoney(prize));
                // The pointer sits at 270 degrees: the sector's own angle plus the wheel's
                // rotation, wrapped into [0, 360), must land there within one decimal place.
                Assert.Equal(270, Mathf.Repeat(sector.transform.localEulerAngles.z + wheel.Basis.transform.localEulerAngles.z, 360), 1);
                Assert.Equal(StringUtil.FormatMoney(prize, false), Text("WinSumLabel"));
                // The popup closes by itself. Afterwards the label returns to the super bonus and
                // the timer restarts.
                Assert.True(game.RunUntil(() => Popups().Length == 0, 10));
                Assert.Equal(StringUtil.FormatMoney(before + prize), Text("TopBar/CoinLabel"));
                Assert.Equal("СУПЕР БОНУС", Text("BonusContainer/BonusLabel"));
                Assert.NotNull(Commands.Find("BonusContainer/TimerLabel"));

                user.BonusStep = 5;
                user.BonusDue = game.Server.Clock();
                Engine.SendApplicationFocus(true);
                Assert.True(game.RunUntil(() => Commands.Find("GetMegaBonusButton") != null));
                Click("GetMegaBonusButton");
                // The fault is set after the wheel opens and before the spin, so only the spin's
                // request to the cumulative bonus endpoint fails, with status 500.
                game.Server.InjectFault("/mobile/bonus/accumulative", 500, "INTERNAL_ERROR", "down");
                Click("StartButton");
                Assert.True(game.RunUntil(() => Popups().Length == 0));
                Assert.Equal(new[] { "Произошла ошибка соединения, попробуйте еще раз." }, Toasts());
                Assert.True(Commands.Find("GetMegaBonusButton").GetComponent<Collider>().enabled);
                // The step stays 5 and the button is enabled again, so the mega bonus can be
                // retried.
                Assert.Equal(5, user.BonusStep);
            }
        }

        /// <summary>
        /// The video bonus button appears for this user, plays one ad and then shows and credits
        /// the 500 coins reported in the reward callback.
        /// </summary>
        [Fact]
        public void TheVideoBonusShowsWhenAllowedAndShowsTheRewardTheServerCredited()
        {
            using (var game = new TestGame())
            {
                var user = Enter(game, u =>
                {
                    u.Level = 2;
                    // Keeps the cumulative bonus five minutes away, so its button is not shown
                    // during this test.
                    u.BonusDue = game.Server.Clock().AddMinutes(5);
                });
                Assert.True(game.RunUntil(() => Commands.Find("FreeMoneyButton") != null, 5));
                Click("FreeMoneyButton");
                // The button is removed as soon as the video starts, so it cannot be pressed
                // twice.
                Assert.Null(Commands.Find("FreeMoneyButton"));
                Assert.True(game.RunUntil(() => Text("BonusLabel(Clone)/Sum") == "500", 10));
                // The reward label appears first while the coins still show the old 50 000; the
                // credited 50 500 follows.
                Assert.Equal("50 000", Text("TopBar/CoinLabel"));
                Assert.True(game.RunUntil(() => Text("TopBar/CoinLabel") == "50 500", 10));
                Assert.Equal(50500, user.Balance);
                Assert.Equal(1, AdColony.VideosShown);
                // The ad service's reward callback reaches the server with the user's id and the
                // amount of 500.
                Assert.Contains(game.Server.RequestLog, c => c.StartsWith("GET /adcolony/v4vc?id=" + user.Id + "&amount=500"));
            }
        }

        /// <summary>
        /// The status popups list the thresholds and cashbox coins, and a purchase that reaches a
        /// new status opens the NewStatus popup. Only after that popup is dismissed does the
        /// top-bar icon switch and animate.
        /// </summary>
        [Fact]
        public void TheStatusPopupsShowTheStatusesAndANewStatusOpensItsPopupAndAnimatesTheIcon()
        {
            using (var game = new TestGame())
            {
                var user = Enter(game);
                Click("TopBar/StatusButton");
                Opened(game, "StatusShortInfo");
                // A new user has 0 of the 1 000 points needed for silver.
                Assert.Equal("0/1 000", Text("PointsLabel"));
                Assert.Equal("1 000", Text("PointsToNextStatus"));
                Assert.Equal("status_silver", Commands.Find("NextStatusIcon").GetComponent<UISprite>().spriteName);
                Assert.Equal(new[] { "Серебро", "1 000 ОС" }, new[] { Text("Silver/Name"), Text("Silver/Points") });
                Assert.NotNull(Commands.Find("StatusShortInfo(Clone)/Bronze/Active"));
                Assert.Null(Commands.Find("StatusShortInfo(Clone)/Silver/Active"));
                Click("MoreButton");
                Assert.Equal(new[] { "StatusShortInfo", "StatusFullInfo" }, Popups());
                Assert.Equal(new[] { "750000", "10%", "60%" }, new[] { Text("Coins_1"), Text("Container6Items/Bronze/Bonus_1"), Text("Container6Items/Diamond/Bonus_6") });
                // Clears the popup stack and its history so that the following cashbox flow starts
                // from an empty stack.
                PopupManager.CloseAllPopups();
                PopupManager.ClearPreviousList();

                AppStore.Store.Paid = true;
                Click("CashboxButton");
                Click("Item_1");
                Click("BuyButton");
                Opened(game, "NewStatus");
                Assert.Equal("Серебро", Text("NewStatus(Clone)/StatusLabel"));
                Assert.Equal("status_silver", Commands.Find("NewStatus(Clone)/StatusIcon").GetComponent<UISprite>().spriteName);
                var button = Commands.Find("TopBar/StatusButton");
                // While NewStatus is open, the top-bar icon still shows the old status.
                Assert.Equal("status_bronze", button.GetComponent<UISprite>().spriteName);
                Click("OkButton");
                Assert.DoesNotContain("NewStatus", Popups());
                Assert.True(game.RunUntil(() => button.GetComponent<UISprite>().spriteName == "status_silver"));
                // After OK the icon switches to silver, and its scale animation must settle back
                // to one.
                Assert.True(game.RunUntil(() => button.transform.localScale == Vector3.one));

                PopupManager.CloseAllPopups();
                // Puts the user inside a higher status range before the next purchase, so the bar
                // shows progress within that range.
                user.StatusPoints = 24000;
                Click("TopBar/StatusButton");
                Opened(game, "StatusShortInfo");
                Click("CashboxButton");
                Click("Item_1");
                Click("BuyButton");
                Opened(game, "NewStatus");
                // Progress is measured from the current status's start: with 28 999 points, a
                // range starting at 25 000 and a width of 75 000, the bar shows 3 999 / 75 000 ≈
                // 0.053, checked to three decimals.
                Assert.Equal((28999 - 25000) / 75000f, Commands.Find("StatusProgressBar").GetComponent<UIProgressBar>().value, 3);
            }
        }

        /// <summary>
        /// Of two status buttons, only the one that has a ChangeStatusAnimation plays the
        /// new-status animation; the other button must leave the flag for it.
        /// </summary>
        [Fact]
        public void AStatusButtonWithoutAnAnimationLeavesTheNewStatusAnimationToTheOneWithIt()
        {
            using (new TestGame())
            {
                var buttons = new[] { false, true }.Select(animated =>
                {
                    var node = Build.Node("StatusButton");
                    node.AddComponent<UIButton>();
                    var button = node.AddComponent<StatusButton>();
                    button.statusButtonSetting = new System.Collections.Generic.List<StatusButtonSetting>();
                    // The first button (animated false) has no animation component, the second has
                    // one.
                    button.changeStatusAnimation = animated ? node.AddComponent<ChangeStatusAnimation>() : null;
                    return button;
                }).ToArray();
                // Lets both buttons run their start-up code before the flag is raised.
                Engine.Step();
                SessionData.Instance.IsNewStatusAnimate = true;
                // The animated button must start shrinking within one second, which shows the
                // unanimated button did not consume the flag first.
                Assert.True(Engine.RunUntil(() => buttons[1].transform.localScale.x < 1, 1));
            }
        }

        /// <summary>
        /// A level-up shows no popup inside the hall. On another scene it opens NewLevel, pays the
        /// level bonus and animates the experience bar. A level that unlocks a slot leads back to
        /// the hall, scrolled to that slot.
        /// </summary>
        [Fact]
        public void ALevelUpOpensItsPopupOutsideTheHallAddsTheBonusAnimatesTheBarAndTheNewSlotLeadsToTheHall()
        {
            using (var game = new TestGame())
            {
                var user = Enter(game);
                user.Level = 2;
                user.Exp = GameServer.Server.ExpFor(2) + 250;
                Engine.SendApplicationFocus(true);
                Assert.True(game.RunUntil(() => Text("TopBar/LevelLabel") == "2 уровень"));
                Engine.Run(1);
                // Only the level label changes in the hall; no NewLevel popup is shown.
                Assert.Empty(Popups());

                // A minimal scene holding just a popup manager and a top bar, standing for any
                // screen other than the hall.
                Engine.RegisterScene("LevelStage", () =>
                {
                    Build.Node("Popups").AddComponent<PopupManager>();
                    Build.Node("TopBarPanel").AddComponent<AddTopBar>();
                });
                Engine.LoadScene("LevelStage");
                Engine.Run(0.5f);
                var coins = User.Coins;
                SessionData.Instance.NextLevelBonus = 3000;
                SessionData.Instance.NextSlotName = null;
                // The max bet shown in the popup is the largest of these bets, 10.
                SessionData.Instance.Bets = new System.Collections.Generic.List<int> { 1, 5, 10 };
                user.Level = 3;
                user.Exp = GameServer.Server.ExpFor(3) + 750;
                // Reloads the user by hand, because the level change is made on the server side
                // only.
                ServerHelper.GetUserData();
                Opened(game, "NewLevel");
                Assert.Equal(new[] { "3", "3 000", "10" }, new[] { Text("NewLevel(Clone)/Level"), Text("Bonus"), Text("MaxBet") });
                var bar = Commands.Find("ExperienceBar").GetComponent<UIProgressBar>();
                Click("TakeButton");
                Assert.Empty(Popups());
                Assert.True(game.RunUntil(() => Text("TopBar/CoinLabel") == StringUtil.FormatMoney(coins + 3000)));
                // The bar first fills to 1 for the level just finished, then the stripe appears
                // and goes, and the bar settles at 0.5 for the new level.
                Assert.True(game.RunUntil(() => bar.value == 1));
                Assert.True(game.RunUntil(() => Commands.Find("NewLevelStripe") != null));
                Assert.True(game.RunUntil(() => Commands.Find("NewLevelStripe") == null && Math.Abs(bar.value - 0.5f) < 0.001f));

                SessionData.Instance.NextLevelBonus = 4000;
                // Setting a slot name makes the next level-up open the new-slot variant of the
                // popup.
                SessionData.Instance.NextSlotName = "bookofra";
                user.Level = 4;
                ServerHelper.GetUserData();
                Opened(game, "NewLevelOpenNewSlot");
                Assert.Equal("bookofra", Commands.Find("SlotIcon").GetComponent<UI2DSprite>().sprite2D.name);
                Click("PlayButton");
                // PlayButton loads the hall, where the new slot's icon exists and the slot
                // position matches the one HallTests computes for it.
                Assert.True(game.RunUntil(() => Engine.ActiveScene == "Gamehall" && Commands.Find("Grid/bookofra") != null && Text("SlotPosition") == HallTests.PositionOf("bookofra")));
                Assert.Equal("4 уровень", Text("TopBar/LevelLabel"));
            }
        }

        /// <summary>
        /// At zero coins the balance reads as bankrupt and a spin opens Bankrupt. With too little
        /// money a spin opens NotEnoughMoney. Each popup shows only once per launch.
        /// </summary>
        [Fact]
        public void AtZeroCoinsTheBankruptCoinBlinksAndASpinOpensBankruptAndTooLittleMoneyOpensNotEnoughMoneyOnceALaunch()
        {
            using (var game = new TestGame())
            {
                // Enters a slot directly instead of the hall, so the user is created here rather
                // than through Enter.
                var user = game.Server.AddUser(Device.Phone.Login);
                user.Balance = 0;
                SlotTests.Enter(game, "gnome");
                Assert.Equal("Банкрот", Text("TopBar/CoinLabel"));
                Assert.NotNull(Commands.Find("BankruptCoin/Background"));
                Assert.True(Commands.Find("TopBar/Blink").GetComponent<UI2DSpriteAnimation>().isPlaying);
                Click("SpinButton");
                Assert.Equal(new[] { "Bankrupt" }, Popups());
                PopupManager.CloseAllPopups();

                user.Balance = 1;
                ServerHelper.GetUserData();
                // Raising the balance to 1 removes the bankrupt coin background once the label
                // updates and another frame has run.
                Assert.True(game.RunUntil(() => Text("TopBar/CoinLabel") == "1"));
                Engine.Step();
                Assert.Null(Commands.Find("BankruptCoin/Background"));
                Click("SpinButton");
                Assert.Equal(new[] { "NotEnoughMoney" }, Popups());
                Click("NotEnoughMoney(Clone)/CashboxButton");
                // The cashbox opens on top of NotEnoughMoney instead of replacing it.
                Assert.Equal(new[] { "NotEnoughMoney", "Cashbox" }, Popups());
                PopupManager.CloseAllPopups();
                Click("SpinButton");
                // A second spin in the same launch opens nothing.
                Assert.Empty(Popups());
                // The count stores one showing for each of the two popups.
                Assert.Equal(2, GamePrefs.GetInt("funBankruptShowCount", 0));
            }
        }

        /// <summary>
        /// A bankrupt level-5 user who has visited the cashbox and reached the bankruptcy count
        /// gets the special offer on a spin inside the slot. The game area's collider is then
        /// lowered to make room for the sale button.
        /// </summary>
        [Fact]
        public void AtZeroCoinsAfterTwoBankruptciesTheLimitedOfferOpensInTheSlotAndNarrowsTheGameArea()
        {
            using (var game = new TestGame())
            {
                var user = game.Server.AddUser(Device.Phone.Login);
                user.Balance = 0;
                user.Level = 5;
                GamePrefs.Add("funBillingVisit", true);
                // Two earlier bankruptcies, the count at which the bankrupt path of the offer
                // starts.
                GamePrefs.Add("funBankruptShowCount", 2);
                SlotTests.Enter(game, "gnome");
                Click("SpinButton");
                Assert.Equal(new[] { "SpecialOffer" }, Popups());
                Assert.NotNull(Commands.Find("TopBar/Sale(Clone)"));
                // The collider height drops to 380 while the offer's sale button is shown.
                Assert.Equal(380, Commands.Find("GameContainer").GetComponent<BoxCollider>().size.y);
            }
        }

        /// <summary>
        /// Cases: bets "1" expect the smallest item. "100000,80000" and "120000" expect 180 000,
        /// and "300000" expects 400 000. With a 60 000 cumulative bonus, even bets "1" skip the 60
        /// 000 item and get 180 000.
        /// </summary>
        [Theory]
        [InlineData("1", 0, 60000)]
        [InlineData("100000,80000", 0, 180000)]
        [InlineData("120000", 0, 180000)]
        [InlineData("300000", 0, 400000)]
        [InlineData("1", 60000, 180000)]
        public void TheOfferIsTheOneNearestTheSavedBetsAboveTheBonusAndStaysForTheDay(string bets, int cumulativeBonus, long points)
        {
            using (new TestGame())
            {
                // Three offers, and their product ids are built from their points.
                SessionData.Instance.SpecialOfferItemsList = new[] { 60000L, 180000, 400000 }.Select(p => new SpecialOfferItem { ProductId = "special_" + p, Points = p }).ToList();
                // Saved bets are kept as one comma-separated string.
                GamePrefs.Add("savedLastBets", bets);
                GamePrefs.Add("funCumulativeBonus", cumulativeBonus);
                Assert.Equal(points, SpecialOfferContentController.findLimitedOffer().Points);
                // After the bets change, the same offer is still returned, so the first choice
                // holds for the rest of the day.
                GamePrefs.Add("savedLastBets", "1000000");
                Assert.Equal(points, SpecialOfferContentController.findLimitedOffer().Points);
            }
        }

        /// <summary>
        /// Columns: level, cashbox visits, bankruptcies, bankrupt path, deposit made, days since
        /// the last showing (-1 for never), expected result. Without bankruptcy the offer needs
        /// level 5, two visits and no deposit; with bankruptcy it needs two bankruptcies even after
        /// one visit. A showing today blocks it, while one from a day ago does not.
        /// </summary>
        [Theory]
        [InlineData(5, 2, 0, false, false, -1, true)]
        [InlineData(4, 2, 0, false, false, -1, false)]
        [InlineData(5, 1, 0, false, false, -1, false)]
        [InlineData(5, 2, 0, false, true, -1, false)]
        [InlineData(5, 2, 0, false, false, 0, false)]
        [InlineData(5, 2, 0, false, false, 1, true)]
        [InlineData(5, 1, 2, true, false, -1, true)]
        [InlineData(5, 1, 1, true, false, -1, false)]
        [InlineData(5, 1, 2, true, false, 0, false)]
        public void TheOfferShowsFromLevelFiveAfterAVisitWithoutDepositOnRepeatedCasesOncePerDay(int level, int visits, int bankrupts, bool bankrupt, bool deposit, int stampDaysAgo, bool shown)
        {
            using (new TestGame())
            {
                User.Level = level;
                SessionData.Instance.SpecialOfferItemsList = new[] { new SpecialOfferItem { ProductId = "special_1", Points = 60000 } }.ToList();
                // Visits are counted through the controller, as a cashbox close would count them,
                // rather than written to prefs.
                for (var i = 0; i < visits; i++)
                {
                    SpecialOfferController.IncreaseBillingShowCount();
                }
                GamePrefs.Add("funBankruptShowCount", bankrupts);
                GamePrefs.Add("funDidDeposit", deposit);
                if (stampDaysAgo >= 0)
                {
                    // Each path keeps its own last-shown stamp, in Unix milliseconds.
                    GamePrefs.Add(bankrupt ? "funBankruptLastDayShowOffer" : "funBillingLastDayShowOffer", DateTimeOffset.Now.AddDays(-stampDaysAgo).ToUnixTimeMilliseconds());
                }
                Assert.Equal(shown, SpecialOfferController.IsShowLimitedOffer(bankrupt));
                // A second call on the same day is always false, whether or not the first call
                // showed the offer.
                Assert.False(SpecialOfferController.IsShowLimitedOffer(bankrupt));
            }
        }

        /// <summary>
        /// Each cashbox shows its items largest first. With five items it uses the five-item
        /// layout, and the coins include the items' 30% bonus.
        /// </summary>
        [Fact]
        public void CashboxesShowTheirItemsLargestFirstInTheLayoutForTheirCount()
        {
            using (new TestGame())
            {
                Build.Node("Popups").AddComponent<PopupManager>();
                // The regular cashbox lists only items of the current status, so the silver and
                // ruby items must not appear.
                User.CurrentStatus = StatusType.Gold;
                Func<string, StatusType, long, CashboxItem> item = (id, status, points) => new CashboxItem { ProductId = id, Status = status, Points = points, Bonus = 30 };
                SessionData.Instance.CashboxItemsList = new[] { 30L, 10, 50, 20, 40 }.Select(p => item("gold_" + p, StatusType.Gold, p))
                    .Concat(new[] { item("silver_1", StatusType.Silver, 100), item("ruby_1", StatusType.Ruby, 70) }).ToList();
                SessionData.Instance.BonusCashboxItemsList = new[] { item("bonus_1", StatusType.Bronze, 600), item("bonus_2", StatusType.Diamond, 900), item("bonus_3", StatusType.Gold, 700) }.ToList();
                SessionData.Instance.AllPurchaseItems = SessionData.Instance.CashboxItemsList.Concat(SessionData.Instance.BonusCashboxItemsList)
                    .ToDictionary(i => i.ProductId, i => new IAPProduct { productId = i.ProductId, formattedPrice = i.ProductId });
                // The regular cashbox shows the five gold items: 50 * 1.3 = 65 coins, down to 10 *
                // 1.3 = 13. The bonus cashbox shows its three items of any status, 900 * 1.3 = 1
                // 170, down to 600 * 1.3 = 780, and leaves its last two slots empty.
                foreach (var (popup, exp, coins) in new[] { ("Cashbox", "50,40,30,20,10", "65,52,39,26,13"), ("FPOCashbox", "900,700,600,,", "1 170,910,780,,") })
                {
                    PopupManager.Open(popup);
                    Engine.Step();
                    Assert.Null(Commands.Find("Container6Items"));
                    Assert.Equal(exp, string.Join(",", Enumerable.Range(1, 5).Select(i => Text("Container5Items/Item_" + i + "/Exp"))));
                    Assert.Equal(coins, string.Join(",", Enumerable.Range(1, 5).Select(i => Text("Container5Items/Item_" + i + "/Coins"))));
                    PopupManager.CloseAllPopups();
                    Engine.Step();
                }
                PopupManager.Open("StatusFullInfo");
                Engine.Step();
                // The status info lists the current status's cashbox points without the bonus,
                // also largest first.
                Assert.Equal("50,40,30,20,10", string.Join(",", Enumerable.Range(1, 5).Select(i => Text("Coins_" + i))));
            }
        }

        /// <summary>
        /// The bonus timer shows whole seconds only, with no day part. It lights one step per
        /// stage, shows the mega label at step five, and replaces the timer with the collect button
        /// when it reaches zero.
        /// </summary>
        [Fact]
        public void TheBonusTimerCountsWholeSecondsLightsItsStepsAndShowsItsButtonAtZero()
        {
            using (var game = new TestGame())
            {
                Enter(game);
                for (var step = 1; step <= 5; step++)
                {
                    // 86 400 000 + 3 725 000 ms is one day plus 1 h 2 min 5 s. The label shows
                    // only 01:02:05.
                    CumulativeBonus.Instance.SetCumulativeBonus(step, 86400000 + 3725000, 1000);
                    Assert.Equal("01:02:05", Text("BonusContainer/TimerLabel"));
                    Assert.Equal(step, Enumerable.Range(1, 5).Count(i => Commands.Find("BonusContainer/Step" + i) != null));
                    Assert.Equal(step == 5 ? "МЕГА БОНУС" : "СУПЕР БОНУС", Text("BonusContainer/BonusLabel"));
                    // No collect button is shown while the timer runs, on any step.
                    Assert.Null(Commands.Find("GetBonusButton") ?? Commands.Find("GetMegaBonusButton"));
                }
                // A two-second timer on step 4: after 1.1 s it reads 00:00:01, and after two more
                // seconds the label is gone and the regular button is shown.
                CumulativeBonus.Instance.SetCumulativeBonus(4, 2000, 1000);
                Engine.Run(1.1f);
                Assert.Equal("00:00:01", Text("BonusContainer/TimerLabel"));
                Engine.Run(2);
                Assert.Null(Commands.Find("BonusContainer/TimerLabel"));
                Assert.NotNull(Commands.Find("GetBonusButton"));
            }
        }

        /// <summary>
        /// The wheel places the 16 sectors in a fixed order with the top prize only in sector
        /// fourteen. Its private stop angle brings every prize under the pointer, both as computed
        /// and after a real spin.
        /// </summary>
        [Fact]
        public void TheWheelHasTheTopPrizeOnceInSectorFourteenAndStopsEachPrizeUnderThePointer()
        {
            using (new TestGame())
            {
                Build.Node("Popups").AddComponent<PopupManager>();
                SessionData.Instance.WheelOfFortuneItems = GameServer.Server.Prizes.ToList();
                PopupManager.Open("WheelOfFortune");
                Engine.Step();
                var wheel = Commands.Find("WheelOfFortune(Clone)").GetComponent<WheelOfFortuneController>();
                var sectors = wheel.RewardLabelList.Select(l => l.text).ToArray();
                Assert.Equal(new[] { "1 000", "2 000", "2 500", "3 000", "4 000", "5 000", "7 500", "10 000", "15 000", "20 000", "25 000", "2 000", "1 000", "50 000", "2 500", "3 000" }, sectors);
                // GetWinAngle is private, so it is called through reflection with the prize as its
                // only argument.
                var angle = typeof(WheelOfFortuneController).GetMethod("GetWinAngle", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                foreach (var prize in GameServer.Server.Prizes)
                {
                    var stop = (float)angle.Invoke(wheel, new object[] { prize });
                    var sector = wheel.RewardLabelList.First(l => l.text == StringUtil.FormatMoney(prize));
                    // The computed angle must put each prize's sector at 270 degrees to three
                    // decimal places.
                    Assert.Equal(270, Mathf.Repeat(sector.transform.localEulerAngles.z + stop, 360), 3);
                }
                // Real spins run for two seconds before stopping, so deceleration from full speed
                // must still end within one decimal place of the pointer.
                foreach (var prize in new[] { 5000d, 20000d })
                {
                    wheel.Basis.StartPlay();
                    Engine.Run(2);
                    wheel.Basis.StopPlay((float)angle.Invoke(wheel, new object[] { prize }));
                    Assert.True(Engine.RunUntil(() => wheel.Basis.IsAnimatedStopped(), 30));
                    var sector = wheel.RewardLabelList.First(l => l.text == StringUtil.FormatMoney(prize));
                    Assert.Equal(270, Mathf.Repeat(sector.transform.localEulerAngles.z + wheel.Basis.transform.localEulerAngles.z, 360), 1);
                }

                PopupManager.CloseAllPopups();
                Engine.Step();
                // With only the first five prizes, the wheel still fills all 16 sectors, and the 4
                // 000 prize appears only at index 13, the sector that held 50 000 with the full
                // list.
                SessionData.Instance.WheelOfFortuneItems = GameServer.Server.Prizes.Take(5).ToList();
                PopupManager.Open("WheelOfFortune");
                Engine.Step();
                wheel = Commands.Find("WheelOfFortune(Clone)").GetComponent<WheelOfFortuneController>();
                Assert.Equal(16, wheel.RewardLabelList.Count(l => l.text != ""));
                Assert.Equal(new[] { 13 }, wheel.RewardLabelList.Select((l, i) => l.text == "4 000" ? i : -1).Where(i => i >= 0));
            }
        }
    }
}
