using System;
using UnityEngine;

/// <summary>
/// A hazard of a level as the level data holds it; LevelController creates its ScriptFeature.
/// </summary>
[Serializable]
public class Feature
{
    public enum FeatureType
    {
        Poleno,
        Plamen,
        Balloon,
        Hak
    }

    public FeatureType featureType;
    /// <summary>
    /// Seconds before the hazard first shows, how long it shows and how long it hides.
    /// </summary>
    public float startDelay;
    public float duration;
    public float delay;
    public Vector3 position;
    /// <summary>
    /// Sideways drift in pixels per second.
    /// </summary>
    public float speed;
    [NonSerialized]
    public ScriptFeature scriptFeature;
}
