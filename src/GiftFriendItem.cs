/*
 * One row in a friends gift list, with two actions: send a gift to friend Id using the social
 * access token, or collect the gift GiftUuid from that friend. Both actions keep the system popup
 * open while the request runs and close it on either result. A sent gift hides and destroys the
 * row at once. A collected gift lowers the pending gift count and adds GiftReward to the coins. It
 * then plays a floating reward label, fades the row, empties it, shrinks it to zero height and
 * destroys it.
 */
using UnityEngine;
using Core.Server;
using Core.Server.Exceptions;
using Core.Server.Request;
using Core.Server.Response;
using Core.Server.Handlers;
using UnitySlot;
using MintSocial;
using Core.Util;
using Slots.Social;
using Frankfort.Threading;

public class GiftFriendItem : AbstractUserItem
{
    
    
    public UILabel GiftSum;
    
    
    public UIButton Button;
    
    
    public GameObject BonusLabelAnimation;
    
    
    [HideInInspector]
    public string Id;
    
    
    [HideInInspector]
    public string Fullname;
    
    
    [HideInInspector]
    public bool IsObtainBonus;
    
    
    [HideInInspector]
    public string GiftUuid;
    
    
    [HideInInspector]
    public long Date;
    
    
    public void SendGiftForFriend()
    {
        PopupManager.OpenSystemPopup();

        SendGiftForFriendRequest request = new SendGiftForFriendRequest(Id,SocialUtil.GetAccessToken(Provider.ODNOKLASSNIKI));
        SendGiftForFriendHandler handler = new SendGiftForFriendHandler(request);

        handler.AddOkListener(
            (response) =>
            {
                Loom.DispatchToMainThread(()=>
                {
                    // The row is deactivated before the table is repositioned so the layout skips
                    // it, because Destroy only takes effect at the end of the frame.
                    gameObject.SetActive(false);
                    RepositionTable();
                    PopupManager.CloseSystemPopup();
                    EventTracker.AmplitudeWithoutParam("SEND_GIFT");
                    Destroy(gameObject);
                });
            }
        );

        handler.AddErrorListener(
            (exception) => 
            {
                Loom.DispatchToMainThread(()=>
                {
                    PopupManager.CloseSystemPopup();
                });
            }
        );
        
        handler.DoRequest();
    }
    
    
    public void GetGiftFromFriend()
    {
        PopupManager.OpenSystemPopup();

        GetGiftFromFriendRequest request = new GetGiftFromFriendRequest(GiftUuid, Id);
        GetGiftFromFriendHandler handler = new GetGiftFromFriendHandler(request);

        handler.AddOkListener(
            (response) =>
            {
                Loom.DispatchToMainThread(()=>
                {
                    // Only the local counters change here; the top bar label is refreshed so the
                    // new coin total shows.
                    SessionData.Instance.GiftsSum--;
                    UnitySlot.User.Coins += SessionData.Instance.GiftReward;
                    TopBar.Instance.RefreshBonusCoinLabel();

                    PopupManager.CloseSystemPopup();
                    
                    // The fade to alpha 0 over 0.3 seconds starts only after the label animation
                    // finishes, or at once when there is none.
                    StartLabelAnimation(() => {
                        TweenAlpha tween = TweenAlpha.Begin(gameObject, 0.3f, 0f);
                        tween.AddOnFinished(DeleteAllChild);
                    });

                    EventTracker.ResourceFlowEvent(ResourceFlowType.Source, SessionData.Instance.GiftReward, "gift", "gift");
                    EventTracker.AmplitudeWithoutParam("COLLECT_GIFT");
                });
            }
        );

        handler.AddErrorListener(
            (exception) => 
            {
                Loom.DispatchToMainThread(()=>
                {
                    PopupManager.CloseSystemPopup();
                });
            }
        );
        
        handler.DoRequest();
    }

    /// <summary>
    /// Always takes child 0, so the loop ends only if NGUITools.Destroy removes the child from the
    /// transform at once. The height tween then shrinks the row over 0.3 seconds and, with
    /// updateTable set, lays the table out again while it runs.
    /// </summary>
    private void DeleteAllChild()
    {
        while(transform.childCount > 0)
        {
            NGUITools.Destroy(transform.GetChild(0).gameObject);
        }
        
        TweenHeight tHeight = TweenHeight.Begin(gameObject.GetComponent<UIWidget>(), 0.3f, 0);
        tHeight.updateTable = true;
        tHeight.AddOnFinished(HideObject);
    }

    private void HideObject()
    {
        gameObject.SetActive(false);
        RepositionTable();
        Destroy(gameObject);    
    }

    private void RepositionTable()
    {
        // Expects the row to have a parent; a parent without a UITable is skipped.
        UITable table = gameObject.transform.parent.gameObject.GetComponent<UITable>();
        if(table != null)
        {
            table.Reposition();
        }
    }

    /// <summary>
    /// Without BonusLabelAnimation the action runs at once.
    /// </summary>
    private void StartLabelAnimation(System.Action action)
    {
        if(BonusLabelAnimation != null)
        {
            // The label is spawned under the nearest ancestor named "Container" and anchored to
            // the button. Its start position is read after ResetAnchors has applied that anchor.
            GameObject animationObject = NGUITools.AddChild(GetParentByName(gameObject, "Container"), BonusLabelAnimation.transform.gameObject);

            if(animationObject.GetComponent<GiftLabelAnimation>() != null)
            {
                GiftLabelAnimation script = animationObject.GetComponent<GiftLabelAnimation>();

                if(animationObject.GetComponent<UIWidget>() != null)
                {
                    UIWidget widget = animationObject.GetComponent<UIWidget>();
                    widget.SetAnchor(Button.transform.gameObject);
                    widget.ResetAnchors();

                    script.SetStartPosition(widget.transform.localPosition);
                }

                script.SetBonusSum(SessionData.Instance.GiftReward);
                script.StartAnimation(action);

                // The button is disabled so it cannot be pressed again while the animation runs.
                Button.isEnabled = false;
            }
            else if(action != null)
            {
                action();
            }
        }
        else if(action != null)
        {
            action();
        }
    }

    /// <summary>
    /// Walks up through the parents and returns the nearest ancestor with the exact name. For a
    /// path Root &gt; Container &gt; List &gt; Row, searching from Row returns Container; it
    /// returns null once the root is passed.
    /// </summary>
    private GameObject GetParentByName(GameObject child, string name)
    {
        GameObject parent = child.transform.parent != null ? child.transform.parent.gameObject : null;
        if(parent)
        {
            if(parent.name.Equals(name))
            {
                return parent;
            }
            
            GameObject result = GetParentByName(parent, name);
            if(result != null)
            {
                return result;
            }
        }
        return null;
    }
}
