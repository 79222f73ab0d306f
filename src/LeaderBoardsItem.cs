/*
 * Shows one leaderboard row: rank, level, coins, status icon and gift controls filled by
 * FriendsList, with the player's own row highlighted, and sends a gift to the row's Id through the
 * server. Name comes from the AbstractUserItem base.
 */
using Core;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using MintSocial;
using UnityEngine;
using Frankfort.Threading;

public class LeaderBoardsItem : AbstractUserItem
{
	public SetStatusIcon StatusIcon;
    public GameObject YoursLabel;
	public GameObject YoursHighlight;
    public UILabel Level;
	public UILabel Coins;
	public UILabel FirstPosition;
	public UILabel SecondPosition;
	public UILabel ThirdPosition;
	public UILabel DefaultPosition;
	public UIButton SendGiftButton;
	public GameObject SendGiftComplete;
    
	[HideInInspector] public string Id;
    [HideInInspector] public string Fullname;
    [HideInInspector] public string GiftUuid;

	public void SetPosition (long position)
	{
		string stringPosition = position.ToString ();

		// Ranks 1–3 each have their own label; any other value, including 0 or negatives, uses
		// DefaultPosition. Every setter hides all four labels first, so exactly one is visible.
		switch (position) {
		case 1:
			{
				SetFirstPosition (stringPosition);
				break;
			}
		case 2:
			{
				SetSecondPosition (stringPosition);
				break;
			}
		case 3:
			{
				SetThirdPosition (stringPosition);
				break;
			}
		default:
			{
				SetDefaultPosition (stringPosition);
				break;
			}
		}
	}

    public void SetStatus (Core.Server.StatusType status)
    {
		StatusIcon.StatusIcon (status);
    }

	public void SetCoins (double coins)
	{
	    if (Coins != null)
	    {
	        Coins.text = StringUtil.FormatMoney(coins);
	    }
	}

	public void SetGiftStatus (bool isGiftSend)
	{
	    if (SendGiftButton != null && SendGiftComplete != null)
	    {
	        // The send button and the sent marker are shown as opposites; both are left untouched
	        // if either reference is missing.
	        SendGiftButton.transform.gameObject.SetActive(!isGiftSend);
	        SendGiftComplete.SetActive(isGiftSend);
	    }
	}

	public void HighlightOwnUser (bool isDefaultUser)
	{
		// isDefaultUser is true for other players, whose name is shown; false marks the player's
		// own row, which shows the "yours" label and highlight and hides the gift controls.
		if (isDefaultUser) {
			DefaultUser ();
		} else {
			OwnUser ();
		}
	}

    public void SendGiftForFriend()
    {
        PopupManager.OpenSystemPopup();

		// Sends the gift to this row's Id with the session token; success marks the gift as sent,
		// while an error only closes the system popup and leaves the button in place.
		SendGiftForFriendRequest sendGiftForFriendRequest = new SendGiftForFriendRequest(Id, SocialUtil.GetAccessToken(Provider.ODNOKLASSNIKI));
		new SendGiftForFriendHandler(sendGiftForFriendRequest).AddOkListener(response =>
        {
            Loom.DispatchToMainThread(() =>
            {
				PopupManager.CloseSystemPopup();
				SetGiftStatus(true);
            }, false, true);

        }).AddErrorListener(exception =>
        {
            Loom.DispatchToMainThread(() =>
            {
                PopupManager.CloseSystemPopup();
            }, false, true);

        }).DoRequest();
    }
	void DefaultUser ()
	{
		Name.transform.gameObject.SetActive (true);
		YoursLabel.SetActive (false);
		YoursHighlight.SetActive(false);
	}

	void OwnUser ()
	{
		Name.transform.gameObject.SetActive (false);
		YoursLabel.SetActive (true);
		YoursHighlight.SetActive(true);

		HideGiftSection ();
	}

	void HideGiftSection ()
	{
	    if (SendGiftButton != null && SendGiftComplete != null)
	    {
	        SendGiftButton.transform.gameObject.SetActive(false);
	        SendGiftComplete.SetActive(false);
	    }
	}

	void SetFirstPosition (string position)
	{
		HideAllPositionLabel ();

		FirstPosition.transform.gameObject.SetActive (true);
		FirstPosition.text = position;
	}

	void SetSecondPosition (string position)
	{
		HideAllPositionLabel ();

		SecondPosition.transform.gameObject.SetActive (true);
		SecondPosition.text = position;
	}

	void SetThirdPosition (string position)
	{
		HideAllPositionLabel ();

		ThirdPosition.transform.gameObject.SetActive (true);
		ThirdPosition.text = position;
	}

	void SetDefaultPosition (string position)
	{
		HideAllPositionLabel ();

		DefaultPosition.transform.gameObject.SetActive (true);
		DefaultPosition.text = position;
	}

	void HideAllPositionLabel ()
	{
		FirstPosition.transform.gameObject.SetActive (false);
		SecondPosition.transform.gameObject.SetActive (false);
		ThirdPosition.transform.gameObject.SetActive (false);
		DefaultPosition.transform.gameObject.SetActive (false);
	}
}
