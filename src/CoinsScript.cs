/*
 * Init picks the sprite, hides the template and starts AnimItems. AnimItems clones the template
 * count times as children of this object and gives each clone a burst point evenly spaced on a
 * circle. Each frame it places every clone through ItemPosition, on a clock shifted by that
 * clone's delay. When the whole run time has passed it destroys this object, and the clones with
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Flying coins or stars: copies of one sprite leave this object's position, optionally burst
/// out around it first, fly to the target and vanish there. The object destroys itself when the
/// last one arrives.
/// </summary>
public class CoinsScript : MonoBehaviour
{
    public enum Type
    {
        Stars
    }

    private const float BURST_TIME = 0.25f;
    private const float BURST_RADIUS = 80f;
    private const float FLY_TIME = 0.6f;
    /// <summary>
    /// Each item leaves a little after the previous one.
    /// </summary>
    private const float ITEM_DELAY = 0.02f;

    #region Inspector

    [SerializeField]
    private tk2dSprite item;

    #endregion Inspector

    public void Init(Type type, bool burst, Vector3 target, int count)
    {
        switch (type)
        {
            case Type.Stars:
                item.SetSprite("star");
                break;
        }
        // The template stays hidden so only the clones show; Instantiate still copies it, and each
        // clone is activated explicitly.
        item.gameObject.SetActive(false);
        StartCoroutine(AnimItems(burst, target, count));
    }

    private IEnumerator AnimItems(bool burst, Vector3 target, int count)
    {
        List<Transform> items = new List<Transform>();
        for (int i = 0; i < count; i++)
        {
            tk2dSprite copy = Instantiate(item, transform.position, Quaternion.identity) as tk2dSprite;
            copy.transform.parent = transform;
            copy.gameObject.SetActive(true);
            items.Add(copy.transform);
        }

        Vector3 start = transform.position;
        List<Vector3> burstPositions = new List<Vector3>();
        for (int i = 0; i < count; i++)
        {
            // Burst points lie on a circle of radius 80. With count 4 the angles are 0, 90, 180
            // and 270 degrees; the radian angle is converted to degrees for Quaternion.Euler.
            // Without a burst every clone flies from the start.
            float angle = 2 * Mathf.PI * i / count;
            burstPositions.Add(burst ? start + Quaternion.Euler(0, 0, angle * 180f / Mathf.PI) * Vector3.right * BURST_RADIUS : start);
        }

        float startTime = Time.realtimeSinceStartup;
        // This covers the last clone's delay plus one more step. With a burst and 10 clones it is
        // 0.25 + 0.6 + 0.2 = 1.05 s.
        float totalTime = (burst ? BURST_TIME : 0) + FLY_TIME + ITEM_DELAY * count;
        float time = 0;
        while (time < totalTime)
        {
            for (int i = 0; i < count; i++)
            {
                // Clone i runs 0.02*i seconds behind clone 0, so the clones leave one after
                // another.
                items[i].position = ItemPosition(time - ITEM_DELAY * i, burst, start, burstPositions[i], target);
            }
            yield return null;
            time = Time.realtimeSinceStartup - startTime;
        }

        Destroy(gameObject);
    }

    private Vector3 ItemPosition(float time, bool burst, Vector3 start, Vector3 burstPosition, Vector3 target)
    {
        // A clone still within its delay waits at the start.
        if (time <= 0)
        {
            return start;
        }
        if (burst)
        {
            if (time < BURST_TIME)
            {
                return Vector3.Lerp(start, burstPosition, time / BURST_TIME);
            }
            time -= BURST_TIME;
        }
        // The flight fraction is clamped at 1, so an early clone stays on the target while later
        // ones still fly. Without a burst, burstPosition equals start.
        return Vector3.Lerp(burstPosition, target, (time < FLY_TIME) ? time / FLY_TIME : 1);
    }
}
