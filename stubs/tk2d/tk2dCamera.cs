// Stand-in for 2D Toolkit's camera: a pixel camera of the game's native resolution, centred on the origin.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public int nativeResolutionWidth = 1280;
    public int nativeResolutionHeight = 720;

    // The visible area in world units (pixels), origin at the screen centre.
    public Rect ScreenExtents
    {
        get { return new Rect(-nativeResolutionWidth / 2f, -nativeResolutionHeight / 2f, nativeResolutionWidth, nativeResolutionHeight); }
    }
}
