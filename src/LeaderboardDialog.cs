/*
 * Lists ranked players in a scrollable dialog and rebuilds the rows whenever the panel switches
 * country. The panel calls Initialize with the global list first. On later switches it runs
 * ReinitDialog as a coroutine, which waits for the dialog to reach Off before rebuilding it and
 * reopening it. Showing the dialog also shows the country panel, and closing it hides the panel,
 * so the two appear and disappear together.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;
using SmartLocalization.Editor;

public class LeaderboardDialog : ScrollableDialog
{

    #region Inspector
    [SerializeField]
    private GameObject ScrollableArea;

    [SerializeField]
    private tk2dUIScrollableArea Scroll;

    [SerializeField]
    private GameObject FacebookMessage;

    [SerializeField]
    private tk2dUIMask BottomMask;

    [SerializeField]
    private LocalizedTextMesh Title;
    [SerializeField]
    private LocalizedTextMesh TitleBottom;

    [SerializeField]
    private LeaderboardFriendScript LeaderboardFriend;
    [SerializeField]
    private LeaderboardCountryPanel PanelLeaderboard;
    #endregion Inspector

    private void destroyAllChildren()
    {
        for (int i = 0; i < ScrollableArea.transform.childCount; i++)
        {
            Destroy(ScrollableArea.transform.GetChild(i).gameObject);
        }
    }

    protected override void OnShow()
    {
        if (!this.PanelLeaderboard.gameObject.activeInHierarchy)
        {
            this.PanelLeaderboard.Show();
        }
    }

    protected override void OnHide()
    {
        base.OnHide();
    }

    public override void OnClosePressed()
    {
        base.OnClosePressed();
        if (this.PanelLeaderboard.gameObject.activeInHierarchy)
        {
            this.PanelLeaderboard.Hide();
        }
    }

    public void Initialize(List<Friend> Content)
    {
        // Both login states build the global list, and when logged out the Facebook prompt is
        // shown as well.
        if (FB.IsLoggedIn)
        {
            this.SetBestNinjasList(Content, true, 0);
            FacebookMessage.SetActive(false);
        }
        else
        {
            this.SetBestNinjasList(Content, true, 0);

            FacebookMessage.SetActive(true);

            this.SetTitle(0, true);
        }
    }

    private void SetBestNinjasList(List<Friend> sortedFriends, bool global, int countryIdx)
    {
        destroyAllChildren();
        Scroll.Value = 0;

        int height = 0;

        // Title keys are built from countryIdx + 1, so countryIdx 0 uses key
        // DialogLeaderboards.Title1 when the board isn't global.
        this.SetTitle(countryIdx + 1, global);

        Vector3 position;

        int counter = 0;
        for (int i = 0; i < sortedFriends.Count; i++)
        {
            Friend f = sortedFriends[i];

            // Only players with cups are ranked, plus the local player even with zero cups. Ranks
            // count shown rows only, so a skipped friend leaves no gap in the numbering.
            if (f.Cups > 0 || (f.UID.Equals(PlayerData.uid) && f.Cups == 0))
            {
                // Rows are placed 105 apart from y -27, while the content grows by 107 per row.
                // The i == 0 case gives the same position the general formula would.
                height += 107;

                if (i == 0)
                {
                    position = new Vector3(30, -27, 0);
                }
                else
                {
                    position = new Vector3(30, -counter * 105 - 27, 0);
                }

                LeaderboardFriendScript leadFriend = Instantiate(LeaderboardFriend) as LeaderboardFriendScript;
                leadFriend.transform.parent = ScrollableArea.transform;
                leadFriend.transform.localPosition = position;

                if (global)
                {
                    leadFriend.Init(f.UID.Equals(PlayerData.uid), f, (counter + 1).ToString());
                }
                else
                {
                    leadFriend.Init(f.UID.Equals(PlayerData.uid), f, (counter + 1).ToString(), countryIdx);
                }

                counter++;
            }
        }

        Scroll.ContentLength = height;

        InitMaskSizes(height);
    }

    private void SetTitle(int countryIdx, bool global)
    {
        Title.LocalizedKey = "DialogLeaderboards.Title";
        TitleBottom.gameObject.SetActive(true);

        if (global)
        {
            TitleBottom.LocalizedKey = "PanelLeaderboardCountries.World";
        }
        else
        {
            TitleBottom.LocalizedKey = "DialogLeaderboards.Title" + countryIdx;
        }
    }

    /// <summary>
    /// Starts a social login from the leaderboard and records that the login came from the map.
    /// </summary>
    private void OnClickConnectButton(tk2dUIItem clickedUIItem)
    {
        SocialWrapper.Login(SocialWrapper.ConnectLocation.Leaderboard);
        PlayerData.LoginFromMap = true;
    }

    /// <summary>
    /// The result is set to Next, then the coroutine polls until the state is Off before destroying
    /// and rebuilding the rows, and pauses 0.2 s after that. Panel index 0 builds the global list,
    /// and index n builds country n - 1. For example, index 2 gives countryIdx 1 and title key
    /// DialogLeaderboards.Title2.
    /// </summary>
    public IEnumerator ReinitDialog(int index, List<Friend> Content)
    {
        ResultState = Dialog.Result.Next;

        while (CurrentState != State.Off)
        {
            yield return null;
        }

        yield return new WaitForSeconds(0.2f);
        if (index == 0)
        {
            SetBestNinjasList(Content, true, index);
        }
        else
        {
            SetBestNinjasList(Content, false, index - 1);
        }
        this.ShowDialog();
    }
}
