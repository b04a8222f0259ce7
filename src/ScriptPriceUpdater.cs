/*
 * Fetches a table of prices by key from a server and answers lookups from it. Initialise starts
 * the request on a coroutine host that survives scene loads, and isLoading stays true until the
 * request ends. isInitialised becomes true once any response arrives without a request error, even
 * when the body is blank. The host object is destroyed when the request ends, so the next
 * Initialise call creates a new one.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using SimpleJSON;

public static class ScriptPriceUpdater
{
    private const string LocalPriceUpdateUrl = "http://levels.example/pns/localpriceupdate.php?os=android";

    public static bool isInitialised { get; private set; }

    private static Dictionary<string, float> LocalPrice = new Dictionary<string, float>();

    private static MonoBehaviour _coroutineObject = null;
	public static bool isLoading { get; private set; }
	
    public static void Initialise()
    {
		// Unity's overloaded equality treats the destroyed host from an earlier request as null,
		// so a new one is created here.
		if(_coroutineObject == null)
		{			
			GameObject PriceUpdaterInstanceHolder = new GameObject("PriceUpdater");
			UnityEngine.Object.DontDestroyOnLoad(PriceUpdaterInstanceHolder);
			_coroutineObject = PriceUpdaterInstanceHolder.AddComponent<CoroutineHolder>();
		}
		
		isLoading = true;
		
        _coroutineObject.StartCoroutine(LoadLocalPrices());
    }

    private static IEnumerator LoadLocalPrices()
    {
        WWW page = new WWW(LocalPriceUpdateUrl);
        yield return page;

        if (page.error != null)
        {
            Debug.LogWarning("ScriptPriceUpdater.LoadLocalPrices request error: " + page.error);
        }
        else
        {
            if (page.text.Trim() != string.Empty)
            {
                JSONNode data = JSONNode.Parse(page.text);
                if (data != null) 
				{
                    // The table is cleared only when a parsed response is in hand. A blank body
                    // keeps the earlier prices.
                    LocalPrice.Clear();
			
                    foreach(JSONNode entry in data.Childs)
                    {
                        float val = 0f;
                        // The invariant culture makes "1.99" parse the same way in every device
                        // locale. Entries that don't parse are skipped.
                        if (float.TryParse(entry.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out val))
                        {
                            LocalPrice.Add(entry.Key, val);
                        }
                    }
                }
            }
            isInitialised = true;
        }
		isLoading = false;
		UnityEngine.Object.Destroy(_coroutineObject.gameObject);
    }

    /// <summary>
    /// On a miss it returns false, and Dictionary.TryGetValue sets value to 0.
    /// </summary>
    public static bool TryGetValue(string key, out float value)
    {
        if (LocalPrice.TryGetValue(key, out value))
        {
            return true;
        }
        return false;
    }
}
