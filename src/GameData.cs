using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game data class used to store state such as enemies, players, equipment, layers and saved progress.
/// </summary>
public class GameData
{
	private static Dictionary<string, DicEntry> Globals;

	/// <summary>
	/// Level of the player.
	/// </summary>
	public static int playerLevel;
	
	/// <summary>
	/// The kills progress. This is kill count which is saved.
	/// </summary>
	public static int killsProgress;

	/// <summary>
	/// The medal progression data.
	/// </summary>
	public static Dictionary<string, DicEntry> medalProgression;
	
	public static string rightHandEquip = string.Empty;
	public static string leftHandEquip = string.Empty;
	public static string helmEquip = string.Empty;


	public static MiniclipManager miniclipManager;
	public static com.miniclip.UserDetails userDetails;
	
	public static int numPlays;
	
	public static int defaultLayer;
	public static int interfaceLayer;
	public static int skyboxLayer;
	public static int playerLayer;
	public static int enemyLayer;
	public static int crateLayer;
	public static int invisibleWallLayer;
	public static int gibLayer;
	public static int enemyDeadLayer;
	
	public static List<PlayerData> playerList;
	public static PlayerData player;
	
	public static List<EnemyBaseScript> enemyList;

	public static float timePassed;

	/// <summary>
	/// Init this instance. Sets player storage, layers, enemies and player objects.
	/// </summary>
	public static void Init ()
	{
		// Must run before Start and the Copy methods, which all index Globals.
		Globals = Data.GetGlobals();
		
		playerList = new List<PlayerData>();

		// LayerMask.NameToLayer returns -1 for a layer name not defined in the project settings.
		defaultLayer = LayerMask.NameToLayer("Default");
		interfaceLayer = LayerMask.NameToLayer("Interface");
		skyboxLayer = LayerMask.NameToLayer("Skybox");
		playerLayer = LayerMask.NameToLayer("Player");
		enemyLayer = LayerMask.NameToLayer("Enemy");
		crateLayer = LayerMask.NameToLayer("Crate");
		invisibleWallLayer = LayerMask.NameToLayer("InvisibleWall");
		gibLayer = LayerMask.NameToLayer("Gib");
		enemyDeadLayer = LayerMask.NameToLayer("EnemyDead");
		
		enemyList = new List<EnemyBaseScript>();

		// The PlayerData constructor is assumed to add itself to playerList, since index 0 is read
		// next without an explicit Add.
		new PlayerData("Player1");

		player = playerList[0];
	}

	public static void Start()
	{	
		// Start needs Init to have run first so that Globals is loaded.
		medalProgression = Globals["MedalProgression"].d;
					
		Scripts.medalsManager = new MedalsManager();

		// Only the portal whose name equals Data.branding gets its startup. Miniclip's manager
		// lives on an object kept across scene loads; Norronor's leaderboards and score submit use it too.
		if (Data.branding == "QuavaBex") QuavaBex.Initialize();
		
		if (Data.branding == "SelriVo") SelriVoScript.Initialize();
		
		if (Data.branding == "Miniclip" || Data.branding == "Norronor")
		{
			GameObject miniclip = new GameObject("MiniclipAPI");
			GameObject.DontDestroyOnLoad(miniclip);
			miniclipManager = miniclip.AddComponent<MiniclipManager>();
		}
		
		Options.SetVisuals();
		
		// The play count goes up before saving, so each launch is stored.
		numPlays++;
		
		UserData.Save();
		
		Application.LoadLevel("Loading");
	}
	
	/// <summary>
	/// Every key read here must exist in Globals, or the dictionary lookup throws.
	/// </summary>
	public static void CopyFromGlobalsToGameData()
	{
		Debug.Log("PlayerLevel from globals = " + Globals["PlayerLevel"].i);
		playerLevel = Globals["PlayerLevel"].i;
		killsProgress = Globals["KillsProgress"].i;
	
		rightHandEquip = Globals["RightHandEquip"].s;
		leftHandEquip = Globals["LeftHandEquip"].s;
		helmEquip = Globals["HelmEquip"].s;

		numPlays = Globals["NumPlays"].i;
	}
	
	public static void CopyFromGameDataToGlobals()
	{
		Globals["PlayerLevel"].i = playerLevel;
		Globals["KillsProgress"].i = killsProgress;	

		Globals["RightHandEquip"].s = rightHandEquip;
		Globals["LeftHandEquip"].s = leftHandEquip;
		Globals["HelmEquip"].s = helmEquip;
	
		Globals["NumPlays"].i = numPlays;
	}

	public static void OnApplicationPause(bool aPaused)
	{
		if(!aPaused)
		{
			// Runs only when resuming (aPaused false), showing an interstitial each time the app
			// returns to the foreground.
			ChartBoostScript.Initialize();
			ChartBoostScript.ShowInterstitial("StartFromDock");
		}
	}
}
