using UnityEngine;

/// <summary>
/// The glow behind a dialog item: its sprite pulses between faint and full while the component is
/// enabled. ScriptScaleDialogItems enables it once the item has scaled in.
/// </summary>
public class GlowScript : MonoBehaviour
{
    #region Inspector

    [SerializeField] private tk2dSprite glow;

    /// <summary>
    /// Pulses per second.
    /// </summary>
    [SerializeField] private float speed = 1f;

    #endregion Inspector

    private float phase = 0f;

    private void Update()
    {
        phase += speed * Time.deltaTime;
        float alpha = 0.6f + 0.4f * Mathf.Cos(phase * 2f * Mathf.PI);
        glow.color = new Color(glow.color.r, glow.color.g, glow.color.b, alpha);
    }
}
