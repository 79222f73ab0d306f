/*
 * Shows the gift count badge in the game hall. It polls SessionData.GiftsSum each frame and
 * redraws on change. The container is hidden at zero or below, and the optional label shows the
 * count capped at 999.
 */
using Core.Server;
using UnityEngine;

public class GiftLabelForGamehall : MonoBehaviour 
{
    public GameObject GiftsSumContainer;
    public UILabel GiftsSumLabel;

    private int GiftsSum = 0;

    void Start()
    {
        GiftsSum = SessionData.Instance.GiftsSum;
        SetGiftsSumLabel();
    }

    void Update()
    {
        if(GiftsSum != SessionData.Instance.GiftsSum)
        {
            GiftsSum = SessionData.Instance.GiftsSum;
            SetGiftsSumLabel();
        }
    }

    void SetGiftsSumLabel()
    {
        if(GiftsSum > 0)
        {
            GiftsSumContainer.SetActive(true);

            if(GiftsSumLabel != null)
            {
                if(GiftsSum > 999)
                {
                    GiftsSum = 999;
                }

                GiftsSumLabel.text = GiftsSum.ToString();
            }
        }
        else 
        {
            GiftsSumContainer.SetActive(false);
        }
    }
}
