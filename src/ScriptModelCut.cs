/*
 * The cut version of an item. Init collects the child pieces, adjusts the child particle system
 * and adds a critical burst when asked. Start runs the vapor animation when vapor is assigned and
 * destroys the object after 2 s. FixedUpdate makes each piece kinematic once it leaves
 * LevelController.GameArea. pieces is filled only in Init, so callers call Init right after
 * Instantiate, as ScriptModel and ScriptIceCube do.
 */
using UnityEngine;
using System.Collections;

public class ScriptModelCut : MonoBehaviour
{
    /// <summary>
    /// Vapor seconda part (nahore)
    /// </summary>
    [SerializeField]
    private tk2dSprite vapor_top;
    /// <summary>
    /// Vapor first part (dole)
    /// </summary>
    [SerializeField]
    private tk2dSprite vapor_bottom;
	
    /// <summary>
    /// Pieces
    /// </summary>
    private ScriptModelCutPiece[] pieces;
    [SerializeField]
    private ParticleSystem criticalStarsBurstPrefab;

    private void Start()
    {
        if(vapor_top != null) StartCoroutine(AnimVapor());
        Destroy(gameObject, 2.0f);
    }
    public void Init(Vector3 distance, float angle, bool isCritical)
    {
        pieces = GetComponentsInChildren<ScriptModelCutPiece>();
        ParticleSystem p = GetComponentInChildren<ParticleSystem>();
        if(p != null)
        {
            // Cancels the parent's scale on the particle object: a parent scale of 2 gives it 0.5.
            p.transform.localScale = new Vector3(1 / transform.localScale.x, 1 / transform.localScale.y, 1 / transform.localScale.z);
            // A cut distance of magnitude 200 triples the particle start speed.
            p.startSpeed *= 1 + distance.magnitude/100;
        }
        if(isCritical)
        {
            // The burst uses this object's X and Y but keeps the prefab's own Z, and it is
            // destroyed after one duration.
            ParticleSystem crit = (Instantiate(criticalStarsBurstPrefab, new Vector3(transform.position.x, transform.position.y, criticalStarsBurstPrefab.transform.position.z), Quaternion.identity)) as ParticleSystem;
            Destroy(crit.gameObject,crit.duration);
            foreach(ScriptModelCutPiece piece in pieces) piece.ApplyCriticalForce();
        }
    }
    private void FixedUpdate()
    {
        for (int i = 0; i < pieces.Length; i++ )
        {
            if (!pieces[i].rigidbody.isKinematic)
            {
                if (!LevelController.GameArea.Contains(pieces[i].rigidbody.position))
                {
                    // A piece that leaves the game area becomes kinematic and is no longer
                    // simulated or checked again.
                    pieces[i].rigidbody.isKinematic = true;
                }
            }
        }
    }
    /// <summary>
    /// Anime vaporu v nove spawnom itemu
    /// </summary>
    private IEnumerator AnimVapor()
    {
        Color startColor = new Color(vapor_top.color.r, vapor_top.color.g, vapor_top.color.b, 0.3f);
        Color finalColor = new Color(startColor.r, startColor.g, startColor.b, 0.0f);
        float t = 0;
        // t rises by 6 per second, so the vapor lasts about 1/6 s: it grows from scale 1 to 3, the
        // halves move 200 units up and down, and alpha fades from 0.3 to 0.
        while (t <= 1)
        {
            vapor_bottom.transform.localScale = vapor_top.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 3, t);
            vapor_top.transform.localPosition = Vector3.Lerp(Vector3.zero, Vector3.up * 200, t);
            vapor_bottom.transform.localPosition = Vector3.Lerp(Vector3.zero, -Vector3.up * 200, t);
            vapor_top.color = vapor_bottom.color = Color.Lerp(startColor, finalColor, t);
            yield return null;
            t += 6 * Time.deltaTime;
        }
        vapor_top.gameObject.SetActive(false);
        vapor_bottom.gameObject.SetActive(false);
        yield break;
    }
}
