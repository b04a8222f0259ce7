/*
 * Sets the level's background sprite from an environment type, optionally turns on snow particles
 * and a front layer, and plays a slide-in in which the background and a faint copy of it come
 * together from opposite sides. InitEnviroment should run before Disperse, because the copy takes
 * whatever sprite the main renderer holds when the animation starts. When the slide ends, Disperse
 * raises OnDispersionFinished and then destroys the copy. PauseSnow and ResumeSnow switch emission
 * off and on for every particle system under the snow object.
 */
using UnityEngine;
using System.Collections;

public class ScriptBackground : MonoBehaviour
{
    public delegate void OnDispersionFinishedEventHandler(ScriptBackground sender);
    /// <summary>
    /// Raised once per Disperse run, after the background reaches its resting position and before
    /// the copy is destroyed; with no subscribers the null check skips it.
    /// </summary>
    public event OnDispersionFinishedEventHandler OnDispersionFinished;
    [SerializeField]
    private SpriteRenderer backgroundFront;
    [SerializeField]
    private Sprite backgroundItaly;
	[SerializeField]
	private Sprite backgroundUSA;
	[SerializeField]
	private Sprite backgroundEgypt;
	[SerializeField]
	private Sprite backgroundRussia;
	[SerializeField]
	private Sprite backgroundIndia;
    [SerializeField]
    private Sprite backgroundSpace;
    [SerializeField]
    private Sprite backgroundSpaceFront;
	[SerializeField]
	private ParticleSystem snow;
	
	/// <summary>
	/// Both optional layers are switched off first, so snow or the front layer from a previous
	/// environment never carries over; a value with no case leaves the current sprite in place.
	/// </summary>
	public void InitEnviroment(LevelController.EnviromentType enviroment){
		snow.gameObject.SetActive(false);
        backgroundFront.gameObject.SetActive(false);
		switch (enviroment){
			case LevelController.EnviromentType.Italy:
			GetComponent<SpriteRenderer>().sprite = backgroundItaly;
			break;
			case LevelController.EnviromentType.USA:
			GetComponent<SpriteRenderer>().sprite = backgroundUSA;
			break;
			case LevelController.EnviromentType.Egypt:
			GetComponent<SpriteRenderer>().sprite = backgroundEgypt;
			break;
			case LevelController.EnviromentType.Russia:
			GetComponent<SpriteRenderer>().sprite = backgroundRussia;
			snow.gameObject.SetActive(true);
			break;
			case LevelController.EnviromentType.India:
			GetComponent<SpriteRenderer>().sprite = backgroundIndia;
			break;
            // This is the only case that uses the second renderer, and it gives that renderer its
            // own sprite.
            case LevelController.EnviromentType.Vesmir:
                GetComponent<SpriteRenderer>().sprite = backgroundSpace;
                backgroundFront.sprite = backgroundSpaceFront;
                backgroundFront.gameObject.SetActive(true);
                break;

        }
	}

    /// <summary>
    /// Each call starts its own coroutine, so overlapping calls would move the same transform at
    /// once.
    /// </summary>
    public void Disperse(float delay, float duration)
    {        
        StartCoroutine(AnimDisperse(delay, duration));
    }
    private IEnumerator AnimDisperse(float delay, float duration)
    {
        // Spawn dispersed background
        Vector3 startPosition1 = transform.position + Vector3.right * 20 + Vector3.back * 5;
        // Example: with the background resting at (0,0,0), it jumps to (-20,0,0) and the copy
        // starts at (20,0,-5); both end at (0,0,0).
        Vector3 startPosition2 = transform.position - Vector3.right * 20;
        Vector3 finalPosition = transform.position;
        transform.position = startPosition2;
        GameObject go = new GameObject("Background (dispersed)");
        go.transform.position = startPosition1;
        // Parenting ties the copy's lifetime to the background, so it is removed with it even if
        // the coroutine never finishes.
        go.transform.parent = gameObject.transform;
        SpriteRenderer sr = go.AddComponent<SpriteRenderer>();
        sr.sprite = GetComponent<SpriteRenderer>().sprite;
        // The white tint keeps the sprite's colours and sets opacity to 40%.
        sr.color = new Color(1,1,1,0.4f);

        // During the delay both objects wait at their start positions.
        yield return new WaitForSeconds(delay);
        float t = 0;
        while(t < 1)
        {
            transform.position = Vector3.Lerp(startPosition2, finalPosition, t);
            go.transform.position = Vector3.Lerp(startPosition1, finalPosition, t);
            yield return null;
            // t grows by the fraction of duration that passed each frame; with duration 0.5 at 60
            // fps that is about 0.033 per frame, roughly 30 frames; a zero duration makes t
            // infinite and ends the loop after one frame.
            t += Time.deltaTime / duration;
        }
        // The loop's last step used a t below 1, so the exact resting position is set here.
        transform.position = finalPosition;
        if(OnDispersionFinished != null) OnDispersionFinished(this);
        Destroy(go);
        yield break;
    }
	
	public void PauseSnow (){
		// GetComponentsInChildren also returns the snow object's own particle system; with
		// emission off, particles already on screen play out three times faster and no new ones
		// appear.
		foreach(ParticleSystem snows in snow.GetComponentsInChildren<ParticleSystem>()){
			snows.enableEmission = false;	
			snows.playbackSpeed = 3;
		}
	}
	public void ResumeSnow (){
		foreach(ParticleSystem snows in snow.GetComponentsInChildren<ParticleSystem>()){
			// Restores emission and normal speed on the same set of systems that PauseSnow
			// changed.
			snows.enableEmission = true;	
			snows.playbackSpeed = 1;
		}
	}
}
