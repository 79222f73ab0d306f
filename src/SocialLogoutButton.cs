/*
 * Logs out of the network stored in SessionData.LogoutSocialType, which SocialAuthorization sets
 * before opening this popup. Then it closes all popups and SocialLogout by name.
 */
using UnityEngine;
using MintSocial;
using Core.Server;

public class SocialLogoutButton : MonoBehaviour
{
    void OnClick()
    {
        PopupManager.OpenSystemPopup();

        switch (SessionData.Instance.LogoutSocialType)
        {
            case Core.Server.SocialType.Vk:
                SocialProfile.Logout(Provider.VKONTAKTE);
                LogUtil.D(this, "LOGOUT VK");
                break;
            case Core.Server.SocialType.Ok:
                LogUtil.D(this, "LOGOUT OK");
                SocialProfile.Logout(Provider.ODNOKLASSNIKI);
                break;
        }

        PopupManager.CloseAllPopups();
        PopupManager.Close("SocialLogout");
    }
}
