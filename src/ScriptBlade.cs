using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blade of one swipe (one per mouse drag or finger). Every move cuts the items whose collider
/// the stretch since the last position crosses on screen (depth does not matter). Three or more
/// ingredients in one swipe make a combo, reported when the swipe ends. A bomb that is not
/// deflected interrupts the swipe.
/// </summary>
public class ScriptBlade : MonoBehaviour
{
    #region Enums

    public enum BladeType
    {
        Default,
        Freeze,
        Freedom,
        Double
    }

    #endregion

    #region Fields

    /// <summary>
    /// Chance in percent of a critical cut with the sword's Critical ability.
    /// </summary>
    private const int CriticalChance = 10;
    private const int ComboMinItems = 3;

    public event Action<ScriptBlade> OnCombo;
    public event Action<ScriptBlade, ScriptModel> OnModelHit;
    public event Action<ScriptBlade, ScriptFeature> OnFeatureHit;

    /// <summary>
    /// One trail per blade type, indexed by BladeType.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] emissions;

    private readonly List<ScriptModel> modelsHit = new List<ScriptModel>();
    private readonly List<ScriptFeature> featuresHit = new List<ScriptFeature>();

    #endregion

    #region Properties

    /// <summary>
    /// The look of new blades; the bonuses set it while they run.
    /// </summary>
    public static BladeType DefaultType { get; set; }

    public bool isInterrupted { get; private set; }

    public Vector3 LastCutPosition { get; private set; }

    public int ItemsInCombo { get; private set; }

    #endregion

    private void Start()
    {
        for (int i = 0; i < emissions.Length; i++)
        {
            emissions[i].enableEmission = i == (int)DefaultType;
        }
    }

    public void MoveTo(Vector3 position)
    {
        Vector3 from = transform.position;
        transform.position = position;
        if (isInterrupted)
        {
            return;
        }
        Vector3 delta = position - from;

        // A copy: a bomb hit clears the active items while the hits are handed out.
        foreach (ScriptModel model in LevelController.ActiveItems.ToArray())
        {
            if (model == null || !model.canSlice || modelsHit.Contains(model) || !IsCrossed(model, from, position))
            {
                continue;
            }
            modelsHit.Add(model);

            bool isFreezed = model.isFreezed;
            if (model.isBomb && !model.isDeflectable)
            {
                isInterrupted = true;
            }
            bool isCritical = !model.isBomb && !isFreezed && IsCriticalCut();
            model.Cut(delta, Common.Angle(delta), isCritical);

            if (!model.isBomb && !model.isBonus && !isFreezed && model.ItemType != FormationItem.ItemType.Balloon)
            {
                ItemsInCombo++;
                LastCutPosition = model.transform.position;
            }
            if (OnModelHit != null)
            {
                OnModelHit(this, model);
            }
            if (isInterrupted)
            {
                return;
            }
        }

        foreach (ScriptFeature feature in ScriptFeature.Features.ToArray())
        {
            if (!featuresHit.Contains(feature) && IsCrossed(feature, from, position))
            {
                featuresHit.Add(feature);
                if (OnFeatureHit != null)
                {
                    OnFeatureHit(this, feature);
                }
            }
        }
    }

    /// <summary>
    /// Ends the swipe: the trails stop and a combo, if any, is reported.
    /// </summary>
    public void DisableAllEmissions()
    {
        foreach (ParticleSystem emission in emissions)
        {
            emission.enableEmission = false;
        }
        if (!isInterrupted && ItemsInCombo >= ComboMinItems && OnCombo != null)
        {
            OnCombo(this);
        }
    }

    private bool IsCriticalCut()
    {
        return SwordController.GetSword().HasFeature(SwordController.Type.Critical, LevelController.SINGLETON.LevelNumber)
            && UnityEngine.Random.Range(0, 100) < CriticalChance;
    }

    /// <summary>
    /// True when the stretch from-to crosses an enabled collider of the object on screen.
    /// </summary>
    private static bool IsCrossed(Component target, Vector3 from, Vector3 to)
    {
        foreach (Collider c in target.GetComponentsInChildren<Collider>())
        {
            if (c.gameObject.activeInHierarchy && c.enabled && Crosses(c.bounds, from, to))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Clips the stretch by the box's x and y slabs (Liang-Barsky); what is left crosses the box.
    /// </summary>
    private static bool Crosses(Bounds bounds, Vector3 from, Vector3 to)
    {
        Vector3 min = bounds.min;
        Vector3 max = bounds.min + bounds.size;
        float dx = to.x - from.x;
        float dy = to.y - from.y;
        float t0 = 0;
        float t1 = 1;
        return Clip(-dx, from.x - min.x, ref t0, ref t1)
            && Clip(dx, max.x - from.x, ref t0, ref t1)
            && Clip(-dy, from.y - min.y, ref t0, ref t1)
            && Clip(dy, max.y - from.y, ref t0, ref t1);
    }

    private static bool Clip(float p, float q, ref float t0, ref float t1)
    {
        if (p == 0)
        {
            return q >= 0;
        }
        float r = q / p;
        if (p < 0)
        {
            if (r > t1)
            {
                return false;
            }
            t0 = Math.Max(t0, r);
        }
        else
        {
            if (r < t0)
            {
                return false;
            }
            t1 = Math.Min(t1, r);
        }
        return true;
    }
}
