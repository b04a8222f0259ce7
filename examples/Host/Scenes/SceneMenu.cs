// Builder of the sceneMenu scene (placeholder until the scene's helper writes it).
public static class SceneMenu
{
    public static void Build()
    {
    }
}
