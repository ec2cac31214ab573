/*
 * Turns opened crates into pickups and applies them when the player walks over one.
 * SpawnPickUpFromType picks a pickup key from the shared "PickupByType" table and loads its prefab
 * under this object, adding it to pickUps. Each frame Update adjusts every listed pickup: it
 * raises it with the blood level, turns it to face the camera, or collects it. A collected pickup
 * triggers the matching player, score, medal or effect call, then is destroyed and removed. Awake
 * must run first, since it registers the manager and caches the camera that Update reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PickUpManager : MonoBehaviour
{

    /// <summary>
    /// Live pickups that Update checks each frame; entries are added on spawn and removed only on
    /// collection.
    /// </summary>
    public List<GameObject> pickUps;

    GameObject pCameraGO;
    Quaternion pQY180;

    public void Awake()
    {
        Scripts.pickUpManager = this;
        pickUps = new List<GameObject>();
        pCameraGO = GameObject.Find("Main Camera");
        // Half-turn about Y, combined with the camera rotation in Update so pickups face the
        // viewer.
        pQY180 = Quaternion.Euler(0f, 180f, 0f);
    }

    public void SpawnPickUpFromType(GameObject aCrate)
    {
        // Drops the first six characters of the crate name and uses the rest as the type, so the
        // table key is "Crate" plus that remainder, e.g. "Crate_Gold" gives "Gold" and key
        // "CrateGold".
        string type = aCrate.name.Substring(6);
        Debug.Log("SpawnPickUpFromType : " + type);

        int keysLength = Data.Shared["PickupByType"].d["Crate" + type].l.Count;

        // Random.Range with ints excludes the upper bound, so any entry of the list can be chosen;
        // the list needs at least one entry.
        string keyName = Data.Shared["PickupByType"].d["Crate" + type].l[UnityEngine.Random.Range(0, keysLength)].s;

        // Armor ignores the random pick and uses the player's armor table at maxHealth + 1, capped
        // at 10: maxHealth 4 gives index 5, and maxHealth 12 gives 10.
        if (type == "Armor")
        {
            int armorIndex = Scripts.playerScript.maxHealth + 1;
            if (armorIndex > 10)
            {
                armorIndex = 10;
            }
            keyName = Scripts.playerScript.pPlayerArmorIndex[armorIndex];
        }

        GameObject pickUp = Loader.LoadGameObject("Shared", "PickUps/PickUp_" + keyName + "_Prefab");
        pickUp.name = "PickUp_" + keyName;
        pickUp.transform.position = aCrate.transform.position;
        pickUp.transform.parent = this.transform;
        pickUps.Add(pickUp);

        GameObject idle = Loader.LoadGameObject("Shared", "Effects/PickupIdlePS");
        idle.transform.parent = pickUp.transform;
        idle.transform.localPosition = new Vector3(0, 0, 0);
    }

    void Update()
    {
        Quaternion lRotationFace = pCameraGO.transform.rotation * pQY180;
        Vector3 myCheckDiff;
        Vector3 pPlayerPosition = new Vector3(GameData.player.playerScript.transform.position.x, 1, GameData.player.playerScript.transform.position.z);
        GameObject pickup = null;

        // Runs backwards so that RemoveAt(i) on a collected pickup does not shift the entries
        // still to be visited.
        for (int i = pickUps.Count - 1; i >= 0; --i)
        {
            pickup = pickUps[i];

            // Set Pick up position by blood level
            if (Scripts.arenaBloodManager.pBloodLevel > 1.0f)
            {
                // Simplifies to the blood level itself, so a level of 1.6 lifts the pickup to y
                // 1.6, and anything at or below 1 keeps it at 1.
                pickup.transform.position = new Vector3(pickup.transform.position.x, (Scripts.arenaBloodManager.pBloodLevel - 1.0f) + 1.0f, pickup.transform.position.z);
            }
            else
            {
                pickup.transform.position = new Vector3(pickup.transform.position.x, 1, pickup.transform.position.z);
            }

            // Both points use y 1, so only horizontal distance counts. A squared distance under
            // 0.8 means closer than about 0.89 units.
            myCheckDiff = pPlayerPosition - new Vector3(pickup.transform.position.x, 1, pickup.transform.position.z);

            if (myCheckDiff.sqrMagnitude < 0.8f)
            {
                // In any other player state a pickup in range is neither collected nor rotated
                // this frame. It stays in the list for a later frame.
                if (Scripts.playerScript.state == PlayerScript.State.IDLE ||
                    Scripts.playerScript.state == PlayerScript.State.RUN )
                {
                    // Strips the seven-character "PickUp_" prefix set at spawn, leaving the key
                    // that the switch matches.
                    string pickUpName = pickup.name.Substring(7).Replace("_Prefab", string.Empty);
                    Scripts.interfaceScript.interfacePanelScript.PickUp(pickUpName);

                    switch (pickUpName)
                    {
                        case "Bomb":
                            GameObject bomb = Loader.LoadGameObject("Shared", "Effects/BombExplosion");
                            bomb.transform.position = pickup.transform.position;
                            GameObject.Destroy(bomb, 3.0f);

                            GameObject shockWave = Loader.LoadGameObject("Shared", "Effects/Shockwave");

                            Single radius = Data.Shared["Misc"].d["BombRadius"].f;
                            Single bombSpeed = Data.Shared["Misc"].d["BombSpeed"].f;
                            Single bombDamage = Data.Shared["Misc"].d["BombDamage"].f;

                            // Slows game time to half speed for the explosion. Nothing in this
                            // method restores it.
                            Time.timeScale = 0.5f;

                            Scripts.cameraScript.ShakeCamera(0.7f, true);

                            shockWave.transform.position = pickup.transform.position;
                            shockWave.AddComponent<ShockwaveScript>().Init(radius, bombSpeed, bombDamage);

                            Scripts.audioManager.PlaySFX("Effects/ExplosionMedium");

                            Scripts.medalsManager.UpdateMedal (6, 1);

                            break;
                        case "Rage":
                            GameData.player.playerScript.InToRageMode();
                            break;
                        case "Heal":
                            GameData.player.playerScript.InToHealthMode();
                            break;
                        case "Health":
                            GameData.player.playerScript.AddHealth();
                            break;
                        case "Fury":
                            GameData.player.playerScript.InToFuryMode();
                            break;
                        case "Ruby":
                            PickUpScore( 
                                "Ruby",
                                pickup.transform.position);
                            break;
                        case "Gold":
                            PickUpScore( 
                                "Gold",
                                pickup.transform.position);
                            break;
                        case "Diamond":
                            PickUpScore( 
                                "Diamond",
                                pickup.transform.position);
                            
                            Scripts.medalsManager.UpdateMedal (5, 1);

                            break;
                        case "HiddenPackage":

                            Scripts.medalsManager.UpdateMedal (8, 1);

                            break;
                        case "Shotgun":
                            Scripts.playerScript.InToEquipWeaponMode (pickUpName);
                            break;

                        default:
                            if (pickUpName.StartsWith ("PlayerCharacter"))
                            {
                                Debug.LogWarning ("WARNING! Using old functionality!");
                            }
                            else if (pickUpName.StartsWith ("Melee"))
                            {
                                Scripts.playerScript.InToEquipWeaponMode (pickUpName);
                            }
                            else if (pickUpName.StartsWith ("Shield"))
                            {
                                Scripts.playerScript.InToEquipShieldMode (pickUpName);
                            }
                            else
                            {
                                Debug.LogWarning ("Unknown pick up: " + pickUpName);
                            }
                            break;
                    }

                    GameObject.Destroy(pickup);
                    pickUps.RemoveAt(i);
                }
            }
            else
            {
                pickup.transform.rotation = lRotationFace;
            }
        }
    }

    /// <summary>
    /// Reads the integer "&lt;name&gt;Score" from the shared Misc table, adds it to the player's
    /// score, and shows it at the pickup's screen position.
    /// </summary>
    private void PickUpScore(string aPickUp, Vector3 aPosition) 
    {
        int tScore = Data.Shared["Misc"].d[aPickUp + "Score"].i;
        GameData.player.score += tScore; 
        Scripts.interfaceScript.AddScore(tScore, Scripts.cameraScript.camera.WorldToScreenPoint(aPosition));
    }
}
