/*
 * Defines the country leaderboards as a static list that the static constructor builds once. Each
 * country has a sprite name and the level that unlocks it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Country
{
	public enum Type 
	{
		Global = 0,
		Italy = 1,
		Usa = 2,
		Egypt = 3,
		Russia = 4,
		India = 5,
		Australia = 6,
		Universe = 7
    }

    public Country(Type type, string SpriteName, int unlockLevel)
	{
		this.CountryType = type;
        this.UnlockLevel = unlockLevel;
        this.SpriteName = SpriteName;
    }

	public Type CountryType { get; private set; }
    public string SpriteName { get; private set; }
	public int UnlockLevel { get; private set; }
}

public static class LeaderboardCountryController
{
    #region Public vars

    public static List<Country> Countries;

    #endregion Public vars


    static LeaderboardCountryController()
	{
		Countries = new List<Country>();

        // List order sets each country's index in the leaderboard panel, and index 0 must stay
        // Global because the panel treats it as the world board. Only five of the enum's eight
        // types are listed.
        Countries.Add(new Country(Country.Type.Global,  "world",  0));
        Countries.Add(new Country(Country.Type.Italy,   "italy",  0));
        Countries.Add(new Country(Country.Type.Usa,     "usa",    19));
        Countries.Add(new Country(Country.Type.Egypt,   "egypt",  37));
        Countries.Add(new Country(Country.Type.Russia,  "rusia",  55));
	}
}
