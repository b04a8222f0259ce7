using System.Collections;
using UnityEngine;

/// <summary>
/// The juice splash left behind a sliced item: it shows in the item's colour and fades away over
/// its duration, then destroys itself.
/// </summary>
public class ScriptSplash : MonoBehaviour
{
    #region Fields

    [SerializeField]
    private tk2dSprite sprite;

    private Color splashColor = Color.white;
    private float duration = 3f;

    #endregion

    #region Properties

    public Color color
    {
        set
        {
            splashColor = value;
            sprite.color = value;
        }
    }

    public float scale
    {
        set { transform.localScale = Vector3.one * value; }
    }

    public float Duration
    {
        set { duration = value; }
    }

    #endregion

    private IEnumerator Start()
    {
        float t = 0;
        while (t < 1)
        {
            sprite.color = new Color(splashColor.r, splashColor.g, splashColor.b, 1 - t);
            yield return null;
            t += Time.deltaTime / duration;
        }
        Destroy(gameObject);
    }
}
