// Stand-in for Unity's Android bridge (AndroidJavaClass/Object/Exception): a device that answers the Java calls
// the game makes: the activity's package name and version name (from EngineSettings), the window's decor view
// (takes the UI visibility flags) and the game's notification bridge (a class named *.UnityBridge: records
// scheduled notifications and clears them). Any other call throws AndroidJavaException.
// The activity's vibrator service (getSystemService("vibrator")) logs each vibration it is asked for.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class AndroidDevice
    {
        // Scheduled notifications, one line each: "<type> in <seconds> s: <title> / <text>".
        public static readonly List<string> Notifications = new List<string>();
        // Raised for each notification scheduled and for each clearing (the host prints it).
        public static event Action<string> NotificationLogged;

        internal static void Schedule(object type, object title, object text, object seconds)
        {
            string line = type + " in " + seconds + " s: " + title + " / " + text;
            Notifications.Add(line);
            NotificationLogged?.Invoke("notification scheduled: " + line);
        }

        internal static void ClearNotifications()
        {
            Notifications.Clear();
            NotificationLogged?.Invoke("notifications cleared");
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        // What this object is on the device: "class <name>", "activity", "packageManager", "packageInfo", "window", "decorView".
        readonly string kind;

        internal AndroidJavaObject(string kind)
        {
            this.kind = kind;
        }

        public void Dispose() { }

        public void Call(string methodName, params object[] args)
        {
            if (kind == "vibrator" && methodName == "vibrate" && args.Length == 1)
            {
                Debug.Log("vibrate " + args[0] + " ms");
                return;
            }
            if (kind == "decorView" && methodName == "setSystemUiVisibility")
                return;
            else
                throw Unknown(methodName);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            object result;
            switch (kind + "." + methodName)
            {
                case "activity.getPackageName": result = EngineSettings.BundleIdentifier; break;
                case "activity.getPackageManager": result = new AndroidJavaObject("packageManager"); break;
                case "activity.getSystemService" when "vibrator".Equals(args[0]): result = new AndroidJavaObject("vibrator"); break;
                case "activity.getWindow": result = new AndroidJavaObject("window"); break;
                case "packageManager.getPackageInfo": result = new AndroidJavaObject("packageInfo"); break;
                case "window.getDecorView": result = new AndroidJavaObject("decorView"); break;
                default: throw Unknown(methodName);
            }
            return (ReturnType)result;
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            if (kind == "packageInfo" && fieldName == "versionName")
                return (FieldType)(object)EngineSettings.BundleVersion;
            throw Unknown(fieldName);
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (kind == "class com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
                return (FieldType)(object)new AndroidJavaObject("activity");
            throw Unknown(fieldName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            bool bridge = kind.EndsWith(".UnityBridge");
            if (bridge && methodName == "createNotification" && args.Length == 4)
                AndroidDevice.Schedule(args[0], args[1], args[2], args[3]);
            else if (bridge && methodName == "destroyAllNotifications")
                AndroidDevice.ClearNotifications();
            else
                throw Unknown(methodName);
        }

        AndroidJavaException Unknown(string member) => new AndroidJavaException("java.lang.NoSuchMethodError: " + member + " on " + kind);
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base("class " + className) { }
    }

    public sealed class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }
}
