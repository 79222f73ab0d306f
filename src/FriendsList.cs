/*
 * Renders LeaderBoardsUserInfo rows as FriendItemObject prefabs under TableObject, which may carry
 * an NGUI UITable, a UIGrid or both. SetFriendsItems stores the rows and rebuilds: existing
 * children are destroyed, one LeaderBoardsItem is filled per row, and the layout is repositioned.
 */
using System.Collections.Generic;
using Core;
using Core.Server.Handlers;
using Core.Server.Request;
using Core.Server.Response;
using MintSocial;
using UnityEngine;

public class FriendsList : MonoBehaviour
{
    public GameObject TableObject; //assign the table in the inspector
    public GameObject FriendItemObject;
    public UIScrollView ScrollView;

    UITable table;
    UIGrid grid;
    List<LeaderBoardsItem> LeaderBoardsItemList;
    List<LeaderBoardsUserInfo> leaderBoardsItemList;

    void Start()
    {
        //get a reference to the UITable component
        table = TableObject.GetComponent<UITable>();
        grid = TableObject.GetComponent<UIGrid>();

        //force repositioning of the items:
        RepositionTable();
    }

    void FillTable()
    {
        LeaderBoardsItemList = new List<LeaderBoardsItem>();
        ClearTable();

        // Rows are only built when the list is non-empty and TableObject has no children left
        // after ClearTable; otherwise the table stays empty.
        if (leaderBoardsItemList != null && leaderBoardsItemList.Count > 0 && TableObject.transform.childCount == 0)
        {

            var i = 0;
            foreach (var leaderBoardsUserInfo in leaderBoardsItemList)
            {
                //create a new item and add it to the table
                GameObject newItem = NGUITools.AddChild(TableObject, FriendItemObject);

                //ressign the scroll view, since for some reason this prefab like to forget what it is
                var dragScrollView = newItem.GetComponent<UIDragScrollView>();
                if (dragScrollView != null)
                    dragScrollView.scrollView = ScrollView;

                //change the item properties:
                var currentItem = newItem.GetComponent<LeaderBoardsItem>();
                if (currentItem != null)
                {
                    // Rows without a first name show the profile ID instead.
                    var name = leaderBoardsUserInfo.FirstName;
                    if (string.IsNullOrEmpty(name))
                        name = leaderBoardsUserInfo.ProfileId;

                    currentItem.Name.text = name;
                    currentItem.AvatarLink = leaderBoardsUserInfo.AvatarLink;
                    currentItem.Id = leaderBoardsUserInfo.ProfileId;
                    currentItem.GiftUuid = leaderBoardsUserInfo.GiftUuid;

                    currentItem.Level.text = leaderBoardsUserInfo.Level.ToString();
                    currentItem.SetStatus(leaderBoardsUserInfo.Status);
                    currentItem.SetPosition(leaderBoardsUserInfo.Position);
                    currentItem.SetCoins(leaderBoardsUserInfo.Coins);
                    // SetGiftStatus runs before HighlightOwnUser, so the player's own row ends
                    // with its gift controls hidden.
                    currentItem.SetGiftStatus(leaderBoardsUserInfo.IsGiftSend);
                    currentItem.HighlightOwnUser(leaderBoardsUserInfo.IsDefaultUser);

                    LeaderBoardsItemList.Add(currentItem);
                }

                i++;
            }

            //force repositioning of the items:
            RepositionTable();
        }
    }

    public void SetFriendsItems(List<LeaderBoardsUserInfo> leaderBoardsItemList)
    {
        this.leaderBoardsItemList = leaderBoardsItemList;
        FillTable();
    }

    void RepositionTable()
    {
        //one way how to reposition the table via scripting
        if (table != null)
            table.Reposition();

        if (grid != null)
        {
            // Splits the children over two lines: 7 items give maxPerLine 4, so lines of 4 and 3.
            grid.maxPerLine = Mathf.CeilToInt(TableObject.transform.childCount / 2f);
            grid.Reposition();
        }
    }

    void ClearTable()
    {
        // Destroys the children of whichever layout component exists, repositioning after each.
        if (table != null)
        {
            foreach (var child in table.GetChildList())
            {
                NGUITools.Destroy(child.gameObject);
            }

            RepositionTable();
        }

        if (grid != null)
        {
            foreach (var child in grid.GetChildList())
            {
                NGUITools.Destroy(child.gameObject);
            }

            RepositionTable();
        }
    }
}
