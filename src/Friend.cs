using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Friend
{
    public string UID => throw null;
    public string Name => throw null;
    public bool isVirtual => throw null;
    public string VirtualAvatar => throw null;
    public int Cups => throw null;
    public int TotalScores => throw null;
    public int GetScoreInCountry(int countryIndex) => throw null;
    public int GetScoreByLevel(int level) => throw null;
}
