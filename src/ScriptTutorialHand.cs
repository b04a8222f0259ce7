using UnityEngine;

/// <summary>
/// The tutorial's hand over the item to cut: it swipes across the item and back until the tutorial
/// destroys it. It moves in real time, because the tutorial holds the level while it points.
/// </summary>
public class ScriptTutorialHand : MonoBehaviour
{
    #region Inspector

    /// <summary>
    /// Half the length of the swipe, in pixels.
    /// </summary>
    [SerializeField] private float swipeLength = 120f;

    /// <summary>
    /// Swipes (across and back) per second.
    /// </summary>
    [SerializeField] private float speed = 1f;

    #endregion Inspector

    private Vector3 centre;
    private float startTime;

    private void Start()
    {
        centre = transform.position;
        startTime = Time.realtimeSinceStartup;
    }

    private void Update()
    {
        float phase = (Time.realtimeSinceStartup - startTime) * speed * 2f * Mathf.PI;
        transform.position = centre + Vector3.right * (swipeLength * Mathf.Sin(phase));
    }
}
