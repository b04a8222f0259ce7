// Builder of the sceneLoading scene (placeholder until the scene's helper writes it).
public static class SceneLoading
{
    public static void Build()
    {
    }
}
