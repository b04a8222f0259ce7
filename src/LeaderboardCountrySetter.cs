/*
 * Shows one country button in the leaderboard panel. Its background and border reflect selection.
 * It shows a grey flag and a lock until the player reaches the country, and otherwise the avatar
 * of the top player in that country's list. Init must run before SetSelected or SetDeselected,
 * because InitGraphics reads the country, the waypoint controller and the player list set there.
 */
using UnityEngine;
using System.Collections.Generic;
using SmartLocalization;

public class LeaderboardCountrySetter : MonoBehaviour
{

    #region Inspector

    [SerializeField]
    private tk2dSlicedSprite SpriteBackground;

    [SerializeField]
    private tk2dSprite SpriteCountry;

    [SerializeField]
    private tk2dSlicedSprite SpriteCountryBorder;

    [SerializeField]
    private tk2dSprite SpritePlayer;

    [SerializeField]
    private tk2dSprite SpriteLock;

    [SerializeField]
    private tk2dUIItem UIButton;

    [SerializeField]
    private GameObject playerObj;
    #endregion Inspector

    #region Private vars

    private bool IsSelected;
    private int index;
    public Country Country;
    private bool isLocked;
    private WayPointsController WayPointController;

    #endregion Private vars

    #region Public Properties

    public int Index { get; private set; }
    public tk2dSlicedSprite Background { get; private set; }
    public tk2dUIItem Button { get; private set; }

    /// <summary>
    /// Recomputed on every read: index 0 gives all friends sorted by cups, and any other index
    /// gives the friends sorted by cups in that country index.
    /// </summary>
    public List<Friend> PlayersList 
    {
        get 
        {
            if (Index == 0) 
            {
                return PlayerData.SortFriendsByCups();
            }
            else
            {
                return PlayerData.SortFriendsByCupsInCountry(Index);
            }
        }
        private set { }
    }
    #endregion Properties

    /// <summary>
    /// The global item reports 41 more than its background height, and the panel uses this to leave
    /// space below it.
    /// </summary>
    public float GetHeight()
    {
        if (Country.CountryType == Country.Type.Global)
        {
            return SpriteBackground.renderer.bounds.size.y + 41;
        }
        return SpriteBackground.renderer.bounds.size.y;
    }

    public void Init(Country country, int index, WayPointsController WayPointControllers)
    {
        this.Country = country;
        this.Index = index;
        this.Button = UIButton;
        WayPointController = WayPointControllers;

        PlayersList = new List<Friend>();
        if (country.CountryType == Country.Type.Global)
        {
            PlayersList = PlayerData.SortFriendsByCups();
        }
        else
        {
            PlayersList = PlayerData.SortFriendsByCupsInCountry(index);
        }

		IsSelected = false;
        InitGraphics();
    }

    public bool IsLocked() 
    {
        return isLocked;
    }

    public void SetSelected()
    {
        IsSelected = true;

        InitGraphics();
    }

    public void SetDeselected()
    {
        IsSelected = false;

        InitGraphics();
    }

    private void InitGraphics()
    {
        if (IsSelected)
        {
            SpriteBackground.SetSprite("bg_player");
            SpriteCountryBorder.SetSprite("leaderboard_on");
        }
        else
        {
            SpriteBackground.SetSprite("face_bg");
            SpriteCountryBorder.SetSprite("leaderboard_off");
        }

        // The button is locked while the player's level is below the unlock level, or equal to it
        // while that level's waypoint isn't open. For Usa, which unlocks at 19: level 18 is
        // locked, level 19 depends on the waypoint, and level 20 is unlocked.
        if (PlayerData.currentLevel < Country.UnlockLevel ||
            (PlayerData.currentLevel == Country.UnlockLevel && !WayPointController.GetWayPoint(PlayerData.currentLevel).IsOpen()))
        {
            this.isLocked = true;
            SpriteCountry.SetSprite(Country.SpriteName + "_bw");
            SpriteLock.gameObject.SetActive(true);
            SpritePlayer.gameObject.SetActive(false);
            this.playerObj.SetActive(false);
        }
        else
        {
            this.isLocked = false;

            this.playerObj.SetActive(true);

            SpriteCountry.SetSprite(Country.SpriteName);
            SpriteLock.gameObject.SetActive(false);
            SpritePlayer.gameObject.SetActive(true);

            // Only the list's first entry, the leader, is drawn. When logged in, a real player
            // gets their own picture and a virtual one a preset avatar scaled to 0.95. When logged
            // out, virtual players still get their preset avatar, but real players fall back to
            // the generic avatar sprite.
            if (FB.IsLoggedIn)
            {
                if (!PlayersList[0].isVirtual)
                {
                    PlayerData.CreatePlayerSprite(SpritePlayer, PlayersList[0].UID);
                }
                else
                {
                    SpritePlayer.SetSprite(PlayersList[0].VirtualAvatar);
                    SpritePlayer.scale = new Vector3(0.95f, 0.95f, 0.95f);
                }
            }
            else
            {
                if (PlayersList[0].isVirtual)
                {
                    SpritePlayer.SetSprite(PlayersList[0].VirtualAvatar);
                    SpritePlayer.scale = new Vector3(0.95f, 0.95f, 0.95f);
                }
                else
                {
                    SpritePlayer.SetSprite("avatar");
                }
            }
        }
    }
}
