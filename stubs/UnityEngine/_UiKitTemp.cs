// Stand-in for engine members the UI kit needs before the engine stand-in lands (temporary; delete on merge).
namespace UnityEngine
{
    public static class UiKitTemp
    {
        public static void SendMessage(this GameObject go, string methodName, object value) => throw null;
        public static Rect NewRect(float x, float y, float width, float height) => throw null;
    }
}
