// Stand-in for 2D Toolkit's sprite animator: Play() runs a clip for a fixed time of game time, then reports completion.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public string name = "";
}

public class tk2dSpriteAnimator : MonoBehaviour
{
    // Every clip of the game is short; the stand-in plays each for this long (scaled time).
    public const float CLIP_TIME = 0.5f;

    public Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> AnimationCompleted;

    [SerializeField] private tk2dSpriteAnimationClip defaultClip;

    private bool playing;
    private float clipTime;

    public void Play()
    {
        playing = true;
        clipTime = 0f;
    }

    private void Update()
    {
        if (!playing)
        {
            return;
        }
        clipTime += Time.deltaTime;
        if (clipTime >= CLIP_TIME)
        {
            playing = false;
            if (AnimationCompleted != null)
            {
                AnimationCompleted(this, defaultClip);
            }
        }
    }
}
