/*
 * Destroys its own game object 1.2 seconds after the component wakes.
 */
using UnityEngine;

public class PostponedDestroy : MonoBehaviour
{
    void Awake()
    {
        Destroy(gameObject, 1.2F);
    }
}
