/*
 * Keeps level definitions in step with a server. Download resets the stored level version whenever
 * the app version changes. Then, if online, it asks the server for newer levels. When the reply
 * carries a bundle URL, the bundle is downloaded and saved scores are matched to its star targets.
 * GetLevel serves levels from that bundle and falls back to the built-in resources. isFinished
 * turns true when the request coroutine ends, whether or not an update happened.
 */
using System.Collections;
using System;
using UnityEngine;
using SimpleJSON;

public static class ScriptLevelUpdater
{
	private const string ServerUrl = "http://levels.example/pns/script.php";
	private static AssetBundle bundle;
	private static string newUrl;
    public static bool isFinished { get; private set; }
	public static string ID_VER = "lvl_ver";
	/// <summary>
	/// Returns the highest target the score reaches, from 0 to 3. With targets 100/200/300, a score
	/// of 250 passes the first two checks and gives 2.
	/// </summary>
	private static int getStars(LevelController levelData, int score)
	{
		
		int temp_stars = 0;
		if (score >= levelData.ScoreTarget1)
		{
			temp_stars = 1;
		}
		if (score >= levelData.ScoreTarget2)
		{
			temp_stars = 2;
		}
		if (score >= levelData.ScoreTarget3)
		{
			temp_stars = 3;
		}
		return temp_stars;
	}
    public static int currentLevelVersion { get; private set; }

    private static MonoBehaviour _coroutineObject;
    private static bool bWait;
    private static bool bWait2;
    static ScriptLevelUpdater()
    {
        isFinished = false;
    }

    /// <summary>
    /// Matches each saved score with its saved star count against the built-in level. If the score
    /// earns fewer stars than were stored, the score is raised to the target for the stored stars.
    /// With targets 100/200/300, score 150 and 3 stored stars, the score becomes 300. If the score
    /// earns more, the stored stars are raised instead, so stars never go down here.
    /// </summary>
    private static void OnVersionUpdate()
    {
        LevelController lc;
        int levelDataBaseLvl = 0;
        for (int i = 0; i < PlayerData.scores.Count; i++)
        {
            levelDataBaseLvl = i + 1;
            lc = Resources.Load<LevelController>("LevelData/level-" + levelDataBaseLvl);
            if (getStars(lc, PlayerData.scores[i]) < PlayerData.dbStars[i])
            {
                switch (PlayerData.dbStars[i])
                {
                    case 1:
                        PlayerData.scores[i] = lc.ScoreTarget1;
                        break;
                    case 2:
                        PlayerData.scores[i] = lc.ScoreTarget2;
                        break;
                    case 3:
                        PlayerData.scores[i] = lc.ScoreTarget3;
                        break;
                }
            }
            else if (getStars(lc, PlayerData.scores[i]) > PlayerData.dbStars[i])
            {
                PlayerData.dbStars[i] = getStars(lc, PlayerData.scores[i]);
            }
        }
        PlayerData.Save();
    }

	public static void Download()
	{
		currentLevelVersion = PlayerPrefs.GetInt(ID_VER, 0);
        // A changed app version, including a first run with no saved value, resets the level
        // version to 0. That makes the server be asked from the start.
        if (!PlayerPrefs.GetString("appVer", string.Empty).Equals(Common.BundleVersion))
        {
            PlayerPrefs.SetInt(ID_VER, 0);
            currentLevelVersion = PlayerPrefs.GetInt(ID_VER, 0);
            PlayerPrefs.SetString("appVer", Common.BundleVersion);
            OnVersionUpdate();
        }
        else
        {
            PlayerPrefs.SetString("appVer", Common.BundleVersion);
        }

        if (Common.IsInternetConnection)
        {
            // After OpenUrl destroys the host, Unity's overloaded equality reports it as null, so
            // a later Download builds a new one.
            if (_coroutineObject == null)
            {
                GameObject LevelLoaderInstanceHolder = new GameObject("LevelUpdater");
                UnityEngine.Object.DontDestroyOnLoad(LevelLoaderInstanceHolder);
                _coroutineObject = LevelLoaderInstanceHolder.AddComponent<CoroutineHolder>();
            }
            _coroutineObject.StartCoroutine(OpenUrl());
        }
	}

	private static IEnumerator OpenUrl()
	{	
		// The server gets the current level version, the app version and a fixed platform.
		WWW page = new WWW(ServerUrl + "?" + ID_VER + "=" + currentLevelVersion + "&app_ver="+Common.BundleVersion+"&platform=android");
		yield return page;
		// An error, an empty body or a literal "null" skips the update, but isFinished is still
		// set below.
		if(page.error == null && page.text != string.Empty && page.text != "null"){
			JSONNode json = JSONNode.Parse(page.text);
			if(json["data"]!=null){
				newUrl = (string)json["data"];
			}
			if(newUrl != null && !newUrl.Equals("null")){
				// Waiting for the download ensures the bundle is assigned before the scores are
				// compared against it.
				yield return _coroutineObject.StartCoroutine(DownloadAssetFileNew());
                for (int i = 0; i < PlayerData.scores.Count; i++)
                {
                    CompareBundleWithLocalData(i + 1);
                }
                PlayerData.Save();
            }
			
			Analytics.LogAssetBundleDownloaded(currentLevelVersion);
		}
        isFinished = true;
        // The host object is removed once the request ends, which also stops any coroutine left on
        // it.
        UnityEngine.Object.Destroy(_coroutineObject.gameObject);
    }

	private static IEnumerator DownloadAssetFileNew()
	{
		// Passing cache version 1 for every URL lets Unity reuse a cached copy of the same URL. A
		// new level version therefore needs a new file name.
		WWW fileUrl = WWW.LoadFromCacheOrDownload(newUrl, 1);
		yield return fileUrl;
        bundle = fileUrl.assetBundle;
				
		int newVersion = GetNewVersionCode(newUrl);
		// A failed download keeps the old version, so the bundle is asked for again next time.
		if(bundle!=null && PlayerPrefs.GetInt(ID_VER,0)!=newVersion){
			PlayerPrefs.SetInt(ID_VER, GetNewVersionCode(newUrl));
			currentLevelVersion = PlayerPrefs.GetInt(ID_VER, 0);		
			
		}
		
	}
	/// <summary>
	/// Reads the number between the last '/' and the first following '.'; ".../17.unity3d" gives
	/// 17. A non-numeric name makes int.Parse throw.
	/// </summary>
	private static int GetNewVersionCode(string url){
		url = url.Substring(url.LastIndexOf("/") + 1);
		url = url.Substring(0, url.IndexOf("."));
		return int.Parse(url);
	}
	/// <summary>
	/// A bundle entry named "level-N" takes priority over the built-in "LevelData/level-N".
	/// </summary>
	public static LevelController GetLevel(int levelNumber)
	{
		if(bundle!=null){
			if(bundle.Contains ("level-" + levelNumber)){
				{
				    return bundle.Load("level-" + levelNumber, typeof(LevelController)) as LevelController;
				} 
			}
		}
		return Resources.Load<LevelController> ("LevelData/level-" + levelNumber);	
	}
	/// <summary>
	/// Levels with no stars are left alone. For the others, the score is reset to the new bundle's
	/// target for the stored star count, and the stars are recalculated from that score.
	/// </summary>
	private static void CompareBundleWithLocalData(int levelNumber){
		
		if(bundle!=null){
			if(bundle.Contains ("level-" + levelNumber)){
				{
					LevelController newContr = bundle.Load("level-" + levelNumber, typeof(LevelController)) as LevelController;
					
					if(levelNumber-1 <= PlayerData.scores.Count){
						int oldStars = PlayerData.dbStars[levelNumber - 1];
						if(oldStars != 0){
                            // The old score is replaced, not kept. With 2 stars and new targets
                            // 100/300/600, a score of 450 becomes 300.
                            int newScore = calculateNewScore(levelNumber, PlayerData.scores[levelNumber - 1], oldStars, newContr);

                            PlayerData.scores[levelNumber - 1] = newScore;
                            PlayerData.dbStars[levelNumber - 1] = Common.getStars(levelNumber, newScore);
						}
						
					}
					
                } 
			}
		}
		
	}

    /// <summary>
    /// Maps a star count to the new level's matching target. Zero or any count above 3 gives 0.
    /// </summary>
    private static int calculateNewScore(int level, int oldScore, int oldStars, LevelController newContr)
    {
        switch(oldStars) {
            case 0: return 0;
            case 1: return newContr.ScoreTarget1;
            case 2: return newContr.ScoreTarget2;
            case 3: return newContr.ScoreTarget3;
            default: return 0;
        }
    }

    /// <summary>
    /// Returns stars as a fraction, moving linearly between targets. With targets [100, 200, 400],
    /// a score of 300 gives 2 + 100/200 = 2.5. Scores below the first target give 0, and scores at
    /// or above the third give 3.
    /// </summary>
    private static float getRatio(int[] levelData, int score)
	{
		
		float temp_stars = 0f;
		if (score >= levelData[0])
		{
			int diff = levelData[1] - levelData[0]; 
			int scoreDiff = score - levelData[0];
			temp_stars =(float)scoreDiff/(float)diff + 1f;
			
		}
		if (score >= levelData[1])
		{
			int diff = levelData[2] - levelData[1]; 
			int scoreDiff = score - levelData[1];
			temp_stars =(float)scoreDiff/(float)diff + 2f;
		}
		if (score >= levelData[2])
		{
			temp_stars = 3f;
		}
		
		return temp_stars;
	}
}
