/*
 * Merges the player's game account with their Odnoklassniki profile. MergeAccount reads the
 * profile ID and access token from an already valid session and sends them in a
 * MergeAccountRequest. On success it reloads user data and then closes the merge and authorization
 * popups through CloseMergeAccountPopup. Two known server error names close the popups with a
 * toast; other errors leave them open. Awake fills the name label from the current Odnoklassniki
 * profile.
 */
using UnityEngine;
using System;
using MintSocial;
using Core.Server.Handlers;
using Core.Server.Response;
using Frankfort.Threading;
using Core.Server;
using Core.Server.Request;
using UnitySlot;
using System.Text;

public class MergeAccountController : BaseController
{
    public UILabel NameLabel;

    private void Awake()
    {
        SetUserNameLabel();
    }

    public override void Init()
    {
    }

    public void CloseMergeAccountPopup()
    {
        PopupManager.Close("Authorization");

        // A popup queued to open after the merge becomes PreviousPopup and is then cleared, so it
        // is handed over only once.
        if (SessionData.Instance.OpenAfterMergeAccountPopup != null)
        {
            SessionData.Instance.PreviousPopup = SessionData.Instance.OpenAfterMergeAccountPopup;
            SessionData.Instance.OpenAfterMergeAccountPopup = null;
        }

        PopupManager.Close("MergeAccounts");
        PopupManager.CloseSystemPopup();
    }

    public void MergeAccount()
    {
        PopupManager.OpenSystemPopup();

        // mergeSocialType is always Ok here, so the switch sets socialType to ODNOKLASSNIKI.
        SocialType mergeSocialType = SocialType.Ok;
        LogUtil.D(this, "mergeSocialType: " + mergeSocialType);

        Provider socialType = null;
        bool isLoggedInSocialNetwork = false;

        switch (mergeSocialType)
        {
            case SocialType.Vk:
                socialType = Provider.VKONTAKTE;
                break;
            case SocialType.Ok:
                socialType = Provider.ODNOKLASSNIKI;
                break;
        }

        isLoggedInSocialNetwork = SocialProfile.IsSessionValid(socialType);
        LogUtil.D(this, "isLoggedInSocialNetwork: " + isLoggedInSocialNetwork);

        // Without a valid session nothing is sent and the system popup just closes.
        if (isLoggedInSocialNetwork)
        {
            if (socialType.Equals(Provider.ODNOKLASSNIKI))
            {
                LogUtil.D(this, "provider: ODNOKLASSNIKI");
            }

            string sId = SocialProfile.GetProfileID(socialType);
            string access = MintSocial.SocialUtil.GetAccessToken(socialType);

            LogUtil.D(this, "socialId:" + sId);

            // The token is sent Base64-encoded from its ASCII bytes; for example "abc" becomes
            // "YWJj".
            string convtoken = Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(access));

            MergeAccountRequest request = new MergeAccountRequest(sId, mergeSocialType, convtoken);
            var handler = new MergeAccountHandler(request)

                .AddOkListener(response =>
                {
                    Loom.DispatchToMainThread(() =>
                                {
                                    EventTracker.SimpleAction("MERGE_SUCCESS");

                                    // Both success and failure of the profile reload end in
                                    // CloseMergeAccountPopup; only the log line differs.
                                    ServerHelper.GetUserData(
                                        resp =>
                                        {
                                            this.CloseMergeAccountPopup();
                                        },
                                        error =>
                                        {
                                            LogUtil.D(this, "Failed load user profile after merge");
                                            this.CloseMergeAccountPopup();
                                        });
                                });
                });

            handler.AddErrorListener(exception => Loom.DispatchToMainThread(() =>
                {
                    PopupManager.CloseSystemPopup();

                    // The error is cast to ParseResponseException, and the branches below use its
                    // SysName.
                    ParseResponseException parseExc = (ParseResponseException)exception;

                    // PROFILE_MERGE_IS_NOT_AVAILABLE and NOT_FOUND close the popups after their
                    // toast. Any other name shows a generic error toast and keeps the merge popup
                    // open.
                    if (parseExc.SysName.Equals("PROFILE_MERGE_IS_NOT_AVAILABLE"))
                    {
                        PhoneUtils.ShowToast("Данная учетная запись ранее была объединена.", false);
                        this.CloseMergeAccountPopup();
                    }
                    else if (parseExc.SysName.Equals("NOT_FOUND"))
                    {
                        PhoneUtils.ShowToast("Пожалуйста, установите приложение в Одноклассниках.", false);
                        this.CloseMergeAccountPopup();
                    }
                    else
                    {
                        PhoneUtils.ShowToast("Возникла ошибка, попробуйте позже.", false);
                    }
                }));

            handler.DoRequest();
        }
        else
        {
            PopupManager.CloseSystemPopup();
        }
    }

    /// <summary>
    /// Refreshes the stored social profile from Odnoklassniki, then shows the first name
    /// upper-cased with "!". For example, "ab" becomes "AB!".
    /// </summary>
    private void SetUserNameLabel()
    {
        UnitySlot.User.UpdateSocialProfile(SocialProfile.GetCurrentProfile(Provider.ODNOKLASSNIKI));
        var currentProfile = UnitySlot.User.UserSocialProfile;

        if (NameLabel != null)
        {
            NameLabel.text = string.Format("{0}!", currentProfile.FirstName.ToUpper());
        }
    }
}
