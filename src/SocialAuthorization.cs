/*
 * Drives VK and Odnoklassniki login and logout buttons on several screens, with the screen chosen
 * by authorizationType. In Settings mode, Start checks the Odnoklassniki session and shows the
 * login or logout container plus the profile name and avatar. VkAuth and OkAuth open SocialLogout
 * when a session already exists, storing in SessionData which network SocialLogoutButton should
 * log out. Otherwise they start a login. A successful Odnoklassniki login refreshes the profile in
 * Settings mode and binds it. The callback passed to the bind runs ActionAfterAuthorization on the
 * main thread.
 */
using UnityEngine;
using MintSocial;
using SweetLife;
using Frankfort.Threading;
using Core.Server;
using Core.Server.Response;
using Core.Server.Handlers;
using Core.Server.Request;
using UnitySlot;
using UnityEngine.SocialPlatforms;
using System.Security.Authentication;

public class SocialAuthorization : MonoBehaviour
{

    public GameObject OkAuthButtonContainer;
    public GameObject OkLogoutButtonContainer;
    public UILabel NameLabel;
    public UISprite DefaultAvatar;
    public UITexture Avatar;

    public AuthorizationType authorizationType;

    private bool vkAuth;
    /// <summary>
    /// Holds the result of the last Odnoklassniki session check, which drives the container state.
    /// </summary>
    private bool okAuth;

    private void Start()
    {
        // Only the Settings screen shows session state on start; other modes wait for a button
        // press.
        if (authorizationType.Equals(AuthorizationType.Settings))
        {
            CheckSocialNetworkAuth();
        }
    }

    /// <summary>
    /// Check authorization in social networks.
    /// </summary>
    private void CheckSocialNetworkAuth()
    {
        // Profile reads and UI updates are queued to the main thread through Loom.
        Loom.DispatchToMainThread(() =>
        {
            if (SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI))
            {
                UnitySlot.User.UpdateSocialProfile(SocialProfile.GetCurrentProfile(Provider.ODNOKLASSNIKI));
                
                var currentProfile = UnitySlot.User.UserSocialProfile;
                SetUserName(currentProfile.FirstName, currentProfile.LastName);
                SetUserAvatar(currentProfile.AvatarLink);

                LogUtil.D(this, "SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI): true");
                okAuth = true;
            }
            else
            {
                LogUtil.D(this, "SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI): false");
                okAuth = false;
            }

            SetAuthContainerState(okAuth);
        });

    }

    /// <summary>
    /// Set authorization container state
    /// </summary>
    private void SetAuthContainerState(bool state)
    {
        // Both containers must be assigned; if either is missing nothing is toggled and a log line
        // is written. state true shows the logout container and hides the login one.
        if (OkAuthButtonContainer != null && OkLogoutButtonContainer != null)
        {
            OkAuthButtonContainer.SetActive(!state);
            OkLogoutButtonContainer.SetActive(state);
        }
        else
        {
            LogUtil.D(this, "OkAuthButtonContainer and OkLogoutButtonContainer don't set");
        }
    }

    /// <summary>
    /// Authorization in vk.
    /// </summary>
    public void VkAuth()
    {
        if (SocialProfile.IsSessionValid(Provider.VKONTAKTE))
        {
            SessionData.Instance.LogoutSocialType = Core.Server.SocialType.Vk;
            PopupManager.Open("SocialLogout");
        }
        else
        {
            vkAuth = false;
            SocialProfile.Login(Provider.VKONTAKTE,
            () =>
            {
                // After a VK login the Setting popup is recorded as the one to return to and the
                // first social login is flagged. No profile update or bind happens for VK.
                Core.Server.SessionData.Instance.PreviousPopup = "Setting";
                GamePrefs.Add("isFirstLoggedInSocialNetwork", true);
            },
            (string Error) =>
            {
                // Errors containing "close", in any case, are taken as the user closing the login
                // window and show no toast.
                if (!Error.ToLower().Contains("close"))
                {
                    PhoneUtils.ShowToast("Ошибка авторизации, попробуйте позже.", false);
                }
            });
        }
    }

    /// <summary>
    /// Authorization in Odnoklassniki.
    /// </summary>
    public void OkAuth()
    {
        // The whole flow runs deferred through a WaitAndInvokeAction coroutine and starts by
        // closing the system popup.
        StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
        {
            PopupManager.CloseSystemPopup();

            if (SocialProfile.IsSessionValid(Provider.ODNOKLASSNIKI))
            {
                // All popups close before SocialLogout opens. VkAuth instead opens it over the
                // current ones.
                PopupManager.CloseAllPopups();
                SessionData.Instance.LogoutSocialType = Core.Server.SocialType.Ok;
                PopupManager.Open("SocialLogout");
            }
            else
            {
                okAuth = false;
                LogEvent("AUTHORIZE_START");

                SocialProfile.Login(Provider.ODNOKLASSNIKI,
                () =>
                {
                    // The success callback still requires Authentication to pass. If it fails
                    // nothing further happens, not even a toast.
                    if (SocialProfile.Authentication(Provider.ODNOKLASSNIKI))
                    {
                        // Only Settings mode clears and reloads the stored user profile here.
                        if (authorizationType.Equals(AuthorizationType.Settings))
                        {
                            UnitySlot.User.ClearUserProfile();
                            UnitySlot.User.UpdateSocialProfile(SocialProfile.GetCurrentProfile(Provider.ODNOKLASSNIKI));
                        }

                        ServerHelper.CheckUserJoinedGroup();
                        GamePrefs.Add("isFirstLoggedInSocialNetwork", true);
                        LogEvent("AUTHORIZE_SUCCESS");

                        // null is passed where JoinToSocialNetworkGroup passes the previous popup.
                        // The lambda is what later triggers ActionAfterAuthorization.
                        ServerHelper.BindSocialProfile(
                            Provider.ODNOKLASSNIKI, 
                            null, 
                            () =>
                            {
                                Loom.DispatchToMainThread(() =>
                                { 
                                    ActionAfterAuthorization();
                                });
                            });
                    }
                },
                (string error) =>
                {
                    if (error.ToLower().Contains("close"))
                    {
                        LogUtil.D(this, "Close auth popup");
                        PopupManager.CloseSystemPopup();
                    }
                    else
                    {
                        PhoneUtils.ShowToast("Ошибка авторизации, попробуйте позже.", false);
                    }
                });
            }
        }));
    }

    private void ActionAfterAuthorization()
    {
        // Only Authorization mode reacts, by closing the Authorization popup; other modes stay on
        // their screen.
        switch (authorizationType)
        {
            case AuthorizationType.Authorization:
                PopupManager.Close("Authorization"); 
                break;
        }
    }

    /// <summary>
    /// Log action of authorization.
    /// </summary>
    private void LogEvent(string eventName)
    {
        // Maps the mode to a tag; for example Friends gives FRIENDS. An unmapped mode leaves the
        // tag empty, and then nothing is sent.
        string type = string.Empty;

        switch (authorizationType)
        {
            case AuthorizationType.Authorization:
                type = "POPUP";
                break;
            case AuthorizationType.Settings:
                type = "SETTINGS";
                break;
            case AuthorizationType.Friends:
                type = "FRIENDS";
                break;
            case AuthorizationType.Gifts:
                type = "GIFTS";
                break;
        }

        if (!string.IsNullOrEmpty(eventName) && !string.IsNullOrEmpty(type))
        {
            EventTracker.AmplitudeWithParam(eventName, type);
        }
    }

    /// <summary>
    /// Set user name.
    /// </summary>
    /// <param name="name"></param>
    /// <param name="surname"></param>
    private void SetUserName(string name, string surname)
    {
        if(NameLabel != null)
        {
            NameLabel.text = string.Format("{0} {1}", name, surname);
        }
    }

    /// <summary>
    /// Set user avatar.
    /// </summary>
    /// <param name="avatarLink"></param>
    private void SetUserAvatar(string avatarLink)
    {
        // Empty links and links to the stub_50x50.gif placeholder keep the default avatar. A
        // cached texture replaces the default at once; otherwise both widgets go to the download
        // coroutine.
        if (!string.IsNullOrEmpty(avatarLink) && !avatarLink.Contains("stub_50x50.gif"))
        {
            Texture2D image = ImageDownloader.Instance.LoadImageFromCache(avatarLink);
            if (image != null)
            {
                DefaultAvatar.enabled = false;
                Avatar.mainTexture = image;
                Avatar.enabled = true;
            }
            else
            {
                StartCoroutine(ImageDownloader.Instance.LoadImage(Avatar, DefaultAvatar, avatarLink));
            }
        }
    }
}
