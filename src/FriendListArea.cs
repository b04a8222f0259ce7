/*
 * Init rebuilds the strip: it destroys the old rows, merges and ranks the friends, and places one
 * row per entry at a horizontal slot derived from its position. playerRow, set by Init, is the row
 * the animation works on, so Init must run first. The animation finds the place a new score earns
 * and slides the player's row and the overtaken rows between slots in real time. It then has each
 * row apply its new position and raises OnAnimationEnded with the outcome.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SmartLocalization;

/// <summary>
/// The friends' scores on one level, shown as a strip of rows under the result dialogs: the
/// player, Facebook friends and virtual friends, best score first (the player ahead of friends
/// with the same score). StartChangePositionAnimation moves the player's row to the place its
/// new score earns and reports Cup (now first), NoCup (moved up) or None (same place).
/// </summary>
public class FriendListArea : Area
{
    public enum PositionResultChange
    {
        None,
        Cup,
        NoCup
    }

    private const float MOVE_TIME = 0.6f;

    #region Inspector

    [SerializeField]
    private FriendListAreaPlayer rowPrefab;

    [SerializeField]
    private Transform content;

    [SerializeField]
    private float rowSpacing = 160f;

    #endregion Inspector

    public event Action<PositionResultChange> OnAnimationEnded;

    private List<FriendListAreaPlayer> rows = new List<FriendListAreaPlayer>();
    private FriendListAreaPlayer playerRow;

    public void Init(int level)
    {
        foreach (FriendListAreaPlayer row in rows)
        {
            Destroy(row.gameObject);
        }
        rows.Clear();

        // scores is indexed from zero, so level 3 reads scores[2]. A level beyond the list counts
        // as 0.
        int playerScore = (PlayerData.scores.Count >= level) ? PlayerData.scores[level - 1] : 0;

        List<Friend> friends = GetFriends();
        // Stable order: best score first; the player is inserted before the first lower score.
        friends.Sort((Friend a, Friend b) => b.GetScoreByLevel(level) - a.GetScoreByLevel(level));

        int position = 1;
        bool playerAdded = false;
        foreach (Friend friend in friends)
        {
            int score = friend.GetScoreByLevel(level);
            // The player goes before the first friend whose score is not higher. With friends on
            // 500, 300 and 300 and the player on 300, the order is 500, You, 300, 300 at positions
            // 1 to 4.
            if (!playerAdded && playerScore >= score)
            {
                playerRow = CreateRow(position);
                playerRow.InitAsPlayer(position, LanguageManager.Instance.GetTextValue("FriendList.You"), playerScore);
                playerAdded = true;
                position++;
            }

            FriendListAreaPlayer row = CreateRow(position);
            if (friend.isVirtual)
            {
                row.InitAsVirtualFriend(position, friend.Name, score, friend.VirtualAvatar);
            }
            else
            {
                row.InitAsFriend(position, friend.Name, score, friend.UID);
            }
            position++;
        }
        // With no friends, or only higher ones, the player comes last.
        if (!playerAdded)
        {
            playerRow = CreateRow(position);
            playerRow.InitAsPlayer(position, LanguageManager.Instance.GetTextValue("FriendList.You"), playerScore);
        }
    }

    /// <summary>
    /// Friends playing plus everyone on the leaderboard (which holds the virtual friends), each
    /// once, without the player.
    /// </summary>
    private List<Friend> GetFriends()
    {
        List<Friend> friends = new List<Friend>();
        List<string> uids = new List<string>();
        // A null source is skipped, and so is the player's own UID. A UID already taken from an
        // earlier source is not added again, so a friend in both lists keeps the object from
        // PlayerData.Friends.
        List<Friend>[] sources = { PlayerData.Friends, PlayerData.SortFriendsByCups() };
        foreach (List<Friend> source in sources)
        {
            if (source == null)
            {
                continue;
            }
            foreach (Friend friend in source)
            {
                if (!string.Equals(friend.UID, PlayerData.uid) && !uids.Contains(friend.UID))
                {
                    uids.Add(friend.UID);
                    friends.Add(friend);
                }
            }
        }
        return friends;
    }

    private FriendListAreaPlayer CreateRow(int position)
    {
        FriendListAreaPlayer row = Instantiate(rowPrefab) as FriendListAreaPlayer;
        row.transform.parent = content;
        row.transform.localPosition = SlotPosition(position);
        row.gameObject.SetActive(true);
        rows.Add(row);
        return row;
    }

    private Vector3 SlotPosition(int position)
    {
        // Position 1 sits at x 0 and position 3 at x 320 with the default spacing.
        return new Vector3((position - 1) * rowSpacing, 0, 0);
    }

    public void StartChangePositionAnimation(int score)
    {
        StartCoroutine(AnimChangePosition(score));
    }

    private IEnumerator AnimChangePosition(int score)
    {
        PositionResultChange result = PositionResultChange.None;

        // A score that is not higher leaves the strip as it is and reports None.
        if (score > playerRow.iScore)
        {
            playerRow.SetScoreText(score);

            int oldPosition = playerRow.iPosition;
            // The new place is one plus the number of other rows strictly above the score, so a
            // tie keeps the player ahead, as in Init. With rows 500, 400 and You, a score of 450
            // gives position 2.
            int newPosition = 1;
            foreach (FriendListAreaPlayer row in rows)
            {
                if (row != playerRow && row.iScore > score)
                {
                    newPosition++;
                }
            }

            if (newPosition < oldPosition)
            {
                // The rows overtaken move one place down while the player's row moves up.
                List<FriendListAreaPlayer> overtaken = new List<FriendListAreaPlayer>();
                foreach (FriendListAreaPlayer row in rows)
                {
                    // With old position 3 and new position 2, only the row at 2 is overtaken, and
                    // it moves to 3.
                    if (row != playerRow && row.iPosition >= newPosition && row.iPosition < oldPosition)
                    {
                        overtaken.Add(row);
                        row.SwapStart();
                    }
                }
                playerRow.SwapStart();

                // AnimMove reads each overtaken row's iPosition as its old slot, so SetPosition is
                // called only after the move ends.
                yield return StartCoroutine(AnimMove(overtaken, newPosition, oldPosition));

                foreach (FriendListAreaPlayer row in overtaken)
                {
                    row.StartCoroutine(row.SetPosition(row.iPosition + 1));
                }
                // Only the player's SetPosition is awaited; the other rows run theirs alongside
                // it.
                yield return playerRow.StartCoroutine(playerRow.SetPosition(newPosition));

                result = (newPosition == 1) ? PositionResultChange.Cup : PositionResultChange.NoCup;
            }
        }

        // The event is raised for every outcome, None included.
        if (OnAnimationEnded != null)
        {
            OnAnimationEnded(result);
        }
    }

    /// <summary>
    /// Real time, so the strip also moves while the game's time is stopped.
    /// </summary>
    private IEnumerator AnimMove(List<FriendListAreaPlayer> overtaken, int newPosition, int oldPosition)
    {
        float startTime = Time.realtimeSinceStartup;
        float t = 0;
        while (t < 1)
        {
            // The player's row and the overtaken rows share one t, so they arrive together. The
            // assignments after the loop put them exactly on their slots, because t can pass 1.
            playerRow.transform.localPosition = Vector3.Lerp(SlotPosition(oldPosition), SlotPosition(newPosition), t);
            foreach (FriendListAreaPlayer row in overtaken)
            {
                row.transform.localPosition = Vector3.Lerp(SlotPosition(row.iPosition), SlotPosition(row.iPosition + 1), t);
            }
            yield return null;
            t = (Time.realtimeSinceStartup - startTime) / MOVE_TIME;
        }
        playerRow.transform.localPosition = SlotPosition(newPosition);
        foreach (FriendListAreaPlayer row in overtaken)
        {
            row.transform.localPosition = SlotPosition(row.iPosition + 1);
        }
    }
}
