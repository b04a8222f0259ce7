// Builder of the sceneMap scene (placeholder until the scene's helper writes it).
public static class SceneMap
{
    public static void Build()
    {
    }
}
