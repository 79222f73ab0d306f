using System;
using Device;
using UnityEngine;

/// <summary>
/// The game's local notifications on the phone: one per cumulative bonus step when it is ready
/// (ids 1 to 5) and one for the end of the special offer (id 11, reported as PUSH_SO).
/// </summary>
public class NotificationCenter
{
    private const int SPECIAL_OFFER_ID = 11;

    private static NotificationCenter _instance;

    public static NotificationCenter Instance
    {
        get { return _instance ?? (_instance = new NotificationCenter()); }
    }

    /// <summary>
    /// Push registration is needed on iOS only; here it is logged with the OneSignal id.
    /// </summary>
    public void InitForIOS(string oneSignalId)
    {
        Debug.Log("Notifications: push id " + oneSignalId);
    }

    public void ScheduleFunCumulative(long seconds, long step)
    {
        Phone.Schedule((int)step, DateTime.Now.AddSeconds(seconds), "Бонус готов!", "Заберите свой бонус в клубе.");
    }

    /// <summary>
    /// The offer's end, given as the offer's duration in milliseconds.
    /// </summary>
    public void ScheduleFunSpecial(long milliseconds)
    {
        Phone.Schedule(SPECIAL_OFFER_ID, DateTime.Now.AddMilliseconds(milliseconds), "Специальное предложение", "Успейте купить монеты со скидкой!");
    }

    public void CancelFunSpecial()
    {
        Phone.Cancel(SPECIAL_OFFER_ID);
    }

    public void RemoveAllNotification()
    {
        Phone.CancelAll();
    }

    public void OpenApplicationSetting()
    {
        Phone.OpenAppSettings();
    }
}
