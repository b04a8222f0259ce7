using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level hazard (Resources/Features/*). It stands at its position and drifts sideways at its
/// speed, turning back at the screen edges. Hazards with a cycle show their body for a while, hide
/// it for a while, and so on. A hazard holds still with its body hidden while paused (the freedom
/// bonus and the bonus wave pause it), and holds still while the level's formations are paused.
/// </summary>
public class ScriptFeature : MonoBehaviour
{
    #region Fields

    /// <summary>
    /// Features present in the scene; the blade tests its swipe against them.
    /// </summary>
    public static readonly List<ScriptFeature> Features = new List<ScriptFeature>();

    private const float EdgeX = 560f;

    /// <summary>
    /// The part shown while the cycle is on (the flame, the log, the hook).
    /// </summary>
    [SerializeField]
    private GameObject body;

    private float speed;
    private bool isPaused;
    private bool hasCycle;
    private float cycleTime;
    private float duration;
    private float delay;

    #endregion

    #region Properties

    /// <summary>
    /// True while the feature runs: not paused and the level is throwing.
    /// </summary>
    protected bool isRunning
    {
        get
        {
            return !isPaused && LevelController.SINGLETON != null && !LevelController.SINGLETON.isPausedFormations;
        }
    }

    #endregion

    #region Unity Methods

    protected void OnEnable()
    {
        Features.Add(this);
    }

    protected void OnDisable()
    {
        Features.Remove(this);
    }

    protected void Update()
    {
        if (!isRunning)
        {
            return;
        }
        if (speed != 0)
        {
            Vector3 position = transform.position;
            position.x += speed * Time.deltaTime;
            if ((position.x > EdgeX && speed > 0) || (position.x < -EdgeX && speed < 0))
            {
                speed = -speed;
            }
            transform.position = position;
        }
        if (hasCycle)
        {
            cycleTime += Time.deltaTime;
            body.SetActive(cycleTime >= 0 && cycleTime % (duration + delay) < duration);
        }
    }

    #endregion

    /// <summary>
    /// The two environments with inverted gravity show the feature mirrored upside down.
    /// </summary>
    public void InitPosition(Vector3 position, float speed, LevelController.EnviromentType enviroment)
    {
        if (enviroment == LevelController.EnviromentType.Australia || enviroment == LevelController.EnviromentType.Brazilia)
        {
            position.y = -position.y;
        }
        transform.position = position;
        this.speed = speed;
    }

    public void Pause()
    {
        isPaused = true;
        if (hasCycle)
        {
            body.SetActive(false);
        }
    }

    public void Resume()
    {
        isPaused = false;
    }

    /// <summary>
    /// The body first shows after startDelay seconds of running, stays for duration and hides for
    /// delay, again and again.
    /// </summary>
    public void Init(float startDelay, float duration, float delay)
    {
        hasCycle = true;
        cycleTime = -startDelay;
        this.duration = duration;
        this.delay = delay;
        body.SetActive(false);
    }
}
