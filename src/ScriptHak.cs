/// <summary>
/// Hazard whose body is the hook, shown in a cycle.
/// </summary>
public class ScriptHak : ScriptFeature
{
}
