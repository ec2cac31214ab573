/*
 * While in GAME state, plays the current wave's entry list from shared data in the same way as a
 * spawner queue. Integer entries are millisecond delays. String entries of the form SET:POINT
 * either spawn a crate or hand an enemy set to the named spawner. StartNextWave loads the next
 * list, and IsWaveDone becomes true once that list is used up, even if the spawners are still
 * working through the sets they queued.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaveManager : MonoBehaviour {
	
	/// <summary>
	/// Static, so the count carries over between instances.
	/// </summary>
	public static int wave = 0;
	public static int previousWave = 0;
	private List<DicEntry> waveInfo;
	private Dictionary<string, SpawnerScript> nameToSpawner;
	
	public enum State {INTRO, GAME, MENU}
	
	public State state = State.MENU;
	
	private int pTimer = -9999;
	
	void Awake () {
		Scripts.waveManager = this;
		waveInfo = new List<DicEntry>();
	
		
	}
	// Use this for initialization
	void Start () {
		nameToSpawner = new Dictionary<string, SpawnerScript>();
		SpawnerScript[] foundscripts = FindObjectsOfType(typeof(SpawnerScript)) as SpawnerScript[];
		
		foreach( SpawnerScript theScript in foundscripts ){
			// Keys each spawner by its name after the tenth character, to match the POINT part of
			// entries. Two spawners with the same suffix make Add throw.
			nameToSpawner.Add(theScript.name.Substring(10), theScript);
		}
	}
	
	public void StartNextWave()
	{
		wave += 1;
		
		// A missing wave replays the last wave that was found, while wave keeps counting up.
		// Example: with Wave1 to Wave5 defined, wave 6 and every wave after it replay Wave5.
		if(!Data.Shared["Waves"].d.ContainsKey("Wave" + wave)){
			Debug.LogWarning ("There are no more waves, repeating last known wave");
			waveInfo = new List<DicEntry>(Data.Shared["Waves"].d["Wave" +previousWave].l);
		}
		else{
			previousWave = wave;
			waveInfo = new List<DicEntry>(Data.Shared["Waves"].d["Wave" +wave].l);
		}
		Scripts.medalsManager.UpdateMedal(1, wave);
		Scripts.medalsManager.UpdateMedal(4, wave);
		
	}
	
	public bool IsWaveDone() {
		return  waveInfo.Count == 0;
	}
	
	// Update is called once per frame
	void Update () {
		switch(state)
		{
		case State.GAME:
			
			if((waveInfo != null && waveInfo.Count > 0))
			{
				DicEntry theEntry = waveInfo[0];
				
				switch(theEntry.type)
				{
				case DicEntry.EntryType.INT:
						
						// Same -9999 convention as in SpawnerScript: the first frame loads the
						// delay, and later frames count it down.
						if(pTimer == -9999)
						{
							pTimer = theEntry.i;
						}
						else{
						pTimer -= (int)(Time.deltaTime * 1000);
						if(pTimer <= 0)
						{
							waveInfo.RemoveAt(0);
							pTimer = -9999;
						}
					}
					break;
					
				case DicEntry.EntryType.STRING:
					
					string[] splitstring = theEntry.s.Split(':');
					// Any other number of parts is logged, and the entry is still removed below,
					// so it is skipped.
					if(splitstring.Length != 2)
					{
						Debug.LogError ("Format of entry not correct, should be: <SET>:<SPAWNPOINT> where spawnpoint is A or B or C, etc.");
					}
					else{					
						
						
						// Crate as the set name sends the second part to the crate manager as a
						// crate type, not as a spawner key.
						if(splitstring[0] == "Crate"){
							Scripts.crateManager.SpawnCrateByType(splitstring[1]);
						}
						else
						if(nameToSpawner.ContainsKey(splitstring[1])){
							
							nameToSpawner[splitstring[1]].SpawnSet(splitstring[0]);
						}
						else{
							Debug.LogError("Spawner " + splitstring[1] + " was not found!");
						}
					}
					waveInfo.RemoveAt(0);
					break;
				
				default:
					throw new UnityException("Unknown entry in list Wave " + wave);
					
				}
			}
			
			break;
		}

		
	}
}
