/*
 * Fills one leaderboard row from a Friend: avatar, rank text, name, cups and score. It adds a
 * medal for ranks one to three and a highlighted frame and background for the local player.
 */
using UnityEngine;

public class LeaderboardFriendScript : MonoBehaviour
{

    #region Fields

    [SerializeField]
    private tk2dSlicedSprite Background;

    [SerializeField]
    private tk2dSprite AvatarRamik;

    [SerializeField]
    private EasyFontTextMesh Position;

    [SerializeField]
    private tk2dSprite Avatar;
    [SerializeField]
    private tk2dSprite Trophy;
    [SerializeField]
    private EasyFontTextMesh FriendName;
    [SerializeField]
    private EasyFontTextMesh Cups;
    [SerializeField]
    private EasyFontTextMesh Score;
    #endregion Fields


    /// <summary>
    /// A countryIdx of -1 means the global board and shows TotalScores, while any other value shows
    /// the score in that country. Cups shows the same total in both cases.
    /// </summary>
    public void Init(bool isPlayer, Friend f, string position, int countryIdx = -1)
    {
        if (!f.isVirtual)
        {
            PlayerData.CreatePlayerSprite(Avatar, f.UID);
        }
        else
        {
            Avatar.SetSprite(f.VirtualAvatar);

            // Magic: ostali mi elementi nisu izgledali tako lepo :D
            Avatar.scale = new Vector3(1.25f, 1.25f, 1.25f);
        }
        Position.Text = position;
        FriendName.Text = f.Name;
        if (countryIdx > -1)
        {
            Cups.Text = f.Cups.ToString();
            Score.Text = f.GetScoreInCountry(countryIdx).ToString();
        }
        else
        {
            Cups.Text = f.Cups.ToString();
            Score.Text = f.TotalScores.ToString();
        }
        // Ranks arrive as strings, so the medal is chosen by comparing the text with 1, 2 or 3,
        // and any other rank hides the trophy.
        if (position.Equals("1"))
        {
            Trophy.SetSprite("medal_g");
        }
        else if (position.Equals("2"))
        {
            Trophy.SetSprite("medal_s");
        }
        else if (position.Equals("3"))
        {
            Trophy.SetSprite("medal_b");
        }
        else
        {
            Trophy.gameObject.SetActive(false);
        }

        if (isPlayer)
        {
            AvatarRamik.SetSprite("map_border1");
            Background.SetSprite("friendList_player");
        }
    }
}
