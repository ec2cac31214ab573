using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// The shared game data read from Resources/SharedData, its settings, and the game's state.
/// </summary>
public static class Data
{
	/// <summary>
	/// The whole data file: settings, defaults of the saved progress, player, weapons, enemies, waves,
	/// crates, camera and misc values.
	/// </summary>
	public static Dictionary<string, DicEntry> Shared = Load();

	// Settings from the data file
	public static string branding = Shared["Settings"].d["Branding"].s;
	public static string platform = Shared["Settings"].d["Platform"].s;
	public static bool cheats = Shared["Settings"].d["Cheats"].b;
	public static bool clickLinks = Shared["Settings"].d["ClickLinks"].b;
	public static bool splash = Shared["Settings"].d["Splash"].b;

	// Game state
	public static string scene = "Menu";
	public static bool pause;
	public static bool noGore;
	public static bool highDetails = true;
	public static bool sfx = true;
	public static bool music = true;
	public static bool muteAllSound;
	public static bool userLoggedIn;
	public static int highscore;

	private static Dictionary<string, DicEntry> Load()
	{
		TextAsset tAsset = (TextAsset)Resources.Load("SharedData", typeof(TextAsset));
		return new DicEntry(Json.Deserialize(tAsset.text)).d;
	}

	/// <summary>
	/// The saved progress, starting from the data file's defaults; UserData.Load writes the saved
	/// values into these entries.
	/// </summary>
	public static Dictionary<string, DicEntry> GetGlobals()
	{
		return Shared["Globals"].d;
	}
}
