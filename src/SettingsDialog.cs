using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SmartLocalization;

/// <summary>
/// Settings opened from the menu bar: notifications, language and the Facebook connect button.
/// The choices are kept in PlayerPrefs.
/// </summary>
public class SettingsDialog : Dialog
{
    #region Inspector
    [SerializeField]
    private GameObject facebookButton;

    [SerializeField]
    private tk2dUIToggleButton notificationsButton;
    #endregion Inspector

    protected override void OnShow()
    {
        notificationsButton.IsOn = PlayerPrefs.GetInt("opt_notifications", 1) == 1;
        UpdateFacebookButton();
    }

    /// <summary>
    /// The connect button shows only while not connected.
    /// </summary>
    public void UpdateFacebookButton()
    {
        facebookButton.SetActive(!FB.IsLoggedIn);
    }

    private void ConnectToFacebook()
    {
        SocialWrapper.Login(SocialWrapper.ConnectLocation.Menu);
    }

    private void ToggleNotifications(tk2dUIToggleButton button)
    {
        PlayerPrefs.SetInt("opt_notifications", button.IsOn ? 1 : 0);
    }

    /// <summary>
    /// The chosen language is saved, so later starts use it before the system language.
    /// </summary>
    private void ChangeLanguage(string language)
    {
        if (LanguageManager.Instance.IsLanguageSupported(language))
        {
            LanguageManager.Instance.ChangeLanguage(language);
            LanguageManager.Instance.defaultLanguage = language;
            PlayerPrefs.SetString("user_lang", language);
        }
    }
}
