// Builder of the sceneGame scene (placeholder until the scene's helper writes it).
public static class SceneGame
{
    public static void Build()
    {
    }
}
