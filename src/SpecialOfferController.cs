/*
 * Drives the limited-time coin offer. Using persisted GamePrefs counters, dates and flags, it
 * decides whether a bankrupt or not-enough-money event shows the offer or the plain popup. It also
 * stores the offer end time and adds a sale button to the top bar. Instance holds this
 * controller's GameObject, so static code and other controllers reach its methods through
 * BroadcastMessage. IsShowSpecialOfferOnNextScene carries a visible offer into later scenes, where
 * Update adds the button again once a "TopBar" object is found.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Server;
using UnitySlot;
using UnityEngine;
using DateUtil = UnitySlot.DateUtil;

/// <summary>
/// Контроллер для управления предложением ограниченного по времени
/// </summary>
public class SpecialOfferController : MonoBehaviour
{
    /// <summary>
    /// Deprecated!
    /// </summary>
    public bool isShowOffer;
    public bool isReset;
    public int LimitedOfferTimeCoefficient = 1000;
    /// <summary>
    /// Local position given to the sale button under the top bar container.
    /// </summary>
    public Vector2 funSaleTopBarPrefabPosition = new Vector2(0, 82);

    private GameObject funSaleTopBarPrefab;
    private GameObject funSalePrefabLink;

    private long EndTime;

    private GameObject FunTopBarContainer;

    private bool isShowedSaleButton;

    private GameObject GameContainer;
    
    /// <summary>
    /// This field is static, so the not-enough-money popup appears only on the first call after the
    /// class is loaded.
    /// </summary>
    private static bool isShowNotEnoughPopup = true;

    public static GameObject Instance
    {
        get;
        set;
    }

    private void Awake()
    {
        Instance = gameObject;
        
        // Debug switch that clears the stored offer flags, counters and dates at startup.
        if (isReset)
        {
            ResetAllValue();
        }
    }

    private void Update()
    {
        if (Instance == null)
        {
            Instance = gameObject;
        }

        // The top bar is looked up by tag on every frame until one exists.
        if (FunTopBarContainer == null)
        {
            FunTopBarContainer = GameObject.FindGameObjectWithTag("TopBar");
        }

        // isShowedSaleButton belongs to each instance, so a controller in a new scene adds the
        // button once the top bar is found, and does not add it again.
        if (SessionData.Instance.IsShowSpecialOfferOnNextScene && !isShowedSaleButton && FunTopBarContainer)
        {
            ShowSaleButton();
        }
    }

    /// <summary>
    /// When resetTimer is true, the end time becomes the current time plus SpecialOfferDuration,
    /// stored under the key that SpecialOfferContentController reads at Start. When notifications
    /// are on, a notification is scheduled for the same duration.
    /// </summary>
    public void ShowLimitedOfferPopup(bool resetTimer)
    {
        if (resetTimer)
        {
            GamePrefs.Add("funLimitedOfferEnd",
                UnitySlot.DateUtil.currentTimeMillis() + SessionData.Instance.SpecialOfferDuration);
        }
        
        ShowSaleButton();
        PopupManager.Open("SpecialOffer");
        SessionData.Instance.IsShowSpecialOfferOnNextScene = true;
        
        if (SessionData.Instance.IsShowNotification)
        {
            NotificationCenter.Instance.ScheduleFunSpecial(SessionData.Instance.SpecialOfferDuration);
        }
    }

    private void ShowSaleButton()
    {
        isShowedSaleButton = true;
        if (funSaleTopBarPrefab == null)
        {
            funSaleTopBarPrefab = Resources.Load("Prefabs/Common/Sale") as GameObject;
        }

        // A shown button is replaced, so the link keeps the one HideLimitedOfferPopup destroys.
        NGUITools.Destroy(funSalePrefabLink);
        funSalePrefabLink = NGUITools.AddChild(FunTopBarContainer, funSaleTopBarPrefab);
        funSalePrefabLink.transform.localPosition = funSaleTopBarPrefabPosition;
        
        ChangeGameContainerCollider(true);
    }
  
    public void HideLimitedOfferPopup()
    {
        NGUITools.Destroy(funSalePrefabLink);
        PopupManager.Close("SpecialOffer");
        SessionData.Instance.IsShowSpecialOfferOnNextScene = false;
        
        ChangeGameContainerCollider(false);
    }

    /// <summary>
    /// Applies only in the "slotMenu" scene. While the offer shows, the collider is 640 by 380 and
    /// its centre is shifted 36 units down; otherwise it is 640 by 450 and centred.
    /// </summary>
    private void ChangeGameContainerCollider(bool showOffer)
    {
        if(Application.loadedLevelName == "slotMenu")
        {
            LogUtil.D(this, "Is slot menu => " + true);
            if (GameContainer == null)
            {
                GameContainer = GameObject.FindGameObjectWithTag("[SM]GameContainer");
            }
            LogUtil.D(this, "Game container => " + GameContainer);
            if (GameContainer != null)
            {
                var bc = GameContainer.GetComponent<BoxCollider>();
                LogUtil.D(this, "Game container collider => " + bc);
                if (bc != null)
                {   
                    bc.center = showOffer ? new Vector3(0, -36, 0) : Vector3.zero;
                    bc.size = new Vector3(640, showOffer ? 380 : 450, 0);
                }
            }
        }
    }

    /// <summary>
    /// Opens the offer with a fresh timer when it is allowed, or the bankrupt popup otherwise. A
    /// bankrupt show is counted in either case.
    /// </summary>
    public static void ShowBankruptPopup(bool isShowOfferIfNeed)
    {
        // IsShowLimitedOffer updates stored state, so it is asked only when the offer may show.
        if (isShowOfferIfNeed && IsShowLimitedOffer(true))
        {
            Instance.BroadcastMessage("ShowLimitedOfferPopup", true);
        }
        else
        {
            PopupManager.Open("Bankrupt");
        }

        IncreaseBankruptShowCount();
    }

    /// <summary>
    /// Returns true only when a popup was shown. It branches like the bankrupt case and also raises
    /// the bankrupt counter.
    /// </summary>
    public static bool ShowNotEnoughMoneyPopup()
    {
        bool result = false;
        
        if (isShowNotEnoughPopup)
        {
            if (IsShowLimitedOffer(true))
            {
                Instance.BroadcastMessage("ShowLimitedOfferPopup", true);
            }
            else
            {
                PopupManager.Open("NotEnoughMoney");
            }

            IncreaseBankruptShowCount();
            isShowNotEnoughPopup = false;
            result = true;
        }

        return result;
    }

    /// <summary>
    /// Пробовал ли игрок купить коины
    /// </summary>
    /// <returns>
    /// true - не пробовал купить коины, показываем предложение
    /// false - пробовал купить коины
    /// </returns>
    public static bool IsShowLimitedOffer(bool forBankruptCase)
    {
        bool isShow = false;

        bool isLevelRequired = User.Level >= 5;
        bool isVisitBilling = GamePrefs.GetBool("funBillingVisit");
        bool isDidDeposit = GamePrefs.GetBool("funDidDeposit");
        bool isHasOffer = getSpecialOfferItems() != null;

        LogUtil.D("isLevelRequired: "+ isLevelRequired + " | isVisitBilling: "+isVisitBilling + " | isDidDeposit: "+isDidDeposit + " | isHasOffer: "+isHasOffer);

        // The offer needs level 5 or higher, a recorded billing visit, no deposit, and at least
        // one offer item above the cumulative bonus.
        if (isLevelRequired && isVisitBilling && !isDidDeposit && isHasOffer)
        {   
            int bankruptShowCount = GamePrefs.GetInt("funBankruptShowCount", 0);
            int billingShowCount = GamePrefs.GetInt("funBillingShowCount", 0);
            int billingPeriodDays = DateUtil.daysBetweenWithCurrentDay("funBillingLastDayShowOffer");
            int bankruptPeriodDays = DateUtil.daysBetweenWithCurrentDay("funBankruptLastDayShowOffer");
            // Billing offers pass only when the day value is -1 or 1 and above; a value of 0
            // blocks them.
            bool showBillingOffers = billingPeriodDays == -1 || (billingPeriodDays != 0 && billingPeriodDays >= 1);

            LogUtil.D("bankruptDays: "+ bankruptPeriodDays + " | showBillingOffers: "+showBillingOffers);

            // Example for the bankrupt case: with both day values at 1 and a bankrupt count of 2,
            // the bankrupt date is stamped with the current time and true is returned. A count of
            // 1 returns false.
            if (bankruptPeriodDays != 0 && showBillingOffers)
            {   
                if (forBankruptCase && bankruptShowCount > 1)
                {
                    GamePrefs.Add("funBankruptLastDayShowOffer", DateUtil.currentTimeMillis());
                    isShow = true;
                }
                else if (!forBankruptCase && billingShowCount > 1)
                {
                    GamePrefs.Add("funBillingLastDayShowOffer", DateUtil.currentTimeMillis());
                    isShow = true;
                }
            }
        }

        // This runs on every call, whether or not the offer is shown.
        ResetBankruptBillingShowCount();
        
        return isShow;
    }

    /// <summary>
    /// Сбрасываем счётчики показа. Если прошёл 1 день - 
    /// обнуляем только соответствующий кейсу счётчик
    /// </summary>
    private static void ResetBankruptBillingShowCount()
    {
        int bankruptShowCount = GamePrefs.GetInt("funBankruptShowCount", 0);
        int billingShowCount = GamePrefs.GetInt("funBillingShowCount", 0);
        int bankruptPeriodDays = DateUtil.daysBetweenWithCurrentDay("funBankruptLastDayShowOffer");
        int billingPeriodDays = DateUtil.daysBetweenWithCurrentDay("funBillingLastDayShowOffer");

        // A counter above 2 goes back to 0 only when daysBetweenWithCurrentDay returns 0 for that
        // counter's date key.
        if (bankruptPeriodDays == 0 && bankruptShowCount > 2)
        {
            GamePrefs.Add("funBankruptShowCount", 0);
        }

        if (billingPeriodDays == 0 && billingShowCount > 2)
        {
            GamePrefs.Add("funBillingShowCount", 0);
        }

        LogUtil.D("resetBankruptBillingShowCount() | bankruptDays: "+bankruptPeriodDays + " | billingDays: "+billingPeriodDays);
    }

    public static void IncreaseBankruptShowCount()
    {
        int bankruptShowCount = GamePrefs.GetInt("funBankruptShowCount", 0);
        GamePrefs.Add("funBankruptShowCount", bankruptShowCount + 1);
    }

    public static void IncreaseBillingShowCount()
    {
        int billingShowCount = GamePrefs.GetInt("funBillingShowCount", 0) + 1;
        GamePrefs.Add("funBillingShowCount", billingShowCount);

        // The first billing show also sets funBillingVisit, which IsShowLimitedOffer requires.
        if (billingShowCount == 1)
        {
            GamePrefs.Add("funBillingVisit", true);    
        }
    }

    /// <summary>
    /// Sorts the shared SessionData list in place by Points and keeps the items whose Points exceed
    /// funCumulativeBonus. It returns null instead of an empty array, so null means there is no
    /// offer. Example: a bonus of 500 with Points 1000, 200 and 500 gives [1000].
    /// </summary>
    public static SpecialOfferItem[] getSpecialOfferItems()
    {
        // Близжайшая покупка для сортировки
        int closestPurchase = GamePrefs.GetInt("funCumulativeBonus", 0);

        var purchasesToShow = new List<SpecialOfferItem>();
        
        // Сортируем предложения по возрастанию
        if (SessionData.Instance.SpecialOfferItemsList != null)
        {
            SessionData.Instance.SpecialOfferItemsList.Sort(SortByPoints);

            foreach (SpecialOfferItem s in SessionData.Instance.SpecialOfferItemsList)
            {
                if (s.Points > closestPurchase)
                {
                    purchasesToShow.Add(s);
                }
            }
        }

        return purchasesToShow.Count > 0 ? purchasesToShow.ToArray() : null;
    }

    /// <summary>
    /// Сравнивает предложения по количеству коинов
    /// </summary>
    private static int SortByPoints(SpecialOfferItem si1, SpecialOfferItem si2)
    {
        return si1.Points.CompareTo(si2.Points);
    }


    /* FOR DEBUG */
    public void ResetAllValue()
    {
        GamePrefs.Add("funBillingVisit", false);
        GamePrefs.Add("funDidDeposit", false);
        GamePrefs.Add("funBankruptShowCount", 0);
        GamePrefs.Add("funBillingShowCount", 0);
        GamePrefs.Add("funBillingLastDayShowOffer", (long)0);
        GamePrefs.Add("funBankruptLastDayShowOffer", (long)0);
        GamePrefs.Add("funLastOfferItemCalcDay", 0);
    }
}
