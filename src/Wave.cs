using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Wave
{
    public int GroupID;
    public Formation Formation;
    public void Init() => throw null;
    public bool Contain(FormationCollectionData formationCollectionData, int formationEntryID) => throw null;
}
