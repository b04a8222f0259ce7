/*
 * Fills and animates one row of a friends leaderboard, either for a friend with a profile picture,
 * for the local player, or for a virtual friend with a named avatar sprite. Each Init method
 * records score and rank, trims the name, styles the row and shows the medal only for first place.
 * When ranks change, SwapStart shrinks the rank number to zero, along with the medal in first
 * place. SetPosition then writes the new rank and grows them back, and it plays the cup effect
 * when the row holds the medal.
 */
using UnityEngine;
using System.Collections;
using SmartLocalization;
using SmartLocalization.Editor;
using System.Collections.Generic;

public class FriendListAreaPlayer : MonoBehaviour {
    [SerializeField] private tk2dSprite Avatar;
	[SerializeField] private EasyFontTextMesh Name;
	[SerializeField] private EasyFontTextMesh Score;
	[SerializeField] private EasyFontTextMesh Position;
	[SerializeField] private tk2dSprite Background;
	[SerializeField] private tk2dSprite SpriteMedal;
    [SerializeField] private tk2dSprite SpritePhotoBorder;
    [SerializeField] private ParticleSystem ParticlesCup;
    [SerializeField] private AudioClip SoundCup;

    public int iScore { get; private set; }
    public int iPosition { get; private set; }

    public void InitAsFriend(int position, string name, int score, string Id) {
        iScore = score;
        iPosition = position;
        this.Position.Text = position.ToString();
        // Names are cut to 9 characters, and to 5 in first place, where the medal takes part of
        // the row. For example, "Alexandria" shows as "Alexa" in first place and as "Alexandri"
        // otherwise.
        if (name.Length > 9) {
            name = name.Substring(0, 9);
        }
        if ((position == 1) && (name.Length > 5)) {
            name = name.Substring(0, 5);
        }
        this.Name.Text = name;
        this.Name.Size = 20;
        this.Score.Text = score.ToString();
        this.Score.Size = 20;
        Background.SetSprite("friendList_bg");
        SpritePhotoBorder.SetSprite("map_border2");
        PlayerData.CreatePlayerSprite(Avatar, Id);
        
        SetMedal(position);
    }

    /// <summary>
    /// The local player's row uses larger text (22 instead of 20) and its own background. The
    /// avatar is only loaded when logged in to Facebook; otherwise Avatar is not changed here.
    /// </summary>
    public void InitAsPlayer(int position, string name, int score) {
        iScore = score;
        iPosition = position;
        this.Position.Text = position.ToString();
        if (name.Length > 9) {
            name = name.Substring(0, 9);
        }
        if ((position==1) && (name.Length > 5)) {
            name = name.Substring(0, 5);
        }
        this.Name.Text = name;
        this.Name.Size = 22;
        this.Score.Text = score.ToString();
        this.Score.Size = 22;
        Background.SetSprite("friendList_player");
        SpritePhotoBorder.SetSprite("map_border1");
        if (FB.IsLoggedIn) {            
            PlayerData.CreatePlayerSprite(Avatar, PlayerData.uid);
        }

        SetMedal(position);
    }

    public void InitAsVirtualFriend(int position, string name, int score, string avatar) {
        iScore = score;
        iPosition = position;
        this.Position.Text = position.ToString();
        if (name.Length > 9) {
            name = name.Substring(0, 9);
        }
        if ((position == 1) && (name.Length > 5)) {
            name = name.Substring(0, 5);
        }
        this.Name.Text = name;
        this.Name.Size = 20;
        this.Score.Text = score.ToString();
        this.Score.Size = 20;
        // Virtual friends take a sprite name straight from the caller, and the avatar's scale is
        // reset to one.
        Avatar.SetSprite(avatar);
        Avatar.scale = Vector3.one;
        Background.SetSprite("friendList_bg");
        SpritePhotoBorder.SetSprite("map_border1");
        
        SetMedal(position);
    }

    void SetMedal(int position) {
        if (position == 1) {
            SpriteMedal.gameObject.SetActive(true);
        } else {
            SpriteMedal.gameObject.SetActive(false);
        }
    }

    public void SetScoreText(int score) {        
        Score.Text = score.ToString();
        iScore = score;
    }

    /// <summary>
    /// A row leaving first place hides the medal. A row reaching first place shows the medal at
    /// zero scale, so the later grow starts from nothing. The cup particles, sound and medal grow
    /// run whenever the medal is active after the change, which includes a row that stays first.
    /// </summary>
    public IEnumerator SetPosition(int newPosition) {
        if ((iPosition == 1) && (newPosition > 1)) {
            SpriteMedal.gameObject.SetActive(false);
        } else if ((iPosition > 1) && (newPosition == 1)) {
            SpriteMedal.gameObject.SetActive(true);
            SpriteMedal.transform.localScale = Vector3.zero;
        }
        iPosition = newPosition;
        Position.Text = newPosition.ToString();
        // AnimScale always starts from zero, whatever the current scale, so the number pops in
        // even without SwapStart.
        yield return StartCoroutine(AnimScale(Position.transform, Vector3.one));
        
        if (SpriteMedal.gameObject.activeInHierarchy) {
            yield return new WaitForSeconds(0.35f);
            ParticlesCup.gameObject.SetActive(true);
            ParticlesCup.Play();
            ScriptAudio.PlaySound(SoundCup);
            yield return StartCoroutine(AnimScale(SpriteMedal.transform, Vector3.one*0.7f));
        }
    }

    public void SwapStart() {
        StartCoroutine(AnimScaleDown(Position.transform));
        if (iPosition == 1) {
            StartCoroutine(AnimScaleDown(SpriteMedal.transform));
        }
    }

    /// <summary>
    /// Each frame, t grows by 1.5 times the whole time since start, not the last frame's time, so
    /// the steps get larger. At 60 fps, t is about 1.5×k(k+1)/120 after k frames and passes 1 on
    /// the ninth, about 0.15 s. The last frame inside the loop uses a t below 1, so the final scale
    /// is set exactly afterwards.
    /// </summary>
    IEnumerator AnimScale(Transform obj, Vector3 finalScale) {
        float startTime = Time.realtimeSinceStartup;

        float t = 0;
        while (t < 1) {
            obj.localScale = myTween.easeOutBack(Vector3.zero, finalScale, t);
            yield return null;
            t += 1.5f*(Time.realtimeSinceStartup - startTime);
        }
        obj.localScale = finalScale;
    }

    /// <summary>
    /// Uses the same accelerating timing as AnimScale, shrinking linearly from full size to zero.
    /// </summary>
    IEnumerator AnimScaleDown(Transform obj) {
        float startTime = Time.realtimeSinceStartup;

        float t = 0;
        while (t < 1) {
            obj.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, t);
            yield return null;
            t += 1.5f * (Time.realtimeSinceStartup - startTime);
        }
        obj.localScale = Vector3.zero;
    }
}
