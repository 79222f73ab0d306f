/*
 * Joins the player to a VK or Odnoklassniki group and claims the server reward for it. JoinGroup
 * picks the network. VK goes through SocialProfile, with a login first when the session is not
 * valid. Odnoklassniki is handed to a PhoneUtils call whose result string arrives in
 * onOkJoinGroupResult, which is named to it as a string. Success paths end in ObtainBonus, which
 * sends a RewardByLikeHandler request and then, on the main thread, marks the bonus in
 * SessionData, shows a toast and closes the group popups. Failure paths close the system popup
 * before showing an error toast.
 */
using UnityEngine;
using System;
using Core.Server.Response;
using Core.Server.Request;
using Core.Server.Handlers;
using MintSocial;
using Core.Server;
using Frankfort.Threading;
using UnitySlot;

public class JoinToSocialNetworkGroup : MonoBehaviour
{
    /// <summary>
    /// Event names passed to EventTracker.Invite after a join succeeds.
    /// </summary>
    private const string VK_FOLLOW_INVITE = "vk_follow";
    private const string OK_FOLLOW_INVITE = "ok_follow";

    public void JoinGroup(Core.Server.SocialType socialType)
    {
        // Any other SocialType value does nothing here.
        switch (socialType)
        {
            case Core.Server.SocialType.Vk:
                JoinToVkontakte();
                break;
            case Core.Server.SocialType.Ok:
                JoinToOdnoklassniki();
                break;
        }
    }


    private void JoinToVkontakte()
    {
        // With a valid session the join is tried at once. Otherwise Login runs first and the join
        // happens in its success callback, which also requires Authentication to pass.
        if (SocialProfile.IsSessionValid(Provider.VKONTAKTE))
        {
            if (SocialProfile.JoinGroup(Provider.VKONTAKTE))
            {
                EventTracker.Invite(VK_FOLLOW_INVITE);
                ObtainBonus(true, Core.Server.SocialType.Vk);
            }
            else
            {
                PopupManager.CloseSystemPopup();
                PhoneUtils.ShowToast("Произошла ошибка, попробуйте позже.", false);
            }
        }
        else
        {
            SocialProfile.Login(Provider.VKONTAKTE,
                () =>
                {
                    if (SocialProfile.Authentication(Provider.VKONTAKTE) && SocialProfile.JoinGroup(Provider.VKONTAKTE))
                    {
                        // Only the login path records the first social login in GamePrefs.
                        GamePrefs.Add("isFirstLoggedInSocialNetwork", true);
                        EventTracker.Invite(VK_FOLLOW_INVITE);
                        ObtainBonus(true, Core.Server.SocialType.Vk);
                    }
                    else
                    {
                        PopupManager.CloseSystemPopup();
                        PhoneUtils.ShowToast("Произошла ошибка, попробуйте позже.", false);
                    }
                },
                (string error) =>
                {
                    // An error text containing "close", in any case, is taken as the user
                    // dismissing the login window: the popup closes and no toast is shown.
                    if (error.ToLower().Contains("close"))
                    {
                        LogUtil.D(this, "Close auth popup");
                        PopupManager.CloseSystemPopup();
                    }
                    else
                    {
                        PopupManager.CloseSystemPopup();
                        PhoneUtils.ShowToast("Ошибка авторизации, попробуйте позже.", false);
                    }
                });
        }
    }

    private void JoinToOdnoklassniki()
    {
        // Passes this GameObject's name and the name of onOkJoinGroupResult; nothing is returned
        // here, and the outcome is handled in that method.
        PhoneUtils.ShowOkJoinGroup(this.name, "YOUR_OK_GROUP_ID", "onOkJoinGroupResult");
    }

    /// <summary>
    /// Comparisons are exact and case-sensitive. A result outside the four handled values does
    /// nothing.
    /// </summary>
    private void onOkJoinGroupResult(string result)
    {
        LogUtil.D(this, "Unity > onOkJoinGroupResult " + result);

        if (result.Equals("success"))
        {
            LogUtil.D(this, "Join group -> Success");
            EventTracker.Invite(OK_FOLLOW_INVITE);
            GamePrefs.Add("likeOK", true);
            ObtainBonus(true, Core.Server.SocialType.Ok);
        }
        else if (result.Equals("AlreadyJoined"))
        {
            LogUtil.D(this, "Join group -> Already joined");
            GamePrefs.Add("likeOK", true);
            ObtainBonus(false, Core.Server.SocialType.Ok);
        }
        else if (result.Equals("close"))
        {
            LogUtil.D(this, "Join group -> Canceled");
            PopupManager.CloseSystemPopup();
            // Cancelling still binds the Odnoklassniki profile, passing the popup to return to
            // from SessionData.
            ServerHelper.BindSocialProfile(MintSocial.Provider.ODNOKLASSNIKI, SessionData.Instance.PreviousPopup, null);
        }
        else if (result.Equals("OkJoinGroupReopenView"))
        {
            // Restarts the join flow with the same arguments.
            JoinToOdnoklassniki();
        }
    }

    /// <summary>
    /// rewardState true means a fresh join and false means already a member. The request key is
    /// likeVK unless socialType is Ok, in which case it is likeOK.
    /// </summary>
    private void ObtainBonus(bool rewardState, Core.Server.SocialType socialType)
    {
        LogUtil.D(this, "ObtainBonus method");

        // Opens its own system popup. Both the OK and the error listener close it.
        PopupManager.OpenSystemPopup();
        string likeType = "likeVK";

        if (socialType.Equals(Core.Server.SocialType.Ok))
        {
            likeType = "likeOK";
        }

        var handler = new RewardByLikeHandler(new RewardRequest(likeType, rewardState))
            .AddOkListener((RewardResponse response) =>
            {
                // Listener work is moved to the main thread before it touches SessionData or the
                // UI.
                Loom.DispatchToMainThread(() =>
                {
                    switch (socialType)
                    {
                        case Core.Server.SocialType.Vk:
                            SessionData.Instance.IsVkFollowBonusObtained = true;
                            break;
                        case Core.Server.SocialType.Ok:
                            SessionData.Instance.IsOkFollowBonusObtained = true;
                            break;
                    }

                    string parentPopup = string.Empty;

                    if (gameObject.GetComponent<InviteController>() != null)
                    {
                        parentPopup = "InviteFriends";
                    }

                    if (rewardState)
                    {
                        BonusAnimation.Instance.StartLabelAnimation(response.Reward, 0.5f);
                        PhoneUtils.ShowToast("Вы успешно вступили в группу.", false);
                    }
                    else
                    {
                        PhoneUtils.ShowToast("Вы уже являетесь участником группы.", false);
                    }

                    // Only a positive reward is reported as a resource source, tagged vk or ok.
                    if (response.Reward > 0)
                    {
                        EventTracker.ResourceFlowEvent(ResourceFlowType.Source, response.Reward, "group", socialType == Core.Server.SocialType.Vk ? "vk" : "ok");
                    }

                    PopupManager.CloseSystemPopup();
                    // After the system popup, FollowGroup and FollowSlot are both closed by name.
                    PopupManager.Close("FollowGroup");
                    PopupManager.Close("FollowSlot");
                });
            });


        handler.AddErrorListener((Exception exception) =>
            {
             Loom.DispatchToMainThread(() =>
             {
                 // The exception message must match exactly. BONUS_ALREADY_OBTAINED adds the
                 // already-member toast, and every error closes the system popup.
                 if("BONUS_ALREADY_OBTAINED".Equals(exception.Message))
                 {
                     PhoneUtils.ShowToast("Вы уже являетесь участником группы.", false);
                 }

                    PopupManager.CloseSystemPopup();
             });
            });

        // Both listeners are attached before the request starts.
        handler.DoRequest();
    }
}
