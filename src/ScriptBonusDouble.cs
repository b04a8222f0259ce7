using UnityEngine;

/// <summary>
/// The double bonus: while active, the points scored are also collected here; when it finishes
/// the level adds them to the score a second time.
/// </summary>
public class ScriptBonusDouble : ScriptBonusEffect
{
    #region Properties

    public int Score { get; set; }

    #endregion

    protected override void OnEnable()
    {
        Score = 0;
        base.OnEnable();
    }
}
