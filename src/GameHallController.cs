/*
 * Runs the game hall: on load and on each return to the app it fetches user data and, the first
 * time, loads the store catalogue in a fixed chain of server requests. The chain goes bonuses,
 * cashbox items, bonus cashbox items, then special offers, and each success handler starts the
 * next step. The last step opens the launch-count popups and starts in-app billing with the
 * collected product ids. All results pass through the shared SessionData singleton, and every
 * callback is moved to the main thread with Loom before it touches Unity objects. Any failure in
 * the chain opens a retry message box instead of going on.
 */
using System.Collections.Generic;
using Slots.Billing;
using Slots.Data;
using Slots.Util;
using UnityEngine;
using Core.Util;
using Core.Server;
using Core.Server.Response;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Exceptions;
using UnitySlot;
using Frankfort.Threading;
using MintSocial;

public class GameHallController : BaseController
{
    public bool IsShowWelcomePopup = false;
    /// <summary>
    /// Kept in step with SessionData.IsBonusCashboxEnabled by Update every frame; it must be
    /// assigned, since Update reads it without a null check.
    /// </summary>
    public GameObject BonusCashboxSticker;
    
    /// <summary>
    /// Last pause state seen by OnApplicationPause, so only a real change of state triggers a
    /// re-init.
    /// </summary>
    bool IsPaused = false;
    /// <summary>
    /// Set by a focus gain and consumed by the next Update, which re-runs Init once and clears it;
    /// losing focus before that frame cancels the pending re-init.
    /// </summary>
    bool IsPausedEnd = false;
    /// <summary>
    /// Launch counter read once in Awake; every popup cadence check compares it with a launch
    /// number stored in GamePrefs when that popup was last handled.
    /// </summary>
    private long CountLaunch = 0;

    void Awake()
    {
        // Clears the temporary balance and level data and the next-level fields, so the hall does
        // not start with level-up state left from a previous scene.
        ClearUserData();
        // Read before Init, because the popup checks at the end of the request chain depend on it.
        CountLaunch = GamePrefs.GetLong("launchCount");
        CumulativeBonus.Instance.StopBonusAnimation();
        Init();

        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }

    void ClearUserData()
    {
        User.ClearTempUserBalanceData();
        User.ClearTempUserLevelData();
        SessionData.Instance.IsNewLevel = false;
        SessionData.Instance.NextSlotName = string.Empty;
        SessionData.Instance.NextLevelBonus = 0;
    }
    
    void OnApplicationFocus(bool focusStatus)
    {
        IsPausedEnd = focusStatus;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // Unity can report the same pause state more than once; comparing with IsPaused makes a
        // resume act only once.
        if(IsPaused != pauseStatus)
        {
            bool isCashboxOpen = PopupManager.IsPopupOpened(ClientPopup.Cashbox.ToString());
            bool fpoCashboxOpen = PopupManager.IsPopupOpened(ClientPopup.FPOCashbox.ToString()) || PopupManager.IsPopupOpened(ClientPopup.NewYearCashbox.ToString());

            // Resuming re-runs Init only while no cashbox popup is open. A focus gain also arms a
            // re-init through IsPausedEnd, and that path does not check the cashbox popups.
            if(!pauseStatus && !isCashboxOpen && !fpoCashboxOpen)
            {
                Init();
            }
            
            IsPaused = pauseStatus;
        }
    }

    void Update()
    {
        // Any time scale other than 1 found in the hall is put back to normal speed, and the audio
        // volume is restored with it.
        if(Time.timeScale != 1)
        {
            Time.timeScale = 1;
            AudioListener.volume = 1;
        }
        
        // Compared every frame, but SetActive and the log line run only when the flag has changed.
        if(BonusCashboxSticker.activeSelf != SessionData.Instance.IsBonusCashboxEnabled)
        {
            LogUtil.D(this, "Change BonusCashboxSticker STATE: " + SessionData.Instance.IsBonusCashboxEnabled);
            BonusCashboxSticker.SetActive(SessionData.Instance.IsBonusCashboxEnabled);
        }

        // Escape is also the Android back button: it closes every popup and asks for logout.
        if(Input.GetKeyDown (KeyCode.Escape))
        {
            PopupManager.CloseAllPopups();
            PopupManager.Open(ClientPopup.Logout.ToString());
        }

        if(IsPausedEnd)
        {
            CumulativeBonus.Instance.StopBonusAnimation();
            Init();
            IsPausedEnd = false;
        }

    }

    //- BaseController
    public override void Init()
    {
        LogUtil.D(this, "GAMEHALL INIT");

        // The system popup is closed after 10 seconds even if no response arrives; the success
        // paths close it earlier.
        PopupManager.OpenSystemPopup();
        StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() => {
            PopupManager.CloseSystemPopup();
        }, 10f));

        SessionData.Instance.IsGameHall = true;
        
        ServerHelper.GetUserData(
            (response) =>
            {
                // Server callbacks are dispatched to the main thread before they touch Unity
                // objects or session data.
                Loom.DispatchToMainThread(()=> 
                {
                    ServerHelper.SetGiftsNum();

                    // The bonus notification is scheduled from the same step and remaining time
                    // that are given to the cumulative bonus.
                    CumulativeBonus.Instance.ScheduleNotification(response.Step, response.RemainingTime);
                    CumulativeBonus.Instance.SetCumulativeBonus(response.Step, response.RemainingTime, response.Reward);
                    // Until billing is initialized, each Init runs the whole catalogue chain.
                    // After that, a re-init only closes the system popup and blinks the top bar.
                    if(!IAPManager.Instance.Initialized)
                    {
                        SetBonusesItems();
                        // Runs right after the chain is started, without waiting for any of its
                        // responses.
                        InitAdColony();
                    }
                    else
                    {
                        PopupManager.CloseSystemPopup();

                        if(!User.Coins.Equals(0))
                        {
                            TopBar.Instance.ShowBlink();    
                        }
                    }
                });
            },
            (exception) =>
            {
                Loom.DispatchToMainThread(()=> 
                {
                    // A user-data failure goes to InitSessionToken rather than to the reconnect
                    // prompt used by the catalogue chain.
                    InitSessionToken();
                });
            }
        );

        
    }

    void InitAdColony()
    {
        // If the tagged object or its controller component is missing, nothing is enabled and no
        // error is raised.
        GameObject AdColonyControllerObject = GameObject.FindGameObjectWithTag(Tags.AdColonyController.ToString());
        if(AdColonyControllerObject != null)
        {
            //enable features for adType AdColony Popups
            AdColonyPlayV4VCController aco_controller = AdColonyControllerObject.GetComponent<AdColonyPlayV4VCController>();
            if(aco_controller != null)
            {
                aco_controller.enabled = true;
            }
        }
    }
    
    /// <summary>
    /// First step of the catalogue chain. BonusesItem is replaced only when Start is non-zero,
    /// otherwise the previous value stays, and the chain goes on to the cashbox items either way.
    /// </summary>
    public void SetBonusesItems()
    {
        BonusesHadler handler = new BonusesHadler(new EmptyRequest());

        handler.AddOkListener(
            response =>
            {
                Loom.DispatchToMainThread(()=>
                {
                    if (response.BonusesItem.Start != 0 )
                    {
                        SessionData.Instance.BonusesItem = response.BonusesItem;
                    }
                    
                    SetCashboxItems();
                });
            }
        );

        handler.AddErrorListener(
            exception => 
            {
                Loom.DispatchToMainThread(()=>
                {
                    ShowReconnectPopup();
                });
            }
        );

        handler.DoRequest();
    }

    /// <summary>
    /// Second step. Each item is copied with its ProductId prefixed by IapPrefix; for example
    /// prefix "p." and id "coins_1" give "p.coins_1". An empty response leaves the previous
    /// CashboxItemsList in place.
    /// </summary>
    public void SetCashboxItems()
    {
        CashboxItemsHandler handler = new CashboxItemsHandler(new EmptyRequest());

        handler.AddOkListener(
            response =>
            {
                Loom.DispatchToMainThread(()=>
                {
                    if(response.CashboxItems.Items.Count > 0)
                    {
                        List<CashboxItem> list = new List<CashboxItem>();
                        foreach (CashboxItem item in response.CashboxItems.Items)
                        {
                            CashboxItem newItem = new CashboxItem();

                            newItem.Status = item.Status;
                            newItem.ProductId = SessionData.Instance.IapPrefix + item.ProductId;
                            newItem.Price = item.Price;
                            newItem.Points = item.Points;
                            newItem.Bonus = item.Bonus;
                            newItem.StatusPoints = item.StatusPoints;
                            newItem.BestOffer = item.BestOffer;
                            newItem.PopularOffer = item.PopularOffer;
                            newItem.DefaultOffer = item.DefaultOffer;

                            list.Add(newItem);
                        }

                        SessionData.Instance.CashboxItemsList = list;
                    }

                    SetBonusCashboxItems();
                });
            }
        );

        handler.AddErrorListener(
            exception => 
            {
                Loom.DispatchToMainThread(()=>
                {
                    ShowReconnectPopup();
                });
            }
        );

        handler.DoRequest();
    }

    /// <summary>
    /// Third step: same copy and prefixing as the cashbox items, stored in BonusCashboxItemsList.
    /// An empty response keeps the previous list.
    /// </summary>
    public void SetBonusCashboxItems()
    {
        BonusCashboxItemsHandler handler = new BonusCashboxItemsHandler(new EmptyRequest());

        handler.AddOkListener(
            response =>
            {
                Loom.DispatchToMainThread(()=>
                {
                    if(response.BonusCashboxItems.Items.Count > 0)
                    {
                        List<CashboxItem> list = new List<CashboxItem>();
                        foreach (CashboxItem item in response.BonusCashboxItems.Items)
                        {
                            CashboxItem newItem = new CashboxItem();

                            newItem.Status = item.Status;
                            newItem.ProductId = SessionData.Instance.IapPrefix + item.ProductId;
                            newItem.Price = item.Price;
                            newItem.Points = item.Points;
                            newItem.Bonus = item.Bonus;
                            newItem.StatusPoints = item.StatusPoints;
                            newItem.BestOffer = item.BestOffer;
                            newItem.PopularOffer = item.PopularOffer;
                            newItem.DefaultOffer = item.DefaultOffer;

                            list.Add(newItem);
                        }

                        SessionData.Instance.BonusCashboxItemsList = list;
                    }

                    SetSpecialOfferItems();
                });
            }
        );

        handler.AddErrorListener(
            exception => 
            {
                Loom.DispatchToMainThread(()=>
                {
                    ShowReconnectPopup();
                });
            }
        );

        handler.DoRequest();
    }

    /// <summary>
    /// Last step. The offer list is replaced only when it is non-empty, but Duration is always
    /// stored. Popups are opened before billing is initialized.
    /// </summary>
    public void SetSpecialOfferItems()
    {
        SpecialOfferHandler handler = new SpecialOfferHandler(new EmptyRequest());

        handler.AddOkListener(
            response =>
            {
                Loom.DispatchToMainThread(()=>
                {
                    List<SpecialOfferItem> list = new List<SpecialOfferItem>();

                    if (response.SpecialOfferItemsList.Items.Count > 0)
                    {
                        foreach (SpecialOfferItem item in response.SpecialOfferItemsList.Items)
                        {
                            SpecialOfferItem newItem = new SpecialOfferItem();
                            newItem.ProductId = SessionData.Instance.IapPrefix + item.ProductId;
                            newItem.Price = item.Price;
                            newItem.OldPrice = item.OldPrice;
                            newItem.Points = item.Points;

                            list.Add(newItem);
                        }

                        SessionData.Instance.SpecialOfferItemsList = list;
                    }

                    SessionData.Instance.SpecialOfferDuration = response.Duration;

                    ShowPopupAfterReceivingData();
                    InitializeBilling();
                });
            }
        );

        handler.AddErrorListener(
            exception => 
            {
                Loom.DispatchToMainThread(()=>
                {
                    ShowReconnectPopup();
                });
            }
        );

        handler.DoRequest();
    }

    /// <summary>
    /// Each check decides for itself, so several popups can open in one pass. They open in this
    /// call order.
    /// </summary>
    void ShowPopupAfterReceivingData()
    {
        PopupManager.CloseSystemPopup();
        ShowStatusUpdateInfoPopup();
        ShowFollowGroupPopup();
        ShowAuthorizationPopup();
        ShowRatingOrGPlusPopup();
        ShowAllowNotificationPopup();
        ShowWelcomePopup();
    }
    
    /// <summary>
    /// Opens only while notifications are off and the setting was never changed, and when it was
    /// never shown (stored 0) or at least 3 launches have passed. For example, stored 7 and launch
    /// 10 give 3, so it opens and 10 is stored.
    /// </summary>
    void ShowAllowNotificationPopup()
    {
        if(!SessionData.Instance.IsShowNotification && !SessionData.Instance.IsNotificationSettingChanged)
        {
            long BonusLastShowCount = GamePrefs.GetLong("BonusLastShowCount");

            if((CountLaunch - BonusLastShowCount >= 3) || BonusLastShowCount == 0)
            {
                PopupManager.Open(ClientPopup.EnableNotification.ToString());
                GamePrefs.Add("BonusLastShowCount", CountLaunch);
            }
        }
    }

    void ShowStatusUpdateInfoPopup()
    {
        bool isStatusInfoPopupShowed = GamePrefs.GetBool("isStatusInfoPopupShowed");
        long statusesInfoLastShowCount = GamePrefs.GetLong("statusesInfoLastShowCount");

        // Needs level 20 or more and exactly 29 launches since the stored mark; for example, mark
        // 40 and launch 69 open it and store 69.
        if(!isStatusInfoPopupShowed && User.Level >= 20 && CountLaunch - statusesInfoLastShowCount == 29)
        {
            PopupManager.Open(ClientPopup.StatusUpdateInfo.ToString());
            GamePrefs.Add("statusesInfoLastShowCount", CountLaunch);
        }
        else if(User.Level >= 20 && CountLaunch - statusesInfoLastShowCount > 29)
        {
            GamePrefs.Add("statusesInfoLastShowCount", CountLaunch);
        }
    }
    
    void ShowWelcomePopup()
    {
        string buildVersion = GamePrefs.GetString("buildVersion");
        string buildDefVarsVersion = GamePrefs.GetString("buildDefVarsVersion");

        // buildVersion is rewritten with buildDefVarsVersion, so a welcome popup opens once per
        // change of that value.
        if(!buildVersion.Equals(buildDefVarsVersion))
        {
            GamePrefs.Add("buildVersion", buildDefVarsVersion);

            bool firstReg = GamePrefs.GetBool("firstRegistration");
            // The firstRegistration flag picks the first-registration welcome and is cleared, so
            // later version changes show the normal welcome.
            if(firstReg)
            {
                PopupManager.Open(ClientPopup.FirstRegisterWelcome.ToString());
                GamePrefs.Add("firstRegistration", false);
            }
            else
            {
                PopupManager.Open(ClientPopup.Welcome.ToString());
            }
        }
    }

    void ShowFollowGroupPopup()
    {
        long followGroupLastShowCount = GamePrefs.GetLong("followGroupLastShowCount");

        // Needs level 10 or more, exactly 15 launches since the stored mark, and neither follow
        // bonus obtained; the mark is written only when the popup opens.
        if(User.Level >= 10 && CountLaunch - followGroupLastShowCount == 15
            && !SessionData.Instance.IsVkFollowBonusObtained && !SessionData.Instance.IsOkFollowBonusObtained)
        {
            PopupManager.Open(ClientPopup.FollowGroup.ToString());
            GamePrefs.Add("followGroupLastShowCount", CountLaunch);
        }
    }

    void ShowAuthorizationPopup()
    {
        long authorizationPopupShowCount = GamePrefs.GetLong("authorizationPopupShowCount");
        // The interval is 3 until the popup has been shown once, and 10 after that.
        int authorizationPopupShowInterval = GamePrefs.GetInt("authorizationPopupShowInterval", 3);
        bool isSessionValid = SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI);
        bool isFirstLoggedInSocialNetwork = GamePrefs.GetBool("isFirstLoggedInSocialNetwork");
        
        // With a valid session, the profile is bound only if "ok" is missing from
        // MergedReferences. The group check runs on every pass.
        if(isSessionValid)
        {
            if(!User.MergedReferences.Contains("ok"))
            {
                ServerHelper.BindSocialProfile(Provider.ODNOKLASSNIKI);
            }
            ServerHelper.CheckUserJoinedGroup();

            if(!isFirstLoggedInSocialNetwork)
            {
                GamePrefs.Add("isFirstLoggedInSocialNetwork", true);
                // Also updated locally so the check below already sees it in this call.
                isFirstLoggedInSocialNetwork = true;
            }
        }
        
        // Opens only without a valid session, with no social login ever recorded, and exactly
        // interval launches after the mark; for example, mark 0, interval 3 and launch 3 open it,
        // and the next chance is launch 13.
        if(!isSessionValid && !isFirstLoggedInSocialNetwork && CountLaunch - authorizationPopupShowCount == authorizationPopupShowInterval)
        {
            GamePrefs.Add("authorizationPopupShowInterval", 10);
            GamePrefs.Add("authorizationPopupShowCount", CountLaunch);
            PopupManager.Open(ClientPopup.Authorization.ToString());
        }
    }

    void ShowRatingOrGPlusPopup()
    {
        bool ratingSuccess = GamePrefs.GetBool("ratingSuccess");
        bool isGooglePlusBonusObtained = SessionData.Instance.IsGooglePlusBonusObtained;
        long ratingLastShowCount = GamePrefs.GetLong("ratingLastShowCount");

        // At level 5 or more and exactly 5 launches after the mark, the rate popup opens if rating
        // has not succeeded, and otherwise the Google Plus popup opens if its bonus is not
        // obtained. The mark is updated in both cases.
        if(User.Level >= 5 && CountLaunch - ratingLastShowCount == 5)
        {
            if(!ratingSuccess)
            {
                PopupManager.Open(ClientPopup.RateUs.ToString());
            }

            if(ratingSuccess && !isGooglePlusBonusObtained)
            {
                PopupManager.Open(ClientPopup.GooglePlusRate.ToString());
            }

            GamePrefs.Add("ratingLastShowCount", CountLaunch);
        }
        else if(User.Level < 5 || CountLaunch - ratingLastShowCount > 10)
        {
            GamePrefs.Add("ratingLastShowCount", CountLaunch);
        }
    }

    /// <summary>
    /// Collects the product ids, which already carry the prefix, from the three catalogue lists and
    /// skips any that are null or empty. IAP is initialized and the bundle version sent only when
    /// at least one id was found and IAP is not yet initialized.
    /// </summary>
    void InitializeBilling()
    {
        List<string> list = new List<string>();

        SessionData sessionData = SessionData.Instance;
        if(sessionData.CashboxItemsList != null && sessionData.CashboxItemsList.Count > 0)
        {
            foreach (CashboxItem item in sessionData.CashboxItemsList)
            {
                list.Add(item.ProductId);
            }
        }

        if(sessionData.BonusCashboxItemsList != null && sessionData.BonusCashboxItemsList.Count > 0)
        {
            foreach (CashboxItem item in sessionData.BonusCashboxItemsList)
            {
                list.Add(item.ProductId);
            }
        }

        if(sessionData.SpecialOfferItemsList != null && sessionData.SpecialOfferItemsList.Count > 0)
        {
            foreach (SpecialOfferItem item in sessionData.SpecialOfferItemsList)
            {
                list.Add(item.ProductId);
            }
        }

        if(list != null && list.Count > 0)
        {
            LogUtil.D(this, "Initialize IAP");
            if(!IAPManager.Instance.Initialized)
            {
                IAPManager.Instance.Initialize(list);
                ServerHelper.UpdateBundleVersion();
            }
        }
    }

    private void ShowReconnectPopup()
    {
        // Retry reloads user data and restarts the chain only while IAP is not initialized. A
        // failure during retry shows the prompt again.
        NativeDialogs.Instance.ShowMessageBox(string.Empty, "Возникли проблемы при обращении к серверу", new string[] { "Повторить" }, false, buttonText => 
            {
                ServerHelper.GetUserData(
                    (response) =>
                    {
                        Loom.DispatchToMainThread(()=> 
                        {
                            // Unlike Init, the retry path only sets the cumulative bonus: it does
                            // not schedule the notification or refresh the gifts count.
                            CumulativeBonus.Instance.SetCumulativeBonus(response.Step, response.RemainingTime, response.Reward);
                            if(!IAPManager.Instance.Initialized)
                            {
                                SetBonusesItems();
                            }
                        });
                    },
                    (exception) => ShowReconnectPopup()
                );
            });
    }
}
