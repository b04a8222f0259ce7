using System;
using UnityEngine;

/// <summary>
/// One wave of a level: a formation picked at random from the wave's entries of a collection.
/// Waves with the same GroupID (above 0) are shuffled among themselves on every pass.
/// </summary>
[Serializable]
public class Wave
{
    #region Fields

    public int GroupID;
    [SerializeField]
    private FormationCollectionData collection;
    [SerializeField]
    private int[] formationEntryIDs;

    /// <summary>
    /// The formation chosen by the last Init.
    /// </summary>
    [NonSerialized]
    public Formation Formation;

    #endregion

    public void Init()
    {
        Formation = collection.GetFormation(formationEntryIDs[UnityEngine.Random.Range(0, formationEntryIDs.Length)]);
    }

    public bool Contain(FormationCollectionData formationCollectionData, int formationEntryID)
    {
        return collection == formationCollectionData && Array.IndexOf(formationEntryIDs, formationEntryID) >= 0;
    }
}
