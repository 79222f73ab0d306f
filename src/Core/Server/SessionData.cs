/*
 * Holds the app's session state in one lazily created shared instance, reached through Instance.
 * Most properties come in two kinds: some call GamePrefs under a fixed string key on every get and
 * set, so they survive a restart, while plain auto-properties live only in memory for the current
 * run. The constructor loads a default slot list once from the "variables" file. DownloadSlots and
 * SetSlotInfoState together write download flags into the persisted slot list around an
 * AsyncHttpClient download. GetPrice looks a product's price up across the three persisted product
 * lists.
 */
using System;
using System.Collections.Generic;
using Slots.Billing;
using UnityEngine;
using UnitySlot;

namespace Core.Server
{
    public class SessionData
    {
        /// <summary>
        /// Private, so Instance is the only way to get an object; DefaultSlotList is filled here
        /// once and is not reloaded later.
        /// </summary>
        private SessionData()
        {
            DefaultSlotList = GetDefaultSlotList();
        }

        private static SessionData _instance;

        /// <summary>
        /// The object is created on the first read of Instance, so the "variables" file in the
        /// constructor is read at that moment rather than at startup.
        /// </summary>
        public static SessionData Instance
        {
            get
            {
                if (_instance == null) _instance = new SessionData();

                return _instance;
            }
        }

        /// <summary>
        /// Returns this fixed value whatever platform the code runs on.
        /// </summary>
        public string UserAgentHeaderVal
        {
            get { return "android"; }
        }

        public string IapPrefix
        {
            get { return string.Empty; }
        }


        /// <summary>
        /// A missing key reads as true, so music is on by default; the same default holds for
        /// IsPlaySound, IsAutoplay and IsShowSpecialOfferOnNextScene.
        /// </summary>
        public bool IsPlayMusic
        {
            get
            {
                return GamePrefs.GetBool("isPlayMusic", true);
            }
            set
            {
                GamePrefs.Add("isPlayMusic", value);
            }
        }

        public bool IsPlaySound
        {
            get
            {
                return GamePrefs.GetBool("isPlaySound", true);
            }
            set
            {
                GamePrefs.Add("isPlaySound", value);
            }
        }

       
        /// <summary>
        /// The getter has a side effect: each read that finds notifications enabled calls
        /// InitForIOS with the stored "oneSignalID" again.
        /// </summary>
        public bool IsShowNotification
        {
            get
            {
                var notificationActive = GamePrefs.GetBool("isShowNotification", true);

                if (notificationActive)
                {
                    NotificationCenter.Instance.InitForIOS(GamePrefs.GetString("oneSignalID"));
                }

                return notificationActive;
            }
            set
            {
                // Turning notifications off also cancels the special notification and removes all
                // scheduled ones; turning them on only stores the flag, and nothing more happens
                // until the getter is read.
                GamePrefs.Add("isShowNotification", value);
                if (!value)
                {
                    NotificationCenter.Instance.CancelFunSpecial();
                    NotificationCenter.Instance.RemoveAllNotification();
                }
            }
        }

        public bool IsAutoplay
        {
            get
            {
                return GamePrefs.GetBool("isAutoplay", true);
            }
            set
            {
                GamePrefs.Add("isAutoplay", value);
            }
        }

        /// <summary>
        /// Defaults to false, so a fresh install reads as not accepted until the setter stores
        /// true.
        /// </summary>
        public bool IsApplyEula
        {
            get
            {
                return GamePrefs.GetBool("isApplyEula", false);
            }
            set
            {
                GamePrefs.Add("isApplyEula", value);
            }
        }

        public string CashedCardsList
        {
            get
            {
                return GamePrefs.GetString("CashedCardsList");
            }
            set
            {
                GamePrefs.Add("CashedCardsList", value);
            }
        }

        public string CashedPhoneNumbersList
        {
            get
            {
                return GamePrefs.GetString("CashedPhoneNumbersList");
            }
            set
            {
                GamePrefs.Add("CashedPhoneNumbersList", value);
            }
        }

        /// <summary>
        /// This and the other auto-properties are not written to GamePrefs and start at their type
        /// defaults on each run.
        /// </summary>
        public string BundleVersion { get; set; }

        public string Credential { get; set; }

        public string SessionTokenCredential { get; set; }

        /// <summary>
        /// Each get asks GamePrefs for the "slotList" entry. Code that edits a slot must assign a
        /// list back through the setter, as SetSlotInfoState does, for the change to be stored.
        /// </summary>
        public List<SlotInfo> SlotList
        {
            get
            {
                return GamePrefs.GetSlotList("slotList");
            }

            set
            {
                GamePrefs.Add("slotList", value);
            }
        }

        public long FortuneWheelReward { get; set; }

        public List<double> WheelOfFortuneItems { get; set; }

        public string NextSlotName { get; set; }

        public string SoonSlotName { get; set; }

        public bool IsLoggedIn { get; set; }

        /// <summary>
        /// GetPrice searches this list first, then BonusCashboxItemsList, then
        /// SpecialOfferItemsList.
        /// </summary>
        public List<CashboxItem> CashboxItemsList
        {
            get
            {
                return GamePrefs.GetCashboxItems("cashboxItemsList");
            }
            set
            {
                GamePrefs.Add("cashboxItemsList", value);
            }
        }

        public List<CashboxItem> BonusCashboxItemsList
        {
            get
            {
                return GamePrefs.GetCashboxItems("bonusCashboxItemsList");
            }
            set
            {
                GamePrefs.Add("bonusCashboxItemsList", value);
            }
        }

        public bool IsGameHall { get; set; }

        public bool IsAdColonyInitialized { get; set; }

        public BonusesItem BonusesItem
        {
            get
            {
                return GamePrefs.GetBonusesItem("bonusesItem");
            }
            set
            {
                GamePrefs.Add("bonusesItem", value);
            }
        }
       public List<StatusesListItem> StatusesListItem
        {
            get
            {
                return GamePrefs.GetStatusesListItem("statusesListItem");
            }
            set
            {
                GamePrefs.Add("statusesListItem", value);
            }
        }

        public bool IsBonusCashboxEnabled { get; set; }

        public bool IsPopupShowed { get; set; }

        public bool IsSlotMenuLoaded { get; set; }

        public bool IsAutoplayWasStopped { get; set; }

        public AssetBundle Bundle { get; set; }

        public InvalidSessionType InvalidSessionType { get; set; }

        /// <summary>
        /// Filled by the constructor from the "variables" file and kept apart from the persisted
        /// SlotList.
        /// </summary>
        public List<SlotInfo> DefaultSlotList { get; set; }

        public string ParentInvitePopup { get; set; }

        public string PreviousPopup { get; set; }

        public List<int> Bets { get; set; }

        public int DefaultBet { get; set; }

        public string FtpUrl { get; set; }

        public bool IsRequestSended { get; set; }

        public bool IsShowSpecialOfferOnNextScene {
            get
            {
                return GamePrefs.GetBool("isShowSpecialOfferOnNextScene", true);
            }
            set
            {
                GamePrefs.Add("isShowSpecialOfferOnNextScene", value);
            }
        }

        public List<SpecialOfferItem> SpecialOfferItemsList
        {
            get
            {
                return GamePrefs.GetSpecialOfferItems("specialOfferItemsList");
            }
            set
            {
                GamePrefs.Add("specialOfferItemsList", value);
            }
        }

        public bool IsGooglePlusBonusObtained { get; set; }

        public bool IsVkFollowBonusObtained { get; set; }

        public bool IsOkFollowBonusObtained { get; set; }

        public bool IsMmFollowBonusObtained { get; set; }

        /// <summary>
        /// Read-only here and false when the "registered" key has never been stored.
        /// </summary>
        public bool IsRegistered
        {
            get { return GamePrefs.GetBool("registered", false); }
        }

        public bool IsShowMergeAccountPopup { get; set; }

        /// <summary>
        /// Defaults to false, unlike the other offer flag above, which defaults to true.
        /// </summary>
        public bool IsShowAdColonyBeforeCumulativeBonus {
            get
            {
                return GamePrefs.GetBool("isShowAdColonyBeforeCumulativeBonus", false);
            }
            set
            {
                GamePrefs.Add("isShowAdColonyBeforeCumulativeBonus", value);
            }
        }

        public string InviteFriendsPopupActiveTab { get; set; }

        public string FriendsPopupActiveTab { get; set; }

        public string OpenAfterMergeAccountPopup { get; set; }

        public SocialType LogoutSocialType { get; set; }

        public SocialType MergeAccountSocialType { get; set; }

        public List<MintSocial.UserProfile> SocialFriendsIdList { get; set; }

        public string GiftsPopupActiveTab { get; set; }

        public int GiftsSum { get; set; }

        public List<string> FriendsIdForGiftList { get; set; }

        public long GiftReward { get; set; }

        public long SpecialOfferDuration { get; set; }

        public bool IsBillingSupported { get; set; }

        public Dictionary<string, IAPProduct> AllPurchaseItems { get; set; }

        public long TempUserLevel { get; set; }

        public long TempUserExperience { get; set; }

        public long TempUserBalance { get; set; }

        public long TempUserMinExperience { get; set; }

        public long TempUserMaxExperience { get; set; }

        public StatusType TempUserStatus { get; set; }

        public bool IsNewLevel { get; set; }

        public bool IsNewLevelAnimate { get; set; }

        public bool IsNewStatus { get; set; }

        public bool IsNewStatusAnimate { get; set; }

        public long ExpMultiplier { get; set; }

        public int NextLevelBonus { get; set; }

        public bool IsNotificationSettingChanged
        {
            get
            {
                return GamePrefs.GetBool("IsNotificationSettingChanged", false);
            }
            set
            {
                GamePrefs.Add("IsNotificationSettingChanged", value);
            }
        }

        public bool IsApplyNotification
        {
            get
            {
                return GamePrefs.GetBool("IsApplyNotification", false);
            }
            set
            {
                GamePrefs.Add("IsApplyNotification", value);
            }
        }

        private StatusData CurrentStatus;
        private StatusData PrevStatus;
        private Boolean StatusChanged;
        private Boolean LevelChanged;
        private string ReceivedBonus;
        private float ReceivedBonusReward;

        #region Methods

        /// <summary>
        /// Starts an asynchronous load of the scene named "Gamehall" and returns Unity's
        /// AsyncOperation, which the caller can yield on or poll for progress.
        /// </summary>
        public AsyncOperation LoadGamehall()
        {
            return Application.LoadLevelAsync("Gamehall");
        }

        /// <summary>
        /// Flags the slot as started but not finished, then starts the download. On success the
        /// slot is flagged as finished before loadedAction runs. On error only errorHandler runs,
        /// so the slot stays flagged as started and unfinished. Each callback is wrapped, so any of
        /// them may be null.
        /// </summary>
        public void DownloadSlots(SlotInfo slotInfo, Action<System.Net.WebException> errorHandler, Action loadedAction, System.Net.DownloadProgressChangedEventHandler downloadProgressAction)
        {
            // Runs before the request, so the stored list already shows the download as started
            // while it is in progress.
            SetSlotInfoState(slotInfo.Id, true, false);
            AsyncHttpClient.DownloadSlot(slotInfo.URL,
                            slotInfo.Id,
                            e => { if (errorHandler != null) errorHandler(e); },
                            () => { SetSlotInfoState(slotInfo.Id, true, true); if (loadedAction != null) loadedAction(); },
                            (s, e) => { if (downloadProgressAction != null) downloadProgressAction(s, e); });

        }

        /// <summary>
        /// Rebuilds the stored slot list in order and sets both flags on every item whose Id equals
        /// slotId. An item with Id "fruit" is never changed. For example, with slotId "x" and a
        /// stored list [fruit, x], only x gets the flags. If slotId is "fruit", nothing changes,
        /// but the list is still written back. A null or empty stored list is replaced by an empty
        /// list.
        /// </summary>
        private void SetSlotInfoState(string slotId, bool isStartDownLoad, bool isFinishDownload)
        {
            var newSlotlist = new List<SlotInfo>();
            // Reads through the singleton instead of this; since the constructor is private, both
            // refer to the same object.
            var slotlist = SessionData.Instance.SlotList;

            if (slotlist != null && slotlist.Count > 0)
            {
                foreach (var item in slotlist)
                {
                    if (item.Id.Equals(slotId) && !item.Id.Equals("fruit"))
                    {
                        // Let update load states
                        item.IsStartDownload = isStartDownLoad;
                        item.IsFinishDownload = isFinishDownload;
                    }

                    newSlotlist.Add(item);
                }
            }

            // The setter stores the whole list through GamePrefs; this assignment is what persists
            // the flag changes made above.
            SessionData.Instance.SlotList = newSlotlist;
        }

        /// <summary>
        /// Looks through cashbox items, then bonus cashbox items, then special offers, and returns
        /// the first item whose ProductId equals itemId. An id found in both the cashbox and the
        /// special offers gets the cashbox price. A list that is null is skipped. Each list
        /// property is read twice, once for the null check and once for the loop, so GamePrefs is
        /// queried twice per list.
        /// </summary>
        public float GetPrice(string itemId)
        {
            LogUtil.D(this, string.Format("IAPManager: Get price => [{0}]", itemId));

            if (CashboxItemsList != null)
                foreach (var item in CashboxItemsList)
                {
                    if (item.ProductId.Equals(itemId))
                    {
                        return (float)item.Price;
                    }
                }

            if (BonusCashboxItemsList != null)
                foreach (var item in BonusCashboxItemsList)
                {
                    if (item.ProductId.Equals(itemId))
                    {
                        return (float)item.Price;
                    }
                }

            if (SpecialOfferItemsList != null)
                foreach (var item in SpecialOfferItemsList)
                {
                    if (item.ProductId.Equals(itemId))
                    {
                        return (float)item.Price;
                    }
                }
            LogUtil.D(this, string.Format("IAPManager: Price for item [{0}] not found", itemId));
            // An unknown id gives 0, so callers cannot tell a missing product from one priced at
            // zero.
            return 0;
        }

        /// <summary>
        /// Deserializes the "variables" file into SlotVariables and returns its Slots. If
        /// deserialization yields null, it returns a new empty list, so the constructor always sets
        /// DefaultSlotList to that list or to Slots.
        /// </summary>
        private List<SlotInfo> GetDefaultSlotList()
        {
            var variables = JsonUtil.DeserializeFromFile<SlotVariables>("variables");

            if (variables != null)
                return variables.Slots;

            return new List<SlotInfo>();
        }
        #endregion
    }
}
