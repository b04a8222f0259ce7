using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- Mixpanel ----
public static class Mixpanel
{
    public enum ProfileOperation { set, add }
    public static string DistinctID { get => throw null; set => throw null; }
    public static void SetSuperProperty(string key, object value) => throw null;
    public static void SendEvent(string eventName) => throw null;
    public static void SendEvent(string eventName, Dictionary<string, object> properties) => throw null;
    public static void ModifyUserProfile(ProfileOperation operation, Dictionary<string, object> properties) => throw null;
    public static void TrackCharge(float amount) => throw null;
}
