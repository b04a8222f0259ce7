using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Friend
{
    // Declared for PlayerData until the MENU helper's Friend is merged.
    private string uid;
    private string name;
    private bool isVirtualFriend;
    private string virtualAvatar;

    public Friend(string uid, string name, bool isVirtual, string virtualAvatar)
    {
        this.uid = uid;
        this.name = name;
        this.isVirtualFriend = isVirtual;
        this.virtualAvatar = virtualAvatar;
    }

    public Dictionary<int, int> Scores = new Dictionary<int, int>();

    public string UID => throw null;
    public string Name => throw null;
    public bool isVirtual => throw null;
    public string VirtualAvatar => throw null;
    public int Cups => throw null;
    public int TotalScores => throw null;
    public int GetScoreInCountry(int countryIndex) => throw null;
    public int GetScoreByLevel(int level) => throw null;
}
