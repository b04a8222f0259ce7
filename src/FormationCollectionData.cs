using UnityEngine;

/// <summary>
/// A set of formations shared by the levels (Resources/Formations/*). Waves refer to its entries
/// by index.
/// </summary>
public class FormationCollectionData : MonoBehaviour
{
    [SerializeField]
    private Formation[] formations;

    public Formation GetFormation(int formationEntryID)
    {
        return formations[formationEntryID];
    }
}
