/*
 * Writes the progress globals and six options to PlayerPrefs and reads them back. Save copies the
 * game data into the globals before writing them. Load reads into the globals and then copies them
 * into the game data. Dictionaries become dotted keys by recursion, and entry types other than
 * INT, STRING and DICT are skipped.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Saves and loads the player's progress and options through PlayerPrefs.
/// </summary>
public static class UserData
{
	/// <summary>
	/// Copies the game data into the globals, then writes the globals and the options.
	/// </summary>
	public static void Save()
	{
		// This must run before the loop, or the loop would write whatever the globals held after
		// the last load or save.
		GameData.CopyFromGameDataToGlobals();

		foreach (KeyValuePair<string, DicEntry> tPair in Data.GetGlobals())
		{
			SaveEntry(tPair.Key, tPair.Value);
		}

		PlayerPrefs.SetInt("Highscore", Data.highscore);
		PlayerPrefs.SetInt("Sfx", Data.sfx ? 1 : 0);
		PlayerPrefs.SetInt("Music", Data.music ? 1 : 0);
		PlayerPrefs.SetInt("MuteAllSound", Data.muteAllSound ? 1 : 0);
		PlayerPrefs.SetInt("NoGore", Data.noGore ? 1 : 0);
		PlayerPrefs.SetInt("HighDetails", Data.highDetails ? 1 : 0);
		PlayerPrefs.Save();
		Debug.Log("UserData saved.");
	}

	/// <summary>
	/// Reads what Save wrote; anything not saved keeps the data file's default.
	/// </summary>
	public static void Load()
	{
		foreach (KeyValuePair<string, DicEntry> tPair in Data.GetGlobals())
		{
			LoadEntry(tPair.Key, tPair.Value);
		}

		// Each read passes the current value as its default, so a key that was never saved leaves
		// that value as it is; a flag reads true only when the stored number is exactly 1.
		Data.highscore = PlayerPrefs.GetInt("Highscore", Data.highscore);
		Data.sfx = PlayerPrefs.GetInt("Sfx", Data.sfx ? 1 : 0) == 1;
		Data.music = PlayerPrefs.GetInt("Music", Data.music ? 1 : 0) == 1;
		Data.muteAllSound = PlayerPrefs.GetInt("MuteAllSound", Data.muteAllSound ? 1 : 0) == 1;
		Data.noGore = PlayerPrefs.GetInt("NoGore", Data.noGore ? 1 : 0) == 1;
		Data.highDetails = PlayerPrefs.GetInt("HighDetails", Data.highDetails ? 1 : 0) == 1;

		GameData.CopyFromGlobalsToGameData();
		Debug.Log("UserData loaded.");
	}

	private static void SaveEntry(string aKey, DicEntry aEntry)
	{
		switch (aEntry.type)
		{
			case DicEntry.EntryType.INT:
				PlayerPrefs.SetInt(aKey, aEntry.i);
				break;
			case DicEntry.EntryType.STRING:
				PlayerPrefs.SetString(aKey, aEntry.s);
				break;
			case DicEntry.EntryType.DICT:
				foreach (KeyValuePair<string, DicEntry> tPair in aEntry.d)
				{
					// A child B of key A is stored under A.B, and LoadEntry builds the same names,
					// so the two walks must stay alike.
					SaveEntry(aKey + "." + tPair.Key, tPair.Value);
				}
				break;
		}
	}

	private static void LoadEntry(string aKey, DicEntry aEntry)
	{
		switch (aEntry.type)
		{
			case DicEntry.EntryType.INT:
				aEntry.i = PlayerPrefs.GetInt(aKey, aEntry.i);
				aEntry.f = aEntry.i;
				break;
			case DicEntry.EntryType.STRING:
				aEntry.s = PlayerPrefs.GetString(aKey, aEntry.s);
				break;
			case DicEntry.EntryType.DICT:
				foreach (KeyValuePair<string, DicEntry> tPair in aEntry.d)
				{
					LoadEntry(aKey + "." + tPair.Key, tPair.Value);
				}
				break;
		}
	}
}
