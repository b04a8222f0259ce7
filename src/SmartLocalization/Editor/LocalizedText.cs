using UnityEngine;
using UnityEngine.UI;

namespace SmartLocalization.Editor
{
    /// <summary>
    /// LocalizedText is a monobehaviour that automatically
    /// syncs with the LanguageManager to listen to any changes
    /// in order to update it's text value to it's corresponding
    /// key's value.
    /// 
    /// It works by simply attaching it to a gameobject with a "Text"
    /// attached to it and to change it's localizedKey variable.
    /// </summary>
    [RequireComponent (typeof(Text))]
    public class LocalizedText : MonoBehaviour 
    {
        private Text textObject;

        /// <summary>
        /// Each instance must set this to a real key, because the default is only a placeholder.
        /// </summary>
        public string localizedKey = "INSERT_KEY_HERE";
        
        // Use this for initialization
        void Start () 
        {
            // RequireComponent ensures a Text is present on this object.
            textObject = GetComponent<Text>();
            
            LanguageManager languageManager = LanguageManager.Instance;
            
            // Subscribe to the change language event
            languageManager.OnChangeLanguage += OnChangeLanguage;
            
            // Force an initial value
            OnChangeLanguage(languageManager);
        }
        
        void OnDestroy()
        {
            // Unsubscribes only while a manager exists, so teardown never goes through Instance
            // when there is none.
            if (LanguageManager.HasInstance) {
                // Unsubscribe from the change language event
                LanguageManager.Instance.OnChangeLanguage -= OnChangeLanguage;
            }
        }

        /// <summary>
        /// Fired when the language gets changed. We want to 
        /// re-fetch the new language's value for our key.
        /// </summary>
        /// <param name="thisLanguageManager">This language manager.</param>
        private void OnChangeLanguage(LanguageManager thisLanguageManager)
        {
            // The text is always looked up through Instance, and the passed manager is ignored.
            textObject.text = LanguageManager.Instance.GetTextValue(localizedKey);
        }
    }

}
