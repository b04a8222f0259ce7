/// <summary>
/// Hazard whose body is the hook, shown in a cycle.
/// </summary>
public class ScriptHak : ScriptFeature
{
    public void Init(float startDelay, float duration, float delay)
    {
        InitCycle(startDelay, duration, delay);
    }
}
