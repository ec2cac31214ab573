using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A player's name, key bindings and current input values (Up, Down, Left, Right, Attack, Alt).
/// </summary>
public class PlayerBaseData
{
	public string name;
	public Dictionary<string, float> input = new Dictionary<string, float>();
	public Dictionary<string, KeyCode[]> keys = new Dictionary<string, KeyCode[]>();

	public PlayerBaseData(string aName)
	{
		name = aName;
	}

	/// <summary>
	/// Arrows and WASD move; Z attacks and X raises the shield.
	/// </summary>
	public void SetKeyInput()
	{
		keys["Up"] = new KeyCode[] { KeyCode.UpArrow, KeyCode.W };
		keys["Down"] = new KeyCode[] { KeyCode.DownArrow, KeyCode.S };
		keys["Left"] = new KeyCode[] { KeyCode.LeftArrow, KeyCode.A };
		keys["Right"] = new KeyCode[] { KeyCode.RightArrow, KeyCode.D };
		keys["Attack"] = new KeyCode[] { KeyCode.Z };
		keys["Alt"] = new KeyCode[] { KeyCode.X };

		foreach (string tAction in keys.Keys)
		{
			input[tAction] = 0;
		}
	}
}
