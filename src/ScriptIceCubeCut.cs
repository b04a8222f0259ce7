/*
 * Destroys a shattered-ice object once every child rigidbody has dropped below y -560; one piece
 * at or above that height keeps it alive, and an empty set is destroyed on the first Update.
 */
using UnityEngine;

public class ScriptIceCubeCut : MonoBehaviour 
{
    private Rigidbody[] rb;

    private void Start()
    {
        rb = GetComponentsInChildren<Rigidbody>();
    }

    private void Update()
    {
        bool destroy = true;
        for (int i = 0; i < rb.Length; i++)
        {
            if (rb[i].position.y >= -560.0f)                
            {
                destroy = false;
                break;
            }
        }
        if (destroy) Destroy(gameObject);
    }
}
