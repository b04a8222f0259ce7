// Stand-in for Unity 4's device side: SystemInfo, QualitySettings, UnityEngine.UI.Text, Social (which passes its
// calls to the active social platform, set by the platform's plug-in), the SocialPlatforms interfaces and Game
// Center's achievement reset. Values come from EngineSettings and this machine.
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

namespace UnityEngine
{
    public static class Social
    {
        public static SocialPlatforms.ISocialPlatform Active { get; set; }
        public static SocialPlatforms.ILocalUser localUser => Active.localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Active.ReportProgress(achievementID, progress, callback);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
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
