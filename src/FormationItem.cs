using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FormationItem
{
    [Flags] public enum ItemType { Bomba = 1 << 0, Jahoda = 1 << 1, Pomaranc = 1 << 2, Hruska = 1 << 3, Balloon = 1 << 4, Oliva = 1 << 5, Ananas = 1 << 6 }  // real bit positions unknown; one bit per type, >= 20 bits in use
    public enum BonusType { None, Double, Freeze, Freedom, Pumpkin, DragonEgg, MoneyBag }
    public const int ItemTypeEverything = ~0;   // value unknown: mask of all valid ItemType bits
}
