using UnityEngine;

/// <summary>
/// Runs the coroutines of the static services (audio, level and price updates) on their holder
/// object: Unity adds no bare MonoBehaviour.
/// </summary>
public class CoroutineHolder : MonoBehaviour
{
}
