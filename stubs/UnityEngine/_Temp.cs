// Stand-in placeholder until the engine's Resources.LoadPrefabFromJson lands (then this file goes).
namespace UnityEngine
{
    internal static class ResourcesTemp
    {
        public static Object LoadPrefabFromJson(string json, string name, System.Type type) => throw null;
    }
}
