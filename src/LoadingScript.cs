using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class LoadingScript
{
    public enum sceneType { Menu, Game }
    public static bool zemegulaLoading { set => throw null; }
    public static string LevelName { set => throw null; }
    public static sceneType prevScene { set => throw null; }
}
