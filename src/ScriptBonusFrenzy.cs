using UnityEngine;

/// <summary>
/// The bonus wave's effect. LevelController switches it on for the wave and off once every item
/// of the wave is gone; the game reads it as "the bonus wave runs".
/// </summary>
public class ScriptBonusFrenzy : MonoBehaviour
{
}
