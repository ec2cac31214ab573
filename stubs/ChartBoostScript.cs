// Stand-in for the ChartBoost ad SDK: a plain stand-in that prints one line for each thing it is
// asked to show. No ad is shown.
using UnityEngine;

public static class ChartBoostScript
{
	public static void Initialize() { Debug.Log("ChartBoost: initialize"); }
	public static void ShowInterstitial(string aLocation) { Debug.Log("ChartBoost: show interstitial at " + aLocation); }
}
