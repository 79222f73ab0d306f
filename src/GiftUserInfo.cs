/*
 * Carries one gift sender's profile fields and the gift's uuid and date as component properties,
 * with no logic of its own.
 */
using UnityEngine;

public class GiftUserInfo : MonoBehaviour
{
    public string ProfileId { get; set; }
    public string Email { get; set; }
    public string Username { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string AvatarLink { get; set; }
    public string GiftUuid { get; set; }
    public long GiftDate { get; set; }   

    public GiftUserInfo()
    {
    }
}
