/// <summary>
/// Hazard whose body is the log, shown in a cycle.
/// </summary>
public class ScriptTrunk : ScriptFeature
{
    public void Init(float startDelay, float duration, float delay)
    {
        InitCycle(startDelay, duration, delay);
    }
}
