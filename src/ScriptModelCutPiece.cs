/*
 * One fragment of a cut model. On Start it gets a random impulse and torque in its own local
 * frame, chosen within per-axis ranges. A critical cut adds a strong push and a star trail that
 * follows the piece's X and Y. The gizmos draw the minimum and maximum force vectors.
 */
using UnityEngine;

public class ScriptModelCutPiece : MonoBehaviour 
{
    /// <summary>
    /// Minimalni impulz
    /// </summary>
    [SerializeField]
    private Vector3 minForce;
    /// <summary>
    /// Maximalni impulz
    /// </summary>
    [SerializeField]
    private Vector3 maxForce;
    /// <summary>
    /// Minimalni torque
    /// </summary>
    [SerializeField]
    private Vector3 minTorque;
    /// <summary>
    /// Maximalni torque
    /// </summary>
    [SerializeField]
    private Vector3 maxTorque;

    private void Start()
    {
        // Each axis is picked on its own between its min and max value, so a range where min
        // equals max gives a fixed value.
        rigidbody.AddRelativeForce(Random.Range(minForce.x, maxForce.x), Random.Range(minForce.y, maxForce.y), Random.Range(minForce.z, maxForce.z), ForceMode.Impulse);
        // Acceleration mode ignores the rigidbody's mass, so the same torque range spins light and
        // heavy pieces alike.
        rigidbody.AddRelativeTorque(Random.Range(minTorque.x, maxTorque.x), Random.Range(minTorque.y, maxTorque.y), Random.Range(minTorque.z, maxTorque.z), ForceMode.Acceleration);
    }

    [SerializeField]
    private ParticleSystem criticalStarsTrailPrefab;

    private ParticleSystem criticalStarsTrail;
    private void FixedUpdate()
    {
        // The trail is not parented, so it is moved here to the piece's X and Y and keeps its own
        // Z.
        if (criticalStarsTrail != null) criticalStarsTrail.transform.position = new Vector3(transform.position.x, transform.position.y, criticalStarsTrail.transform.position.z);
    }
    private void OnDestroy()
    {
        // Destroying the trail after its duration lets particles already emitted finish after the
        // piece is gone.
        if (criticalStarsTrail != null) Destroy(criticalStarsTrail.gameObject, criticalStarsTrail.duration);
    }
    public void ApplyCriticalForce()
    {
        // The 1300 push follows the sign of minForce.y: pieces whose minimum force points down are
        // pushed further down, and all others up.
        rigidbody.AddRelativeForce(Vector3.up * 1300 * (minForce.y < 0 ? -1 : 1), ForceMode.Impulse);
        criticalStarsTrail = (Instantiate(criticalStarsTrailPrefab, new Vector3(transform.position.x, transform.position.y, criticalStarsTrailPrefab.transform.position.z), Quaternion.identity)) as ParticleSystem;
    }

    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + minForce);
        Gizmos.color = Color.blue;
        Gizmos.DrawLine(transform.position, transform.position + maxForce);
    }
}
