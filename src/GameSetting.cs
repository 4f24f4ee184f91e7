/*
 * Static values shared across the game: a currency string, eleven empty price strings, a level
 * count starting at 1, item counts, and a popup that instantiates the NoInternet resource.
 */
using System.Linq;
using UnityEngine;

public static class GameSetting
{
	public static string IAP_Currency = string.Empty;

	public static string[] localPriceArray = Enumerable.Repeat(string.Empty, 11).ToArray();

	public static int Num_Levels = 1;

	public static int Round_Pan_Num;

	public static int Dish_Bugger_Num;

	public static int Square_Pan_Num;

	public static int Dish_Hotdog_Num;

	public static void showNoInternetPopup()
	{
		UnityEngine.Object.Instantiate(Resources.Load("NoInternet") as GameObject);
	}
}
