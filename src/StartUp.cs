using UnityEngine;

/// <summary>
/// The script on the StartUp object, which the engine runs first: it sets up the game data, loads
/// the saved progress and options, and starts the game, which loads the Loading scene.
/// </summary>
public class StartUp : MonoBehaviour
{
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		Scripts.inputManager = new InputManager();
	}

	void Start()
	{
		Debug.Log("StartUp: starting the game");
		GameData.Init();
		UserData.Load();
		GameData.Start();
	}

	void OnApplicationPause(bool aPaused)
	{
		GameData.OnApplicationPause(aPaused);
	}
}
