// Stand-in for Unity 4's device side: SystemInfo, QualitySettings, UnityEngine.UI.Text, the SocialPlatforms
// namespace and Game Center's achievement reset. Values come from EngineSettings and this machine.
using System;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class SystemInfo
    {
        // A phone shares its memory with the GPU; a quarter of it is what such a device reports as VRAM.
        public static int graphicsMemorySize => EngineSettings.SystemMemory / 4;
        public static int systemMemorySize => EngineSettings.SystemMemory;
        public static int processorCount => Environment.ProcessorCount;
        public static string processorType => RuntimeInformation.ProcessArchitecture.ToString();
        public static string deviceModel => "Stand-in device";
        public static string operatingSystem => "Android OS stand-in (" + RuntimeInformation.OSDescription + ")";
        public static string graphicsDeviceName => "Stand-in GPU";
        public static int graphicsShaderLevel => 30;
        // Unity answers -1 when the fill rate is unknown.
        public static int graphicsPixelFillrate => -1;
    }

    public static class QualitySettings
    {
        public static int masterTextureLimit { get; set; }
    }
}

namespace UnityEngine.UI
{
    public class Text : UnityEngine.MonoBehaviour
    {
        public string text { get; set; }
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
        public static void ResetAllAchievements(Action<bool> callback)
        {
            if (callback != null)
                callback(true);
        }
    }
}
