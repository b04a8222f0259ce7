// Stand-in for the Mixpanel analytics SDK: keeps super properties and the user profile, records events, and
// appends each event and charge as one line to mixpanel.log in the persistent data folder (raised on Logged),
// and keeps a DistinctID generated once in that folder (mixpanel_id).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Mixpanel
{
    public enum ProfileOperation { set, add }

    // One recorded event: its name and its properties (super properties merged with the event's own).
    public sealed class TrackedEvent
    {
        public string Name;
        public Dictionary<string, object> Properties;
    }

    static readonly Dictionary<string, object> superProperties = new Dictionary<string, object>();
    static readonly Dictionary<string, object> profile = new Dictionary<string, object>();
    static readonly List<TrackedEvent> events = new List<TrackedEvent>();
    static string distinctId;
    static string distinctIdFolder;

    // One line per event or charge (the host prints them).
    public static event Action<string> Logged;

    public static IReadOnlyList<TrackedEvent> Events => events;
    public static IReadOnlyDictionary<string, object> SuperProperties => superProperties;
    public static IReadOnlyDictionary<string, object> Profile => profile;

    public static string DistinctID
    {
        get
        {
            if (distinctId == null || distinctIdFolder != EngineSettings.PersistentDataPath)
            {
                distinctIdFolder = EngineSettings.PersistentDataPath;
                string path = Path.Combine(distinctIdFolder, "mixpanel_id");
                if (File.Exists(path))
                    distinctId = File.ReadAllText(path).Trim();
                else
                    Keep(Guid.NewGuid().ToString());
            }
            return distinctId;
        }
        set
        {
            distinctIdFolder = EngineSettings.PersistentDataPath;
            Keep(value);
        }
    }

    static void Keep(string id)
    {
        distinctId = id;
        Directory.CreateDirectory(distinctIdFolder);
        File.WriteAllText(Path.Combine(distinctIdFolder, "mixpanel_id"), id);
    }

    public static void SetSuperProperty(string key, object value)
    {
        superProperties[key] = value;
    }

    public static void SendEvent(string eventName) => SendEvent(eventName, null);

    public static void SendEvent(string eventName, Dictionary<string, object> properties)
    {
        var all = new Dictionary<string, object>(superProperties);
        all["distinct_id"] = DistinctID;
        if (properties != null)
            foreach (var pair in properties)
                all[pair.Key] = pair.Value;
        events.Add(new TrackedEvent { Name = eventName, Properties = all });
        Log("event " + eventName + (properties == null ? "" : " " + Format(properties)));
    }

    public static void ModifyUserProfile(ProfileOperation operation, Dictionary<string, object> properties)
    {
        foreach (var pair in properties)
        {
            if (operation == ProfileOperation.add && profile.TryGetValue(pair.Key, out object old))
                profile[pair.Key] = Convert.ToDouble(old, CultureInfo.InvariantCulture) + Convert.ToDouble(pair.Value, CultureInfo.InvariantCulture);
            else
                profile[pair.Key] = pair.Value;
        }
    }

    public static void TrackCharge(float amount)
    {
        Log("charge " + amount.ToString(CultureInfo.InvariantCulture));
    }

    // Forgets everything kept in memory (tests call it between runs; the files stay).
    public static void Reset()
    {
        superProperties.Clear();
        profile.Clear();
        events.Clear();
        distinctId = null;
    }

    static string Format(Dictionary<string, object> properties)
    {
        return "{" + string.Join(", ", properties.Select(p => p.Key + ": " + Convert.ToString(p.Value, CultureInfo.InvariantCulture))) + "}";
    }

    static void Log(string line)
    {
        Directory.CreateDirectory(EngineSettings.PersistentDataPath);
        File.AppendAllText(Path.Combine(EngineSettings.PersistentDataPath, "mixpanel.log"), line + Environment.NewLine);
        Logged?.Invoke("Mixpanel: " + line);
    }
}
