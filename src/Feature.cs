using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Feature
{
    public enum FeatureType { Poleno, Plamen, Balloon, Hak }
    public FeatureType featureType;
    public float startDelay;
    public float duration;
    public float delay;
    public Vector3 position;
    public float speed;
    public ScriptFeature scriptFeature;
}
