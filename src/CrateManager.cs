/*
 * Spawns pickup crates at random scene points and tracks their health, allowing one crate per type
 * at a time. SpawnCrateByType loads the prefab, launches it, gives it its own material copy and a
 * CrateScript, and records it. CheckHitCrates takes a hit position and damages nearby crates,
 * playing sounds and effects. When a crate is destroyed, it is handed to the pickup manager and
 * removed.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrateManager : MonoBehaviour 
{
	/// <summary>
	/// Value type: copies read from the list must be written back after changes.
	/// </summary>
	public struct sCrate
	{
		public GameObject crate;
		public int health;
		public string type;
	}
	public List<GameObject> spawnCratePoints;
	public List<sCrate> crates;

	// Use this for initialization
	public void Awake () 
	{
		Scripts.crateManager = this;
		crates = new List<sCrate>();
		spawnCratePoints = new List<GameObject>();

		GameObject tGameObj = null;
		// Collects CrateSpawn1 to CrateSpawn9 in order, stopping at the first gap.
		for(int i = 1; i < 10; i++)
		{
			tGameObj = GameObject.Find("CrateSpawn"+i);
			if(tGameObj == null)break;
			spawnCratePoints.Add(tGameObj);
		}
	}

	public void SpawnCrateByType(string aCrateType)
	{
		// The match is by substring on the stored type, so any existing crate whose type contains
		// the requested name blocks a new one.
		for(int i = crates.Count - 1; i >= 0; i--)
		{
			sCrate tExistingCrate = crates[i];
			if(tExistingCrate.type.Contains(aCrateType))
			{
				return;
			}
		}

		if(aCrateType == "HiddenPackage")
		{
			if(Scripts.medalsManager.IsMedalObtained(8))
			{
				return;
			}

			// Spawns only when the roll is 0.3 or less, about three times in ten, and only before
			// medal 8 is earned.
			if(UnityEngine.Random.value > 0.3f)
			{
				return;
			}
		}

		Debug.Log("SpawnCrateByType : " + aCrateType);

		// Integer Range excludes the upper bound, so any point may be picked; at least one spawn
		// point is needed.
		GameObject sPt = spawnCratePoints[UnityEngine.Random.Range(0,spawnCratePoints.Count)];
		GameObject tCrate = Loader.LoadGameObject("Shared","PickUps/Crate"+aCrateType+"_Prefab");
		tCrate.layer = GameData.crateLayer;
		tCrate.name = "Crate_" + aCrateType;
		tCrate.transform.position = sPt.transform.position;
		tCrate.transform.parent = this.transform;

		// A random horizontal vector up to 4 long, minus the spawn position, doubled: the launch
		// aims from the spawn point toward a spot within 4 units of the world origin.
		Vector3 tJumpDirection = UnityEngine.Random.onUnitSphere * 4;
		tJumpDirection.y = 0;
		tCrate.rigidbody.velocity = (tJumpDirection-tCrate.transform.position) * 2;
		tCrate.rigidbody.angularVelocity = UnityEngine.Random.onUnitSphere*5;

		// Each crate gets its own material instance so that its hit flash does not show on other
		// crates; the instance is destroyed with the crate.
		Material tMat = ((Material)Instantiate(Loader.LoadMaterial("Shared", "PickUps/Crate_Material")));
		tCrate.renderer.sharedMaterial = tMat;

		sCrate tSCrate;
		tSCrate.crate = tCrate;
		tSCrate.health = Data.Shared["CratesData"].d["Crate"+aCrateType].d["Health"].i;
		tSCrate.type = aCrateType;
		tCrate.AddComponent<CrateScript>();

		crates.Add(tSCrate);

		Scripts.audioManager.PlaySFX("Character/Melee2");
	}

	public void CheckHitCrates(Vector3 aPosition)
	{
		for(int i = crates.Count - 1; i >= 0; i--)
		{
			sCrate tCrate = crates[i];
			// Within about 1.41 units, since the squared distance is compared with 2.
			if((aPosition - tCrate.crate.transform.position).sqrMagnitude < 2f)
			{
				tCrate.health -= 1;
				// Writes the copy back so the lower health is kept.
				crates[i] = tCrate;
				tCrate.crate.gameObject.GetComponent<CrateScript>().Hit();

				// Integer ranges: 1 to 2 for wood sounds, 1 to 3 for orb and metal sounds.
				string tSFXPlay = "Effects/HitCrate" + UnityEngine.Random.Range(1,3);
				if(tCrate.type.Contains("Magic"))
				{
					tSFXPlay = "Effects/HitOrb" + UnityEngine.Random.Range(1,4);
				}
				if(tCrate.type.Contains("Armor") || tCrate.type.Contains("Shield"))
				{
					tSFXPlay = "Character/HitMetal" + UnityEngine.Random.Range(1,4);
				}
				Scripts.audioManager.PlaySFX(tSFXPlay);
				string tBloodPS = "Effects/CrateWoodHitPS";
				if(tCrate.type.Contains("Armor") || tCrate.type.Contains("Shield") || tCrate.type.Contains("Magic"))
				{
					tBloodPS = "Effects/CrateMetalHitPS";
				}
				GameObject tHitEffect = Loader.LoadGameObject("Shared", tBloodPS);
				tHitEffect.transform.position = tCrate.crate.transform.position;
				Destroy(tHitEffect,2);

				if(crates[i].health <= 0)
				{
					string tSFXOpen = "Effects/OpenCrate";
					if(tCrate.type.Contains("Magic")) tSFXOpen = "Effects/OpenOrb";
					Scripts.audioManager.PlaySFX(tSFXOpen);
					string tBloodDestroy = "Effects/CrateWoodDestroyPS";
					if(tCrate.type.Contains("Armor") || tCrate.type.Contains("Shield") || tCrate.type.Contains("Magic"))
					{
						tBloodDestroy = "Effects/CrateMetalDestroyPS";
					}
					GameObject tDestroyEffect = Loader.LoadGameObject("Shared", tBloodDestroy);
					tDestroyEffect.transform.position = tCrate.crate.transform.position;
					Destroy(tDestroyEffect,2);
									
					Scripts.medalsManager.UpdateMedal(10,1);
					Scripts.pickUpManager.SpawnPickUpFromType(tCrate.crate);
					// Removal works because the list entry equals the updated copy; the loop stops
					// after the first destroyed crate.
					crates.Remove(tCrate);
					Destroy(tCrate.crate.renderer.sharedMaterial);
					Destroy(tCrate.crate);
					break;
				}
			}
		}
	}

}
