// Stand-in for SmartLocalization's LanguageManager: texts by key from the language files under Resources/Localization.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    /// <summary>
    /// One language file per language: Resources/Localization/&lt;code&gt;.json, a flat JSON object of
    /// key to text. The languages present as files are the supported ones. English ("en") holds
    /// every key; a key missing from another language shows its English text.
    /// </summary>
    public class LanguageManager : MonoBehaviour
    {
        public const string ENGLISH = "en";

        // Unity's system language names and the codes of their language files.
        private static readonly Dictionary<string, string> systemLanguageCodes = new Dictionary<string, string>
        {
            { "English", "en" }, { "German", "de" }, { "Slovak", "sk" }, { "Czech", "cs" }, { "French", "fr" },
            { "Spanish", "es" }, { "Italian", "it" }, { "Portuguese", "pt" }, { "Polish", "pl" }, { "Russian", "ru" },
            { "Japanese", "ja" }, { "Korean", "ko-KR" }, { "Chinese", "zh-CHS" }, { "Thai", "th" },
        };

        private static LanguageManager instance;
        private static bool keepOnLoad;

        public event ChangeLanguageEventHandler OnChangeLanguage;

        // English is loaded until a language is chosen.
        private Dictionary<string, string> texts = ReadLanguage(ENGLISH);
        private string loadedLanguage = ENGLISH;

        public static LanguageManager Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject managerObject = new GameObject("LanguageManager");
                    instance = managerObject.AddComponent<LanguageManager>();
                    if (keepOnLoad)
                    {
                        DontDestroyOnLoad(managerObject);
                    }
                }
                return instance;
            }
        }

        public static bool HasInstance
        {
            get { return instance != null; }
        }

        // The manager, now or when created, survives scene loads.
        public static void SetDontDestroyOnLoad()
        {
            keepOnLoad = true;
            if (instance != null)
            {
                DontDestroyOnLoad(instance.gameObject);
            }
        }

        public string LoadedLanguage
        {
            get { return loadedLanguage; }
        }

        public string defaultLanguage { get; set; } = ENGLISH;

        public static string LanguageFolder
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources", "Localization"); }
        }

        private void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>
        /// The text of the key in the loaded language, or null (with a warning) for an unknown key.
        /// </summary>
        public string GetTextValue(string key)
        {
            string text;
            if (key != null && texts.TryGetValue(key, out text))
            {
                return text;
            }
            Debug.LogWarning("LanguageManager: no text for key " + key + " in " + loadedLanguage);
            return null;
        }

        public void ChangeLanguage(string languageName)
        {
            if (!IsLanguageSupported(languageName))
            {
                Debug.LogWarning("LanguageManager: language " + languageName + " is not supported");
                return;
            }
            Dictionary<string, string> languageTexts = ReadLanguage(ENGLISH);
            if (languageName != ENGLISH)
            {
                foreach (KeyValuePair<string, string> entry in ReadLanguage(languageName))
                {
                    languageTexts[entry.Key] = entry.Value;
                }
            }
            texts = languageTexts;
            loadedLanguage = languageName;
            if (OnChangeLanguage != null)
            {
                OnChangeLanguage(this);
            }
        }

        /// <summary>
        /// The code of the device's language (EngineSettings.SystemLanguage) when a file of it is
        /// present, else an empty string.
        /// </summary>
        public string GetSupportedSystemLanguageCode()
        {
            string code;
            if (systemLanguageCodes.TryGetValue(EngineSettings.SystemLanguage, out code) && IsLanguageSupported(code))
            {
                return code;
            }
            return string.Empty;
        }

        public bool IsLanguageSupported(string languageName)
        {
            return !string.IsNullOrEmpty(languageName) && File.Exists(LanguageFile(languageName));
        }

        private static string LanguageFile(string languageName)
        {
            return Path.Combine(LanguageFolder, languageName + ".json");
        }

        private static Dictionary<string, string> ReadLanguage(string languageName)
        {
            string path = LanguageFile(languageName);
            if (!File.Exists(path))
            {
                return new Dictionary<string, string>();
            }
            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }
}
