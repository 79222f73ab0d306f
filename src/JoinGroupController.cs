/*
 * Wraps the Odnoklassniki group join in a system popup. Send opens the popup, defers the work
 * through a WaitAndInvokeAction coroutine, asks the JoinToSocialNetworkGroup on the same object to
 * join, and closes the popup on both branches.
 */
using UnityEngine;

public class JoinGroupController : MonoBehaviour
{
    private JoinToSocialNetworkGroup joinGroup;
    private Core.Server.SocialType socialType;

    private void Start()
    {
        // Null if the object has no JoinToSocialNetworkGroup; Send then only closes the popup.
        joinGroup = GetComponent<JoinToSocialNetworkGroup>();
        socialType = Core.Server.SocialType.Ok;
    }

    public void Send()
    {
        PopupManager.OpenSystemPopup();
        StartCoroutine(WaitAndInvokeAction.Instance.WaitAndInvoke(() =>
        {
            LogUtil.D(this, "StartCoroutine");
            if (joinGroup != null)
            {
                joinGroup.JoinGroup(Core.Server.SocialType.Ok);
                PopupManager.CloseSystemPopup();
            }
            else
            {
                PopupManager.CloseSystemPopup();
            }
        }));
    }
}
