using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// One throwing pattern: a list of throws, each with its delay from the start of the formation.
/// </summary>
[Serializable]
public class Formation
{
    #region Nested Types

    [Serializable]
    public class Entry
    {
        /// <summary>
        /// Item types to pick from; 0 means the level's default types.
        /// </summary>
        public int itemTypeMask;
        public float delay;
        public Vector3 position;
        public Vector3 force;
    }

    #endregion

    #region Fields

    [SerializeField]
    private float duration;
    [SerializeField]
    private Entry[] entries;

    #endregion

    #region Properties

    /// <summary>
    /// Time the formation occupies before the next wave starts.
    /// </summary>
    public float Duration
    {
        get { return duration; }
    }

    public bool isBreaked { get; set; }

    #endregion

    /// <summary>
    /// Throws the entries in delay order. A formation broken by a pause throws nothing more.
    /// </summary>
    public IEnumerator Throw()
    {
        isBreaked = false;
        float time = 0;
        foreach (Entry entry in entries)
        {
            if (entry.delay > time)
            {
                yield return new WaitForSeconds(entry.delay - time);
                time = entry.delay;
            }
            if (isBreaked)
            {
                yield break;
            }
            LevelController.SINGLETON.ThrowItem(entry.itemTypeMask, entry.position, entry.force);
        }
    }
}
