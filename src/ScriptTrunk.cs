/// <summary>
/// Hazard whose body is the log, shown in a cycle.
/// </summary>
public class ScriptTrunk : ScriptFeature
{
}
