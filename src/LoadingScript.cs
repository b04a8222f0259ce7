using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The loading scene's behaviour. Other scenes set LevelName (and how to show the loading) and then
/// load "sceneLoading", which loads LevelName in turn.
/// </summary>
public class LoadingScript : MonoBehaviour
{
    public enum sceneType { Menu, Game }

    #region Inspector
    // The spinning globe shown while loading from the menu.
    [SerializeField]
    private GameObject zemegula;
    #endregion Inspector

    #region Properties
    public static bool zemegulaLoading { get; set; }
    public static string LevelName { get; set; }
    public static sceneType prevScene { get; set; }
    #endregion Properties

    void Start()
    {
        zemegula.SetActive(zemegulaLoading);
        zemegulaLoading = false;
        Application.LoadLevel(LevelName);
    }
}
