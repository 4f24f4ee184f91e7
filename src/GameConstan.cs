/*
 * Adds amounts to the saved Coin, Gem and Heart integers. A key never saved counts as 0, so the
 * first add stores the amount itself.
 */
using UnityEngine;

public static class GameConstan
{
	public static void AddCoin(int number)
	{
		GameConstan.Add("Coin", number);
	}

	public static void AddGem(int number)
	{
		GameConstan.Add("Gem", number);
	}

	public static void AddHeart(int number)
	{
		GameConstan.Add("Heart", number);
	}

	private static void Add(string key, int number)
	{
		PlayerPrefs.SetInt(key, PlayerPrefs.GetInt(key) + number);
	}
}
