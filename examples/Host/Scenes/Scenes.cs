// The host's scene list: what Unity's build settings name, each built by its builder.
using UnityEngine;

public static class Scenes
{
    public static void RegisterAll()
    {
        EngineLoop.RegisterScene("sceneMenu", SceneMenu.Build);
        EngineLoop.RegisterScene("sceneLoading", SceneLoading.Build);
        EngineLoop.RegisterScene("sceneMap", SceneMap.Build);
        EngineLoop.RegisterScene("sceneGame", SceneGame.Build);
    }
}
