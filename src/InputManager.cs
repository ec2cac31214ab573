using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fills each player's input from the keys bound in PlayerBaseData while input is unlocked.
/// </summary>
public class InputManager
{
	private bool pLocked;

	public void UpdateInput()
	{
		foreach (PlayerData tPlayer in GameData.playerList)
		{
			foreach (KeyValuePair<string, KeyCode[]> tBinding in tPlayer.keys)
			{
				bool tDown = false;
				foreach (KeyCode tKey in tBinding.Value)
				{
					tDown = tDown || Input.GetKey(tKey);
				}
				tPlayer.input[tBinding.Key] = (tDown && !pLocked) ? 1 : 0;
			}
		}
	}

	/// <summary>
	/// Clears every input and locks it until UnlockAllInput.
	/// </summary>
	public void ResetInput()
	{
		pLocked = true;
		foreach (PlayerData tPlayer in GameData.playerList)
		{
			foreach (string tAction in new List<string>(tPlayer.input.Keys))
			{
				tPlayer.input[tAction] = 0;
			}
		}
	}

	public void UnlockAllInput()
	{
		pLocked = false;
	}
}
