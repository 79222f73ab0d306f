/*
 * Shows the pending gift count on a tab. It checks SessionData.GiftsSum every frame and redraws
 * only when it differs from the shown value. A count of zero or less shows the default label;
 * otherwise the icon shows the count, capped at 999.
 */
using Core.Server;
using UnityEngine;

public class GetGiftsTab : MonoBehaviour 
{
    public GameObject DefaultLabel;
    public GameObject GiftsSumIcon;
    public UILabel GiftsSumLabel;

    private int GiftsSum = 0;

    void Start()
    {
        SetGiftsSumLabel();
    }

    void Update()
    {
        if(GiftsSum != SessionData.Instance.GiftsSum)
        {
            SetGiftsSumLabel();
        }
    }

    void SetGiftsSumLabel()
    {
        SetLocalGiftSum();

        if(GiftsSum <= 0)
        {
            DefaultLabel.SetActive(true);
            GiftsSumIcon.SetActive(false);
        }
        else
        {
            DefaultLabel.SetActive(false);
            GiftsSumIcon.SetActive(true);
            GiftsSumLabel.text = GiftsSum.ToString();
        }
    }

    void SetLocalGiftSum()
    {
        GiftsSum = SessionData.Instance.GiftsSum;

        if(GiftsSum > 999)
        {
            GiftsSum = 999;
        }
    }
}
