/*
 * Drives the leaderboard popup with two tabs, friends and all players. Start asks the server for
 * the leaderboard of one social provider; the reply is matched with profiles loaded for the same
 * IDs, turned into LeaderBoardsUserInfo rows and handed to the two FriendsList views. Tab
 * switching swaps tab graphics and shows either the list container or, without a valid social
 * session, the sign-in container. The chosen tab is stored in SessionData so the next opening
 * restores it.
 */
using System.Collections.Generic;
using Core;
using Core.Server;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using MintSocial;
using UnityEngine;
using Frankfort.Threading;

public class FriendsController : MonoBehaviour
{
    const string OK_INVITE = "ok";

    //tabs
    public GameObject FriendsTab;
    public GameObject FriendsActiveTab;
    public GameObject AllGamersTab;
    public GameObject AllGamersActiveTab;

    //containers
    public GameObject AuthContainer;
    public GameObject FriendsContainer;
    public GameObject AllGamersContainer;

    //inventory
    public FriendsList friendsList;
    public FriendsList allGamersList;

    bool isLoggedInSocialNetwork;

    void Start()
    {
        isLoggedInSocialNetwork = false;
        // GetLeaderBoard sets isLoggedInSocialNetwork synchronously when the session is valid, so
        // it must run before SetActiveContainer picks the list or sign-in container.
        GetLeaderBoard(Provider.ODNOKLASSNIKI); 
        SetActiveContainer();
    }

    void SetActiveContainer()
    {
        // Any value other than the two known names, including null, falls back to the friends tab.
        switch (SessionData.Instance.FriendsPopupActiveTab)
        {
            case "Friends":    
                OpenFriendsTab();
                break;
            case "AllGamers": 
                OpenAllGamersTab();
                break;
            default:
                OpenFriendsTab();
                break;
        }
    }

    public void OpenFriendsTab()
    {
        // Resetting every tab and container first leaves only the chosen one active.
        CloseAllTabs();

        FriendsTab.SetActive(false);
        FriendsActiveTab.SetActive(true);

        if (isLoggedInSocialNetwork)
        {
            FriendsContainer.SetActive(true);
        }
        else
        {
            AuthContainer.SetActive(true);
        }

        SessionData.Instance.FriendsPopupActiveTab = "Friends";
    }

    public void OpenAllGamersTab()
    {
        CloseAllTabs();

        AllGamersTab.SetActive(false);
        AllGamersActiveTab.SetActive(true);

        if (isLoggedInSocialNetwork)
        {
            AllGamersContainer.SetActive(true);
        }
        else
        {
            AuthContainer.SetActive(true);
        }

        SessionData.Instance.FriendsPopupActiveTab = "AllGamers";
    }

    void CloseAllTabs()
    {
        FriendsTab.SetActive(true);
        FriendsActiveTab.SetActive(false);

        AllGamersTab.SetActive(true);
        AllGamersActiveTab.SetActive(false);

        AuthContainer.SetActive(false);
        FriendsContainer.SetActive(false);
        AllGamersContainer.SetActive(false);
    }

    public void GetLeaderBoard(Provider provider)
    {
        // The system popup stays open until a reply or error comes back, and is closed on every
        // path, including the no-session one.
        PopupManager.OpenSystemPopup();
        if (SocialProfile.IsSessionValid(provider))
        {
            isLoggedInSocialNetwork = true;
            // Both listeners hand their work to Loom.DispatchToMainThread before touching popups
            // or lists.
            new LeaderBoardHandler(new LeaderBoardRequest(SocialUtil.GetAccessToken(provider))).AddOkListener(response =>
            {
                Loom.DispatchToMainThread(() =>
                {
                    PopupManager.CloseSystemPopup();

                    SetFriendsList(response.LeaderBoardsItemsList.FriendsRankList, provider);
                    SetAllGamersList(response.LeaderBoardsItemsList.AllGamersRankList, provider);

                }, false, true);

            }).AddErrorListener(exception =>
            {
                Loom.DispatchToMainThread(() =>
                {
                    PopupManager.CloseSystemPopup();
                }, false, true);
            }).DoRequest();
        }
        else
        {
            PopupManager.CloseSystemPopup();
        }
    }

    void SetFriendsList(LeaderBoardsRankList leaderBoardsRankList, Provider provider)
    {
        var socialInfoList = GetSocialInfoList(leaderBoardsRankList, provider);
        var leaderBoardsUserInfos = CastToLeaderBoardUserInfo(socialInfoList, leaderBoardsRankList.RankList, leaderBoardsRankList.UserRank);
        if (friendsList != null)
        {
            friendsList.SetFriendsItems(leaderBoardsUserInfos);
        }
    }

    void SetAllGamersList(LeaderBoardsRankList leaderBoardsRankList, Provider provider)
    {
        List<LeaderBoardsUserInfo> leaderBoardsUserInfos = new List<LeaderBoardsUserInfo>();
        var socialInfoList = GetSocialInfoList(leaderBoardsRankList, provider);
        var leaderBoardsUserInfosRaw = CastToLeaderBoardUserInfo(socialInfoList, leaderBoardsRankList.RankList, leaderBoardsRankList.UserRank);
        // index stays 0 when the player's own ID isn't found; with duplicates the last match wins.
        var index = 0;
        if (leaderBoardsUserInfosRaw != null && leaderBoardsUserInfosRaw.Count > 0)
        {
            for (int i = 0; i < leaderBoardsUserInfosRaw.Count; i++)
            {
                if (leaderBoardsUserInfosRaw[i].ProfileId == leaderBoardsRankList.UserRank.SocialId)
                {
                    index = i;
                }
            }
        }

        // When the player ranks below the fourth row, their entry is moved into the fourth slot
        // and dropped from its old place: raw [A,B,C,D,E,Me,F] with index 5 becomes
        // [A,B,C,Me,D,E,F]. At index 0–3 the raw list is used as is.
        if (index > 3)
        {
            if (leaderBoardsUserInfosRaw != null && leaderBoardsUserInfosRaw.Count > 0)
            {
                for (var i = 0; i < leaderBoardsUserInfosRaw.Count; i++)
                {
                    var leaderBoardsUserInfo = leaderBoardsUserInfosRaw[i];
                    LogUtil.D(string.Format("Friend  controller: index:[{0}] user position:[{1}] user name:[{2}]", i, index, leaderBoardsUserInfo.FirstName));
                    if (i == 3)
                    {
                        leaderBoardsUserInfos.Add(leaderBoardsUserInfosRaw[index]);
                    }

                    if (i != index)
                    {
                        leaderBoardsUserInfos.Add(leaderBoardsUserInfo);
                    }
                }
            }
        }
        else
        {
            leaderBoardsUserInfos = leaderBoardsUserInfosRaw;
        }

        if (allGamersList != null)
        {
            allGamersList.SetFriendsItems(leaderBoardsUserInfos);
        }
    }

    private List<UserProfile> GetSocialInfoList(LeaderBoardsRankList leaderBoardsRankList, Provider provider)
    {
        var profileIds = new List<string>();
        if (leaderBoardsRankList.RankList != null && leaderBoardsRankList.RankList.Count > 0)
        {
            foreach (var leaderBoardItem in leaderBoardsRankList.RankList)
            {
                profileIds.Add(leaderBoardItem.SocialId);
            }
            //last item is for user status
            profileIds.Add(leaderBoardsRankList.UserRank.SocialId);
        }

        if (profileIds != null && profileIds.Count > 0)
            return SocialProfile.LoadFriendsByIDs(provider, profileIds);

        // A null result here makes CastToLeaderBoardUserInfo return an empty list.
        return null;
    }

    private List<LeaderBoardsUserInfo> CastToLeaderBoardUserInfo(List<UserProfile> userProfileList, List<LeaderBoardItem> leaderBoardItemList, LeaderBoardItem userInfo)
    {
        var leaderBoardsItemList = new List<LeaderBoardsUserInfo>();
        // Returns an empty list unless both the ranking and the loaded profiles are non-empty.
        // Each ranked item becomes a row; if none of them is the player, the player's own entry is
        // appended last, where SetAllGamersList can still move it to the fourth slot.
        if (leaderBoardItemList != null && leaderBoardItemList.Count > 0 && userProfileList != null && userProfileList.Count > 0)
        {
            bool hasValidUser = false; //for user never play the game status
            foreach (var leaderBoardItem in leaderBoardItemList)
            {
                var leaderBoardsUserInfo = SetLeaderBoardUserData(userProfileList, leaderBoardItem, userInfo);
                if (!leaderBoardsUserInfo.IsDefaultUser)
                    hasValidUser = true;
                leaderBoardsItemList.Add(leaderBoardsUserInfo);
            }

            if (!hasValidUser)
            {
                var leaderBoardsUserInfo = SetLeaderBoardUserData(userProfileList, userInfo, userInfo);
                leaderBoardsItemList.Add(leaderBoardsUserInfo);
            }
        }

        return leaderBoardsItemList;
    }

    private LeaderBoardsUserInfo SetLeaderBoardUserData(List<UserProfile> userProfileList, LeaderBoardItem leaderBoardItem, LeaderBoardItem userInfo)
    {
        var leaderBoardsUserInfo = new LeaderBoardsUserInfo();

        // Profile fields stay unset when no loaded profile matches the ID, and FriendsList then
        // shows the profile ID as the name.
        var userProfile = GetUserProfileById(leaderBoardItem.SocialId, userProfileList);
        if (userProfile != null)
        {
            leaderBoardsUserInfo.Email = userProfile.Email;
            leaderBoardsUserInfo.Username = userProfile.Username;
            leaderBoardsUserInfo.FirstName = userProfile.FirstName;
            leaderBoardsUserInfo.LastName = userProfile.LastName;
            leaderBoardsUserInfo.AvatarLink = userProfile.AvatarLink;
        }
        
        if(leaderBoardItem != null)
        {
            leaderBoardsUserInfo.ProfileId = leaderBoardItem.SocialId;
            leaderBoardsUserInfo.Status = leaderBoardItem.LeaderBoardStatus;
            leaderBoardsUserInfo.Level = leaderBoardItem.LeaderBoardLevel;
            leaderBoardsUserInfo.Position = leaderBoardItem.Rank;
            leaderBoardsUserInfo.Coins = leaderBoardItem.LeaderBoardBalance;
            leaderBoardsUserInfo.IsGiftSend = leaderBoardItem.GiftSend;
            // True for every row except the player's own; LeaderBoardsItem.HighlightOwnUser treats
            // false as the player's row.
            leaderBoardsUserInfo.IsDefaultUser = IsDefaultUser(leaderBoardItem.SocialId, userInfo.SocialId);
        }

        return leaderBoardsUserInfo;
    }

    private UserProfile GetUserProfileById(string userId, List<UserProfile> UserProfileList)
    {
        UserProfile userProfile = null;
        // Linear scan by exact ProfileId; the last match wins and null means no profile.
        if (UserProfileList != null && UserProfileList.Count > 0)
        {
            foreach (var currentUserProfile in UserProfileList)
            {
                if (currentUserProfile.ProfileId.Equals(userId))
                {
                    userProfile = currentUserProfile;
                }
            }
        }

        return userProfile;
    }

    private bool IsDefaultUser(string checkSocialId, string userSocialId)
    {
        return !checkSocialId.Equals(userSocialId);
    }
}
