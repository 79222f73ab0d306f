/*
 * Carries one leaderboard entry as component properties: profile, status, level, position, coins,
 * gift state and a default-user flag, with no logic of its own.
 */
using UnityEngine;
using Core.Server;

public class LeaderBoardsUserInfo : MonoBehaviour
{
    
    
    public string ProfileId { get; set; }
    
    
    public string Email { get; set; }
    
    
    public string Username { get; set; }
    
    
    public string FirstName { get; set; }
    
    
    public string LastName { get; set; }
    
    
    public string AvatarLink { get; set; }
    
    
    public string GiftUuid { get; set; }
    
    
    public StatusType Status { get; set; }
    
    
    public long Level { get; set; }
    
    
    public long Position { get; set; }
    
    
    public long GiftDate { get; set; }
    
    
    public long Coins { get; set; }
    
    
    public bool IsGiftSend { get; set; }
    
    
    public bool IsDefaultUser { get; set; }
}
