/*
 * Works through this spawn point's queue of entries taken from the shared EnemySet data. An
 * integer entry is a delay in milliseconds that holds up the queue, and a string entry names an
 * enemy to spawn at this object's position. SpawnSet appends sets to the queue, and Update handles
 * only the head entry while the spawner is ACTIVE. SpawnEnemy loads the model and attaches the
 * behaviour script for the enemy's type. If the enemy is still waiting for its introduction,
 * SpawnEnemy also pauses the three spawn points and switches the camera into its introduction
 * state.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnerScript : MonoBehaviour {
	
	private List<DicEntry> pSpawnQueue;
	
	/// <summary>
	/// -9999 means no delay is running. The first frame that sees an integer entry only loads its
	/// value, and later frames count it down.
	/// </summary>
	private int pTimer = -9999;
	
	public enum State { PAUSED, ACTIVE }
	
	public State state = State.ACTIVE;
	
	private string pSpawner = "none";
	
	private GameObject pSpawnerA;
	private GameObject pSpawnerB;
	private GameObject pSpawnerC;
	
	void Start () {
		pSpawnQueue = new List<DicEntry>();
		
		// Keeps the part of the name after its first ten characters. For an object named
		// SpawnPointA this leaves "A", which is then used as the gate key and for the intro
		// offset.
		pSpawner = transform.name.Substring(10);
		pSpawnerA = GameObject.Find ("SpawnPointA");
		pSpawnerB = GameObject.Find ("SpawnPointB");
		pSpawnerC = GameObject.Find ("SpawnPointC");
	
	}
	
	void Update () {
		switch(state)
		{
		case State.ACTIVE:
			if(pSpawnQueue.Count > 0)
			{
				DicEntry theEntry = pSpawnQueue[0];
			
				switch(theEntry.type)
				{
				case DicEntry.EntryType.INT:
					if(pTimer == -9999)
					{
						pTimer = theEntry.i;
					}
					else{
						// The cast truncates fractional milliseconds. Example: at about 16 ms per
						// frame, a 500 entry is removed after roughly 31 to 32 countdown frames.
						pTimer -= (int)(Time.deltaTime * 1000);
						if(pTimer <= 0)
						{
							pSpawnQueue.RemoveAt(0);
							pTimer = -9999;
							
						}
					}
					break;
				case DicEntry.EntryType.STRING:
					if(Scripts.playerScript.state != PlayerScript.State.DEAD) //enemies can't spawn if player is dead
					{
						SpawnEnemy(theEntry.s);
					} 
					// The entry is removed even when the player is dead, so that enemy is dropped
					// rather than delayed.
					pSpawnQueue.RemoveAt(0);
					break;
				default:
					throw new UnityException("Unknown entry in spawn queue");
				}
			}
			break;
			
		}
	
	}
	
	public void ForceToPausedState(){
		state = State.PAUSED;
	}
	
	public void ForceToActiveState()
	{
		state = State.ACTIVE;
	}
	
	/// <summary>
	/// The set's list is copied before it is appended, so removing entries from the queue never
	/// changes the shared data. A set queued while another is still running plays after it.
	/// </summary>
	public void SpawnSet(string aSet)
	{
		pSpawnQueue.AddRange(new List<DicEntry>(Data.Shared["EnemySet"].d[aSet].l));
	}
	
	
	private void SpawnEnemy(string aEnemyName)
	{
		string tEnemyModel = Data.Shared["Enemies"].d[aEnemyName].d["Model"].s;
		string tEnemyType = Data.Shared["Enemies"].d[aEnemyName].d["Type"].s;
		
		GameObject enemy = Loader.LoadGameObject("Shared", "Characters/" +tEnemyModel);
		
		enemy.transform.position = transform.position;
		
		Scripts.arenaGateManager.OpenGate(pSpawner);
		
		// The enemy's Type string chooses the behaviour component. Unknown types log a warning and
		// fall back to the standard script.
		switch(tEnemyType){
		case "Soldier":
			enemy.AddComponent<EnemyStandardScript>().Initialize(aEnemyName);
			break;
			
		case "Archer":
			enemy.AddComponent<EnemyArcherScript>().Initialize(aEnemyName);
			break;
		case "Thrower":
			enemy.AddComponent<EnemyThrowerScript>().Initialize(aEnemyName);
			break;
		case "Kamikaze":
			enemy.AddComponent<EnemyKamikazeScript>().Initialize(aEnemyName);
			break;
		case "Scared":
			enemy.AddComponent<EnemyScaredScript>().Initialize(aEnemyName);
			break;
		case "Shield":
			enemy.AddComponent<EnemyShieldScript>().Initialize(aEnemyName);
			break;
		
		case "Trex":
			//keep track of amount of Trex's
			Scripts.cameraScript.currentTrexAmount++;
			enemy.AddComponent<EnemyTrexScript>().Initialize(aEnemyName);
			break;
		default:
			Debug.LogWarning("Unknown enemy type, applying EnemyStandardScript on it");
			enemy.AddComponent<EnemyStandardScript>().Initialize(aEnemyName);
			break;
		
		
		}
		
		bool spawnedEnemyWasIntroduced = false;
		
		// Runs backwards so that RemoveAt(i) inside the loop does not shift the entries still to
		// be visited. A name listed twice runs the introduction setup once for each copy.
		for(int i = Scripts.cameraScript.enemyIntroduction.Count-1; i >= 0 ; i--){
			if(Scripts.cameraScript.enemyIntroduction[i] == aEnemyName)
			{
				spawnedEnemyWasIntroduced = true;
				
				if(tEnemyType == "Trex"){
					Scripts.cameraScript.currentEnemyCamera = transform.name + "Trex";
				} 
				else{ Scripts.cameraScript.currentEnemyCamera = transform.name; }
				
				Time.timeScale = 1;
				
				Scripts.cameraScript.state = CameraScript.State.ENEMYINTRODUCTION;				
				Scripts.playerScript.OverrideState(); //resets hit
				
				foreach(EnemyBaseScript theEnemy in GameData.enemyList) //disble all currents enemies action
				{
					theEnemy.OverrideState();
				}			
				
				// Pauses all three spawn points, including this one; SpawnEnemy does not resume
				// them.
				pSpawnerA.GetComponent<SpawnerScript>().ForceToPausedState();
				pSpawnerB.GetComponent<SpawnerScript>().ForceToPausedState();
				pSpawnerC.GetComponent<SpawnerScript>().ForceToPausedState();
				enemy.GetComponent<EnemyBaseScript>().ForceToIntroState();
				enemy.GetComponent<EnemyBaseScript>().introFromPosition = transform.position;
				// Example: for spawner A the offset is (-2,0,3), so the enemy walks to its
				// position plus (2,0,-3). For B it walks to plus (0,0,-3), and for C to plus
				// (-2,0,-3).
				Vector3 direction = new Vector3(0,0,3);
				
				if(pSpawner == "A") {direction.x = -2;}
				if(pSpawner == "C") {direction.x = 2;}
				
				enemy.GetComponent<EnemyBaseScript>().introToPosition = transform.position - direction;
				
				Scripts.playerScript.DeactivateEasyJoystick();
				
				Scripts.interfaceScript.DeactivateInterfacePanel();
				
				Scripts.cameraScript.enemyIntroduction.RemoveAt(i);
					
				Scripts.interfaceScript.UpdateChallengerName(aEnemyName);
			}
		}
		
		
		
		// Only enemies that were not introduced play the spawn sound from their data. The value
		// None skips playback.
		if(spawnedEnemyWasIntroduced == false){
			string soundstring = Data.Shared["Enemies"].d[aEnemyName].d["SpawnSound"].s;
			Debug.Log(soundstring);
			if(soundstring != "None") {Scripts.audioManager.PlaySFX(soundstring);}
		}
	}
	
}
