/*
 * Handles a click on a rating popup's confirm button. The public VotingType field chooses which
 * popup to close, which event to track and what follow-up to run.
 */
using NativeDialogsShared;
using UnityEngine;

using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;

public class RateUsPopupController : MonoBehaviour
{
    public VotingType VotingType;

    void OnClick()
    {
        // VotingType values other than these two cases have no effect.
        switch (this.VotingType)
        {
            case VotingType.GooglePlus:
                //Go to google plus page
                EventTracker.SimpleAction("GPLUS_POPUP_CONFIRM");
                PopupManager.Close("GooglePlusRate");
                gameObject.GetComponent<AddGplusOne>().AddGplus("GooglePlusRate");
                break;
            case VotingType.RateUs:
                //Go to google play page
                PopupManager.Close("RateUs");
                Application.OpenURL("https://goo.gl/KL9xDc");
                EventTracker.SimpleAction("RATE_POPUP_CONFIRM");
                GamePrefs.Add("ratingSuccess", true);
                break;
        }
    }
}
