/// <summary>
/// Kinds of bonus; the member name is what the server's advert bonus query takes.
/// </summary>
public enum BonusesType
{
    StartBonus,
    LikeSocial,
    LikeGplus,
    FollowSocial,
    InviteSocialFriends,
    GiftToFriend,
    AdColony
}
