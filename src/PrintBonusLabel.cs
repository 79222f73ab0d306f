/*
 * Writes the reward amount for the chosen bonus type from session data into the attached label.
 * The text is left as it is when the label or the data is missing, or when the type is not listed.
 */
using UnityEngine;
using Core.Server;

public class PrintBonusLabel : MonoBehaviour
{
	public BonusesType BonusesType;
	private UILabel Label;

	void Start()
	{
		Label = GetComponent<UILabel>();
		if (Label != null) {
			BonusesItem bonusesItem = SessionData.Instance.BonusesItem;
			if (bonusesItem != null) {
				switch (BonusesType) {
					case BonusesType.LikeGplus:
						Label.text = bonusesItem.LikeGplus.ToString();
					break;
					case BonusesType.InviteSocialFriends:
						Label.text = bonusesItem.InviteVk.ToString();
						break;
					case BonusesType.GiftToFriend:
						Label.text = bonusesItem.GiftToFriend.ToString();
						break;
					// The follow and like types both show the same LikeVk value.
					case BonusesType.FollowSocial:
						Label.text = bonusesItem.LikeVk.ToString();
						break;
					case BonusesType.LikeSocial:
						Label.text = bonusesItem.LikeVk.ToString();
					break;
					case BonusesType.StartBonus:
						Label.text = bonusesItem.Start.ToString();
						break;
				}
			}
		}
	}
}
