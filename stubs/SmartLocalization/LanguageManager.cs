using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// ---- SmartLocalization ----
namespace SmartLocalization
{
    public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

    public class LanguageManager : MonoBehaviour
    {
        public static LanguageManager Instance => throw null;
        public static bool HasInstance => throw null;
        public static void SetDontDestroyOnLoad() => throw null;
        public event ChangeLanguageEventHandler OnChangeLanguage;
        public string LoadedLanguage => throw null;
        public string defaultLanguage { set => throw null; }
        public string GetTextValue(string key) => throw null;
        public void ChangeLanguage(string languageName) => throw null;
        public string GetSupportedSystemLanguageCode() => throw null;
        public bool IsLanguageSupported(string languageName) => throw null;
    }
}
