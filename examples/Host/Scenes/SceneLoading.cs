// The loading scene (sceneLoading): LoadingScript loads the scene the previous one asked for.
using UnityEngine;
using static SceneParts;

public static class SceneLoading
{
    public static void Build()
    {
        MainCamera();
        LoadingScript loading = Add<LoadingScript>("LoadingScript");
        EngineLoop.Fill(loading.gameObject);
    }
}
