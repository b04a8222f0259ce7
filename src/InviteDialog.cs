/*
 * Builds a scrollable grid of friend rows, each with a toggle, lets the user check or clear them
 * all at once, and sends an invite through SocialWrapper to the checked ones. Init must run before
 * the dialog is used: it rebuilds the rows from PlayerData, scrolls to the top and switches every
 * toggle on. Each row carries its own RequestData holding the friend's UID. OnAcceptClick reads
 * that UID back from every toggled-on child, so a row's toggle and its request data stay paired on
 * the same GameObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SmartLocalization;
using SmartLocalization.Editor;

public class InviteDialog : Dialog 
{
    #region Inspector

    public GameObject Friends;
    public GameObject ScrollableArea;
    public tk2dUIScrollableArea Scroll;
    [SerializeField]
    private tk2dUIToggleControl CheckAllButton;
    public GameObject FriendInstantiate;

    #endregion Inspector

    #region Private Vars

    private bool isCheckAll = false;

    #endregion Private Vars

    #region Properties

    /// <summary>
    /// Writing the flag also sets the select-all button's toggle, so the button always shows the
    /// current flag.
    /// </summary>
    private bool isCheckAllClicked 
    {
        get { return isCheckAll; } 
        set 
        { 
            isCheckAll = value;
            CheckAllButton.IsOn = isCheckAll;
        }
    }

    #endregion Properties
    
    public void OnAcceptClick()
    {
        // Collects the FriendUID of every row whose toggle is on. The dialog closes after the
        // invite call whatever was selected, even when no row is checked.
        List<string> requestIds = new List<string>();
        for(int i = 0;i < ScrollableArea.transform.childCount;i++)
        {
            if(ScrollableArea.transform.GetChild(i).GetComponent<tk2dUIToggleControl>().IsOn)
            {
                RequestData rd = ScrollableArea.transform.GetChild(i).GetComponent<RequestData>();
                requestIds.Add(rd.FriendUID);
            }
        }

        SocialWrapper.InviteFriends("Bring your friends to the game!", "Invite friends", requestIds.ToArray(), null);
        OnClosePressed();
    }

    public void Init()
    {
        SetMessageList();
        Scroll.Value = 0;
        // Clearing the flag first makes the following call take its check-all branch, so every
        // freshly built row starts checked.
        isCheckAllClicked = false;
        OnCheckAllClick();
    }

    /// <summary>
    /// Switches between checking and clearing every row. The flag is only written inside the loops,
    /// so with no rows it keeps its old value.
    /// </summary>
    public void OnCheckAllClick()
    {
        if (!isCheckAllClicked)
        {
            for (int i = 0; i < ScrollableArea.transform.childCount; i++)
            {
                ScrollableArea.transform.GetChild(i).GetComponent<tk2dUIToggleControl>().IsOn = true;
                isCheckAllClicked = true;
            }
        }
        else
        {
            for (int i = 0; i < ScrollableArea.transform.childCount; i++)
            {
                ScrollableArea.transform.GetChild(i).GetComponent<tk2dUIToggleControl>().IsOn = false;
                isCheckAllClicked = false;
            }
        }
    }

    private void destroyAllChildren()
    {
        for (int i = 0; i < ScrollableArea.transform.childCount; i++)
        {
            Destroy(ScrollableArea.transform.GetChild(i).gameObject);
        }
    }

    public void SetMessageList()
    {
        float height = 0;
        int counter = 0;
        int friendIndex = 0;
        destroyAllChildren();
        List<Friend> friends = new List<Friend>();
        if (PlayerData.AllFriends != null)
        {
            // The copy lets the removals below leave PlayerData.AllFriends untouched.
            for (friendIndex = 0; friendIndex < PlayerData.AllFriends.Count; friendIndex++)
            {
                friends.Add(PlayerData.AllFriends[friendIndex]);
            }
            // An entry of PlayerData.Friends is removed from the copy only when its UID equals the
            // UID at the same index in AllFriends.
            for (friendIndex = 0; friendIndex < PlayerData.Friends.Count; friendIndex++)
            {
                if (PlayerData.Friends[friendIndex].UID.Equals(PlayerData.AllFriends[friendIndex].UID))
                {
                    friends.Remove(PlayerData.Friends[friendIndex]);
                }
            }
            friendIndex = 0;

            // Lays out at most 10 rows of 2 friends, so no more than 20 friends are shown, and the
            // friend in row r, column c sits at (c*314, -r*75). ContentLength is the total height
            // minus 300: with 6 rows that is 450 - 300 = 150, and with fewer than 4 rows it is
            // negative.
            for (counter = 0; counter < 10 && friendIndex < friends.Count; counter++)
            {
                height += 75;

                for (int i = 0; i < 2 && friendIndex < friends.Count; i++)
                {
                    GameObject friend = (GameObject)Instantiate(FriendInstantiate.gameObject, new Vector3(0, 0, 0), Quaternion.identity);
                    friend.transform.parent = ScrollableArea.transform;
                    friend.transform.localPosition = new Vector3(i * 314, counter * -75, 0);
                    tk2dSprite Avatar = friend.transform.FindChild("Content").FindChild("Ramcek").FindChild("Avatar").GetComponent<tk2dSprite>();
                    LocalizedTextMesh Name = friend.transform.FindChild("Content").FindChild("Name").GetComponent<LocalizedTextMesh>();

                    string name = friends[friendIndex].Name;

                    //! Init messages
                    setRequestData(friend, friends, friendIndex);
                    SetMessageContent(Avatar, Name, friends[friendIndex].UID, name);

                    Scroll.ContentLength = height - 300;
                    friendIndex++;
                }
            }
        }
    }
    private void SetMessageContent(tk2dSprite Avatar, LocalizedTextMesh Name, string FriendUID, string FriendName)
    {
        PlayerData.CreatePlayerSprite(Avatar, FriendUID);
        Name.ChangeText(FriendName);
    }
    /// <summary>
    /// Stamps the row with the player's uid, the friend's UID and the INVITE type. OnAcceptClick
    /// later reads FriendUID back from this component.
    /// </summary>
    private void setRequestData(GameObject Friend, List<Friend> FriendsList, int counter)
    {
        RequestData rd = Friend.GetComponent<RequestData>();

        rd.PlayerUID = PlayerData.uid;
        rd.FriendUID = FriendsList[counter].UID;
        rd.Type = (int)RequestData.RequestType.INVITE;
    }
}
