/*
 * Holds the static table of pizzas and the level that unlocks each, built once by the static
 * constructor. IsNewPizzaUnlocked must be called before GetNewUnlockedPizza, which returns the
 * pizza the last successful check stored. GetUnlockedCount counts pizzas against the player's
 * current level.
 */
using System;
using System.Collections.Generic;
using SmartLocalization;

public class PizzaMenuController
{
	#region Inner classes

	public class Pizza
	{
		private string nameKey;

		public Pizza(ScriptOrder.Type type, int unlockLevel, string nameKey)
		{
			this.type = type;
			this.unlockLevel = unlockLevel;
			this.nameKey = nameKey;
		}

		public ScriptOrder.Type type { get; private set; }
		public int unlockLevel { get; private set; }
		/// <summary>
		/// The name is looked up on every read, so it follows the current language.
		/// </summary>
		public string name 
		{
			get 
			{
				return LanguageManager.Instance.GetTextValue(this.nameKey);
			}
		}
	}

	#endregion

	#region Public vars

	public static List<Pizza> PizzaList;
	public static DateTime LastClaimTime;
	public static int FIRST_PIZZAUNLOCKED = 4;

	#endregion public vars

	#region private vars

	private static Pizza newUnlockedPizza;

	#endregion private vars

	#region Constructors

	static PizzaMenuController()
	{
		PizzaList = new List<Pizza>();
		Init();
	}

	#endregion Constructors

	#region Methods

	/// <summary>
	/// Unlock levels ascend in list order, and FIRST_PIZZAUNLOCKED matches the first entry's level
	/// of 4.
	/// </summary>
	private static void Init()
	{
		CreatePizza(ScriptOrder.Type.Margherita, 			4, "PizzaName1.Margherita");
		CreatePizza(ScriptOrder.Type.LaNapoletana, 			5,"PizzaName2.LaNapoletana" );
		CreatePizza(ScriptOrder.Type.Funghi, 				12,"PizzaName3.Funghi");
		CreatePizza(ScriptOrder.Type.AlVerde, 				13,"PizzaName4.AlVerde");
		CreatePizza(ScriptOrder.Type.HotHawaii, 			21,"PizzaName5.HotHawaii");
		CreatePizza(ScriptOrder.Type.Mexicana, 				26,"PizzaName6.Mexicana");
		CreatePizza(ScriptOrder.Type.Pepperoni, 			29,"PizzaName7.Pepperoni");
		CreatePizza(ScriptOrder.Type.Vegetariana, 			41,"PizzaName8.Vegetariana");
		CreatePizza(ScriptOrder.Type.Broccoli, 				46,"PizzaName9.Broccoli");
		CreatePizza(ScriptOrder.Type.Onioni, 				51,"PizzaName10.Onioni");
		CreatePizza(ScriptOrder.Type.TonnoECipolle, 		59,"PizzaName11.TonnoECipolle");
		CreatePizza(ScriptOrder.Type.Mockba, 				69,"PizzaName12.Mockba");
		CreatePizza(ScriptOrder.Type.RedHeat, 				71,"PizzaName13.RedHeat");
	}

	private static void CreatePizza(ScriptOrder.Type type, int unlockLevel, string nameKey)
	{
		PizzaList.Add(new Pizza(type, unlockLevel, nameKey));
	}

	/// <summary>
	/// Only an exact level match counts. When nothing matches, the stored pizza keeps its previous
	/// value.
	/// </summary>
	public static bool IsNewPizzaUnlocked(int level)
	{
		foreach (Pizza p in PizzaList)
		{
			if (p.unlockLevel == level)
			{
				newUnlockedPizza = p;
				return true;
			}
		}

		return false;
	}

	public static Pizza GetNewUnlockedPizza()
	{
		return newUnlockedPizza;
	}

	public static int GetUnlockedCount()
	{
		int count = 0;

		// Counts pizzas whose unlock level is strictly below the current level. At level 5 only
		// Margherita counts, giving 1. At level 13, the pizzas at levels 4, 5 and 12 give 3.
		foreach (Pizza p in PizzaList)
		{
			if (p.unlockLevel < PlayerData.CurrentLevel)
			{
				count++;
			}
		}

		return count;
	} 

	#endregion Methods
}
