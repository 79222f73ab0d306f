/*
 * Fills the limited-time offer window. At Start it reads the stored offer end time, picks the
 * offer item for this player, and shows the item's coins and price. After that it refreshes the
 * hours, minutes and seconds countdown about once a second. When the time runs out or a deposit is
 * recorded, it asks the SpecialOfferController object to hide the popup. Buy uses the item chosen
 * at Start.
 */
using System;
using System.Linq;
using Core.Server;
using UnityEngine;
using UnitySlot;
using DateUtil = UnitySlot.DateUtil;

/// <summary>
/// Контроллер окна предложения на ограниченное время
/// </summary>
public class SpecialOfferContentController : MonoBehaviour
{
    public UILabel HoursLabel;
    public UILabel MinutesLabel;
    public UILabel SecondsLabel;
    public UILabel CoinsLabel;
    public UILabel NewPriceLabel;

    private long EndTime;
    private float delayTime;
    private SpecialOfferItem item;

    void Start()
    {
        EndTime = GamePrefs.GetLong("funLimitedOfferEnd", 0);

        // Unity objects convert to bool as "exists", so the offer lookup runs only when a coin
        // label or a price label is assigned.
        if (CoinsLabel || NewPriceLabel)
        {
            item = findLimitedOffer();

            if (item != null)
            {
                if (CoinsLabel)
                {
                    CoinsLabel.text = item.Points.ToString();
                }

                if (NewPriceLabel)
                {
                    // The price is taken from the purchase catalogue, keyed by the item's product
                    // ID.
                    NewPriceLabel.text = SessionData.Instance.AllPurchaseItems[item.ProductId].formattedPrice;
                }
            }

            SetTime();  
        }
    }

    void Update()
    {
        // delayTime starts at 0 and then holds the time of the last tick, so SetTime runs at most
        // once a second.
        if (Time.time - delayTime >= 1f)
        {
            delayTime = Time.time;
            SetTime();
        }
    }

    private void SetTime()
    {
        long startTime = UnitySlot.DateUtil.currentTimeMillis();

        if (EndTime > startTime && !GamePrefs.GetBool("funDidDeposit"))
        {
            // Hours leaves out whole days. For example, 3,723,000 ms left shows 01:02:03, while 25
            // hours left shows 01 in the hours label.
            TimeSpan span = TimeSpan.FromMilliseconds(EndTime - startTime);
            string hours = string.Format("{0:00}", span.Hours);
            string minutes = string.Format("{0:00}", span.Minutes);
            string seconds = string.Format("{0:00}", span.Seconds);

            if (HoursLabel)
            {
                HoursLabel.text = hours;
            }

            if (MinutesLabel)
            {
                MinutesLabel.text = minutes;
            }

            if (SecondsLabel)
            {
                SecondsLabel.text = seconds;
            }
        }
        else
        {
            // The message goes out through BroadcastMessage on the GameObject held in
            // SpecialOfferController.Instance.
            SpecialOfferController.Instance.BroadcastMessage("HideLimitedOfferPopup");
        }
    }

    /// <summary>
    /// Находит позицию для ограниченного предложения.
    /// </summary>
    /// <returns>The limited offer.</returns>
    public static SpecialOfferItem findLimitedOffer()
    {
        // The items come sorted by Points in ascending order. Distance to the bets sum is
        // therefore treated as falling and then rising, and a binary search finds the closest
        // item.
        SpecialOfferItem[] itemsArray = SpecialOfferController.getSpecialOfferItems();

        if (itemsArray != null)
        {
            int currentBetsSum = BetsList.sumSavedBets();
            int lastCalcDay = GamePrefs.GetInt("funLastOfferItemCalcDay", 0);
            int currentDay = DateTime.Now.DayOfYear;
            int index;
            
            // The choice is cached per day of the year. It is recomputed on a new day or when the
            // stored index no longer fits the array.
            if (lastCalcDay != currentDay || GamePrefs.GetInt("funOfferItemIndex", 0) >= itemsArray.Length)
            {
                var low = 0;
                var high = itemsArray.Count() - 1;

                if (high < 0)
                {
                    return itemsArray[0];
                }

                while (low < high)
                {
                    var mid = (low + high) / 2;
                    var d1 = Math.Abs(itemsArray[mid].Points - currentBetsSum);
                    var d2 = Math.Abs(itemsArray[mid + 1].Points - currentBetsSum);
                    
                    // Ties move right, toward the larger item. Example: Points 100, 500 and 1000
                    // with a sum of 600. At mid 1, d1 is 100 and d2 is 400, so high becomes 1. At
                    // mid 0, d1 is 500 and d2 is 100, so low becomes 1, giving index 1.
                    if (d2 <= d1)
                    {
                        low = mid + 1;
                    }
                    else
                    {
                        high = mid;
                    }
                    
                    LogUtil.D("d1: "+ d1 + " | d2: "+ d2 + " | mid: "+mid + " | low: "+low + " | high: "+high);
                }

                index = high;
                GamePrefs.Add("funOfferItemIndex", high);
                GamePrefs.Add("funLastOfferItemCalcDay", currentDay);
            }
            else
            {
                index = GamePrefs.GetInt("funOfferItemIndex", 0);
            }
            
            LogUtil.D("lastBetsSum: "+ currentBetsSum 
                      + " | resultIndex: " + index 
                      + " | lastCalcDay: " + lastCalcDay 
                      + " | currentDay: " + currentDay);
            
            return itemsArray[index];
        }

        return null;
    }

    public void Buy()
    {
        if (SessionData.Instance.IsBillingSupported)
        {
            PopupManager.OpenSystemPopup();
            // The system popup opens first, and the store purchase is called later through
            // WaitAndInvoke.
            StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
            {
                LogUtil.D(this, "TRY BUY: "+item.ProductId);
                Slots.Util.Singleton<Slots.Billing.IAPManager>.Instance.Buy(item.ProductId);
            }));
        }
        else
        {
            UnitySlot.PhoneUtils.ShowToast("Покупки не доступный в данный момент. Попробуйте позже.", false);
        }
    }
}
