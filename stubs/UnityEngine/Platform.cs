// Stand-in for Unity 4's platform side: settings, device info, PlayerPrefs, WWW, AssetBundle, Android bridge.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class SystemInfo
    {
        public static int graphicsMemorySize => throw null;
        public static int systemMemorySize => throw null;
        public static int processorCount => throw null;
        public static string processorType => throw null;
        public static string deviceModel => throw null;
        public static string operatingSystem => throw null;
        public static string graphicsDeviceName => throw null;
        public static int graphicsShaderLevel => throw null;
        public static int graphicsPixelFillrate => throw null;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { set => throw null; }
    }

    public static class PlayerPrefs
    {
        public static int GetInt(string key) => throw null;
        public static int GetInt(string key, int defaultValue) => throw null;
        public static void SetInt(string key, int value) => throw null;
        public static string GetString(string key, string defaultValue) => throw null;
        public static void SetString(string key, string value) => throw null;
    }

    public sealed class WWW
    {
        public WWW(string url) => throw null;
        public string error => throw null;
        public string text => throw null;
        public AssetBundle assetBundle => throw null;
        public static WWW LoadFromCacheOrDownload(string url, int version) => throw null;
    }

    public sealed class AssetBundle : Object
    {
        public bool Contains(string name) => throw null;
        public Object Load(string name, Type type) => throw null;   // Unity 4 (later LoadAsset)
    }

    public class AndroidJavaObject : IDisposable
    {
        public void Dispose() => throw null;
        public void Call(string methodName, params object[] args) => throw null;
        public ReturnType Call<ReturnType>(string methodName, params object[] args) => throw null;
        public FieldType Get<FieldType>(string fieldName) => throw null;
        public FieldType GetStatic<FieldType>(string fieldName) => throw null;
        public void CallStatic(string methodName, params object[] args) => throw null;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) => throw null;
    }

    public sealed class AndroidJavaException : Exception { }
}

namespace UnityEngine.UI
{
    public class Text : UnityEngine.MonoBehaviour
    {
        public string text { set => throw null; }
    }
}

namespace UnityEngine.SocialPlatforms
{
    // Only the namespace is needed (imported by Achievement.cs); no type from it is used.
    public interface ISocialPlatform { }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    public class GameCenterPlatform
    {
        public static void ResetAllAchievements(System.Action<bool> callback) => throw null;
    }
}

