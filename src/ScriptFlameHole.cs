/// <summary>
/// Hazard whose body is the flame, shown in a cycle. The flame is a trigger tagged BurnItem:
/// ScriptModel burns the items that enter it.
/// </summary>
public class ScriptFlameHole : ScriptFeature
{
}
