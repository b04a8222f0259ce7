// Base of the tests: every test starts on a fresh engine with its own persistent data folder, the settings
// the process started with, and the game's static state as a new process has it.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The engine stand-in is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    // A test may set the device's language; the next test gets the one the process started with.
    readonly CultureInfo culture = CultureInfo.CurrentCulture;

    // Classes whose statics live as long as the app: cleared and their static constructors run again.
    static readonly Type[] AppStatics =
    {
        typeof(ScriptLevelUpdater), typeof(ScriptPriceUpdater), typeof(PlayerData), typeof(Analytics),
        typeof(ScriptAudio), typeof(GooglePlayServices), typeof(SocialWrapper), typeof(SceneMenuController),
        typeof(Dialog), typeof(LevelController), typeof(GameController), typeof(LevelCompletedDialog),
        typeof(SwordController), typeof(ScriptScorebar), typeof(ScriptFeature), typeof(PizzaMenuController),
        typeof(LoadingScript), typeof(PanelArea), typeof(BuyDialog), typeof(VideoButton), typeof(SwordPanel),
        typeof(ScriptBlade), typeof(LeaderboardCountryController), typeof(NotificationManager),
        typeof(FB), typeof(Heyzap.HZAd<Heyzap.HZInterstitialAd>), typeof(Heyzap.HZAd<Heyzap.HZIncentivizedAd>),
        typeof(AndroidDevice), typeof(UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform),
        typeof(Social), typeof(GooglePlayGames.PlayGamesPlatform),
    };
    static readonly FieldInfo[] Settings = typeof(EngineSettings).GetFields(BindingFlags.Static | BindingFlags.Public);
    static readonly object[] SettingsAtStart = Array.ConvertAll(Settings, f => f.GetValue(null));

    protected GameTest()
    {
        Directory.CreateDirectory(DataDir);
        for (int i = 0; i < Settings.Length; i++) Settings[i].SetValue(null, SettingsAtStart[i]);
        EngineSettings.PersistentDataPath = DataDir;
        NewRun();
    }

    /// <summary>
    /// The app starts again on the same device (same data folder and settings): a fresh engine and fresh
    /// statics; scenes registered; nothing loaded.
    /// </summary>
    protected void NewRun()
    {
        foreach (Type t in AppStatics) RuntimeHelpers.RunClassConstructor(t.TypeHandle);
        EngineLoop.Reset();
        Mixpanel.Reset();
        foreach (Type t in AppStatics)
        {
            bool readOnly = false;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (f.IsLiteral) continue;
                if (!f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
                else if (f.GetValue(null) is IList list) list.Clear();
                readOnly |= f.IsInitOnly;
            }
            // A static constructor runs once per process; called through IL it runs again (not where it sets readonly fields).
            if (t.TypeInitializer == null || readOnly) continue;
            DynamicMethod rerun = new DynamicMethod("Rerun", null, Type.EmptyTypes, t.Module, true);
            ILGenerator il = rerun.GetILGenerator();
            il.Emit(OpCodes.Call, t.TypeInitializer);
            il.Emit(OpCodes.Ret);
            rerun.Invoke(null, null);
        }
        Scenes.RegisterAll();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        CultureInfo.CurrentCulture = culture;
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
