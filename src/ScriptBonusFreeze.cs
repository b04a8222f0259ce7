using UnityEngine;

/// <summary>
/// The freeze bonus: while active (for a while after it is switched on) the game runs slower.
/// </summary>
public class ScriptBonusFreeze : ScriptBonusEffect
{
    #region Fields

    private const float FreezeTimeScale = 0.5f;

    #endregion

    #region Properties

    /// <summary>
    /// The time scale the game runs at: slower while the bonus is active, else normal.
    /// </summary>
    public float TimeScale
    {
        get { return gameObject.activeSelf ? FreezeTimeScale : 1f; }
    }

    #endregion
}
