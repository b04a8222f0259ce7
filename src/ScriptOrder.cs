/*
 * Tracks one pizza order: Init picks the type and fills a table of missing pieces from the shared
 * recipe table, TakeIn counts pieces down as they arrive, and GetItemsMask and isCompleted read
 * what is left. ResetIngredients refills the same table for the current type. Init must come
 * first, because before it the table is empty, so isCompleted reads true and TakeIn refuses every
 * item.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pizza of the orders bar: the ingredients its type needs and how many are still missing.
/// </summary>
public class ScriptOrder : MonoBehaviour
{
    #region Enums

    /// <summary>
    /// Each of the thirteen types has an entry in recipes, so recipes[PizzaType] never misses a
    /// key.
    /// </summary>
    public enum Type
    {
        Margherita,
        LaNapoletana,
        Funghi,
        AlVerde,
        HotHawaii,
        Mexicana,
        Pepperoni,
        Vegetariana,
        Broccoli,
        Onioni,
        TonnoECipolle,
        Mockba,
        RedHeat
    }

    #endregion

    #region Fields

    /// <summary>
    /// Pieces of each ingredient a pizza needs.
    /// </summary>
    private const int PiecesPerIngredient = 2;

    /// <summary>
    /// Shared by every order, and each recipe lists three ingredients, so a fresh order waits for 3
    /// × 2 = 6 pieces.
    /// </summary>
    private static readonly Dictionary<Type, FormationItem.ItemType[]> recipes = new Dictionary<Type, FormationItem.ItemType[]>
    {
        { Type.Margherita, new [] { FormationItem.ItemType.Paradajka, FormationItem.ItemType.Mozzarella, FormationItem.ItemType.Bazalka } },
        { Type.LaNapoletana, new [] { FormationItem.ItemType.Paradajka, FormationItem.ItemType.Mozzarella, FormationItem.ItemType.Oliva } },
        { Type.Funghi, new [] { FormationItem.ItemType.Paradajka, FormationItem.ItemType.Mozzarella, FormationItem.ItemType.Huby } },
        { Type.AlVerde, new [] { FormationItem.ItemType.Mozzarella, FormationItem.ItemType.Bazalka, FormationItem.ItemType.Brokolica } },
        { Type.HotHawaii, new [] { FormationItem.ItemType.Sunka, FormationItem.ItemType.Ananas, FormationItem.ItemType.Chilli } },
        { Type.Mexicana, new [] { FormationItem.ItemType.Kukurica, FormationItem.ItemType.Paprika, FormationItem.ItemType.Chilli } },
        { Type.Pepperoni, new [] { FormationItem.ItemType.Paradajka, FormationItem.ItemType.Mozzarella, FormationItem.ItemType.Salama } },
        { Type.Vegetariana, new [] { FormationItem.ItemType.Paprika, FormationItem.ItemType.Huby, FormationItem.ItemType.Cibula } },
        { Type.Broccoli, new [] { FormationItem.ItemType.Mozzarella, FormationItem.ItemType.Brokolica, FormationItem.ItemType.Cesnak } },
        { Type.Onioni, new [] { FormationItem.ItemType.Paradajka, FormationItem.ItemType.Cibula, FormationItem.ItemType.Cesnak } },
        { Type.TonnoECipolle, new [] { FormationItem.ItemType.Paradajka, FormationItem.ItemType.Tuniak, FormationItem.ItemType.Cibula } },
        { Type.Mockba, new [] { FormationItem.ItemType.Sunka, FormationItem.ItemType.Salama, FormationItem.ItemType.Huby } },
        { Type.RedHeat, new [] { FormationItem.ItemType.Salama, FormationItem.ItemType.Paprika, FormationItem.ItemType.Chilli } }
    };

    /// <summary>
    /// Pieces still needed per ingredient of the current recipe; keys stay at 0 once filled rather
    /// than being removed.
    /// </summary>
    private readonly Dictionary<FormationItem.ItemType, int> missing = new Dictionary<FormationItem.ItemType, int>();

    #endregion

    #region Properties

    public Type PizzaType { get; private set; }

    public bool isCompleted
    {
        // An empty table also gives mask 0, which is why an order reads as completed before Init.
        get { return GetItemsMask() == 0; }
    }

    #endregion

    public void Init(Type type)
    {
        PizzaType = type;
        ResetIngredients();
    }

    /// <summary>
    /// Every ingredient is missing again (the pizza went to the trash).
    /// </summary>
    public void ResetIngredients()
    {
        // Clearing first matters when Init changes the type: otherwise the old recipe's
        // ingredients would stay in the table.
        missing.Clear();
        foreach (FormationItem.ItemType itemType in recipes[PizzaType])
        {
            missing[itemType] = PiecesPerIngredient;
        }
    }

    /// <summary>
    /// Mask of the ingredients still missing.
    /// </summary>
    public int GetItemsMask()
    {
        int mask = 0;
        foreach (KeyValuePair<FormationItem.ItemType, int> pair in missing)
        {
            if (pair.Value > 0)
            {
                // ORs the item types' integer values. For example, a Margherita that has received
                // both Paradajka pieces yields Mozzarella | Bazalka.
                mask |= (int)pair.Key;
            }
        }
        return mask;
    }

    public bool Contain(FormationItem.ItemType itemType)
    {
        // Tells whether the recipe uses the item at all, not whether it is still missing, since
        // filled keys remain at 0.
        return missing.ContainsKey(itemType);
    }

    /// <summary>
    /// Takes one piece; false when the pizza does not need it.
    /// </summary>
    public bool TakeIn(FormationItem.ItemType itemType)
    {
        int count;
        // A zero count is refused so counts never go below 0: a third Mozzarella on a Margherita
        // returns false and changes nothing.
        if (!missing.TryGetValue(itemType, out count) || count == 0)
        {
            return false;
        }
        missing[itemType] = count - 1;
        return true;
    }
}
