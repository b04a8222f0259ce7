using UnityEngine;

/// <summary>
/// The freedom bonus: while active no bombs are thrown and the hazards rest.
/// </summary>
public class ScriptBonusFreedom : ScriptBonusEffect
{
    public void Activate()
    {
        gameObject.SetActive(true);
    }
}
