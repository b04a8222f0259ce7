using System;

/// <summary>
/// Item and bonus types thrown by formations. ItemType is a bit flag: a type's bit position is
/// also the index of its prefab in LevelController.itemsFullPrefab, which is sorted by ItemType.
/// </summary>
public class FormationItem
{
    #region Enums

    [Flags]
    public enum ItemType
    {
        Bomba = 1 << 0,
        Jahoda = 1 << 1,
        Pomaranc = 1 << 2,
        Hruska = 1 << 3,
        Balloon = 1 << 4,
        Oliva = 1 << 5,
        Ananas = 1 << 6,
        Paradajka = 1 << 7,
        Mozzarella = 1 << 8,
        Bazalka = 1 << 9,
        Sunka = 1 << 10,
        Huby = 1 << 11,
        Paprika = 1 << 12,
        Cibula = 1 << 13,
        Salama = 1 << 14,
        Brokolica = 1 << 15,
        Tuniak = 1 << 16,
        Kukurica = 1 << 17,
        Cesnak = 1 << 18,
        Chilli = 1 << 19
    }

    public enum BonusType
    {
        None,
        Double,
        Freeze,
        Freedom,
        Pumpkin,
        DragonEgg,
        MoneyBag
    }

    #endregion

    /// <summary>
    /// Every bit that has an item prefab (bits 0 to 19).
    /// </summary>
    public const int ItemTypeEverything = (1 << 20) - 1;
}
