// Stand-in settings of the engine stand-in: what a device and its store build would tell the game,
// read from environment variables so that runs and tests point at their own folders and at this machine.
using System;
using System.IO;

namespace UnityEngine
{
    public static class EngineSettings
    {
        static string Env(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        // Folder of Application.persistentDataPath (PlayerPrefs, analytics.data, logs).
        public static string PersistentDataPath = Env("GAME_DATA_DIR", Path.Combine(Path.GetTempPath(), "game-data"));
        public static string BundleIdentifier = Env("GAME_BUNDLE_ID", "com.example.slicer");
        public static string BundleVersion = Env("GAME_VERSION", "1.0");
        // System language as Unity names it (English, German, ...).
        public static string SystemLanguage = Env("GAME_LANGUAGE", "English");
        public static bool Online = Env("GAME_ONLINE", "1") != "0";
        // Where the code's server host levels.example is answered: an http://127.0.0.1:PORT base, or a folder read as files.
        public static string Server = Env("GAME_SERVER", Path.Combine(AppContext.BaseDirectory, "server"));
        // The sign-in stand-in's input: a JSON file with the local user, friends and requests.
        public static string SignInFile = Env("GAME_SIGNIN", "");
        public static int SystemMemory = int.Parse(Env("GAME_MEMORY_MB", "2048"));
    }
}
