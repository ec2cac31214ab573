/*
 * Drives a single camera through a set of modes chosen by the state field, repositioning it in
 * LateUpdate after other objects have moved. Menu and intro modes parent the camera to scene
 * dummies, and the intro steps through three animation shots timed from their clip lengths. Enemy
 * introductions hold a shot read from data until a timer or input hands control back to gameplay.
 * The results mode slides between two dummy pairs by the level's tower height. In gameplay the
 * camera follows followObject, widens or narrows its view from the spread of the player and living
 * enemies, and stays in front of an invisible wall; shake is layered on after every mode.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class CameraScript : MonoBehaviour 
{
	/// <summary>
	/// Numeric values start at 1; the field defaults to MENU and Awake sets MENU again.
	/// </summary>
	public enum State
	{
		INTRO = 1,
		GAME = 2,
		MENU = 3,
		ENEMYINTRODUCTION = 4,
		WEAPONEQUIP = 5,
		RESULTS = 6,
	}

	//inspector vars
	public GameObject followObject = null;
	public Vector3 offset = new Vector3();
	public float followFactor = 0.1f;
	public float lookAheadX = 5;
	public float lookAheadZ = 5;
	//--
	public State state = State.MENU;

	/// <summary>
	/// Filled in Awake with pairs of transforms, CameraAnimationN_1 followed by CameraAnimationN_2.
	/// </summary>
	private List<Transform> pCamList;
	/// <summary>
	/// Intro shot counter: IntoIntroState sets it to 1, LateUpdate advances it to 3, and finishing
	/// the third shot sets it back to 0, where no shot is timed; pCamTime holds the seconds spent
	/// in the current shot.
	/// </summary>
	private int pCamIndex = 0;
	private float pCamTime = 0;
	//--
	private Vector3 pDefaultCamOffset = new Vector3(0,0,0);
	private float pDefaultCamFov;
	private float pDefaultCurrentCamFov;
	private Vector3 pDefaultCamLookAt = new Vector3(0,0,0);
	//--
	private float pDefaultCamShakeAmount;
	private Vector3 pDefaultCamShakeOffset = new Vector3(0,0,0);
	//--
	private Vector3 pCurrentAveragedPosition;
	//--
	private float pMenuCamFov;
	private float pIntroCamFov;
	//--
	private float pConstShot1Duration;
	private float pConstShot2Duration;
	private float pConstShot3Duration;
	//--
	public int currentTrexAmount = 0;
	private GameObject pSpawnerA;
	private GameObject pSpawnerB;
	private GameObject pSpawnerC;
	//--
	private GameObject pMenuIntroCameraParent;
	private GameObject pStartGameCameraParent;
	//--
	private float pEnemyCamFov;
	/// <summary>
	/// Counts down during an enemy introduction and is refilled from the Misc data when the
	/// introduction ends.
	/// </summary>
	private float pEnemyIntroTime;
	//--

	public List<string> enemyIntroduction;
	/// <summary>
	/// Key into the Camera data that selects the position, rotation and field of view of the enemy
	/// introduction shot.
	/// </summary>
	public string currentEnemyCamera = "SpawnPointB";
	private Vector3 pEnemyCamPosition = new Vector3(0,0,0);
	private Vector3 pEnemyCamRotation = new Vector3(0,0,0);
	//--
	public Vector3 pGameOverCamLookatA;
	public Vector3 pGameOverCamLookatB;
	public Vector3 pGameOverCamPositionA;
	public Vector3 pGameOverCamPositionB;
	//--

	
	void Awake ()
	{
		Scripts.cameraScript = this;
		state = State.MENU;
		enemyIntroduction = new List<string>();
		enemyIntroduction.Add("TunicBlue");
		enemyIntroduction.Add("Gambler");
		enemyIntroduction.Add("African");
		enemyIntroduction.Add("Greek");
		enemyIntroduction.Add("RomanBlue");
		enemyIntroduction.Add("GaulFat");
		enemyIntroduction.Add("RomanFat");
		enemyIntroduction.Add("RomanBig");
		enemyIntroduction.Add("GladiatorBig");
		enemyIntroduction.Add("AfricanBig");
		enemyIntroduction.Add("EmperorArmored");
		enemyIntroduction.Add("Carthaginian");
		enemyIntroduction.Add("Moor");
		enemyIntroduction.Add("Spartan");
		enemyIntroduction.Add("Olympic");
		enemyIntroduction.Add("Ares");
		enemyIntroduction.Add("Trex");

		// Camera settings come from the shared data tree; a missing key fails here, before the
		// first frame.
		pDefaultCamFov = Data.Shared["Camera"].d["Default"].d["FoV"].f;
		pDefaultCamOffset = GenericFunctionsScript.VectorFromList(Data.Shared["Camera"].d["Default"].d["Offset"].l);
		pDefaultCamLookAt = GenericFunctionsScript.VectorFromList(Data.Shared["Camera"].d["Default"].d["LookAt"].l);

		pMenuCamFov = Data.Shared["Camera"].d["Menu"].d["FoV"].f;

		pIntroCamFov = Data.Shared["Camera"].d["Intro"].d["FoV"].f;

		pEnemyIntroTime = Data.Shared["Misc"].d["EnemyIntroTime"].f;

		pCamList = new List<Transform>();
		GameObject tGameObj = null;
		// Looks for up to nine numbered pairs and stops at the first missing _1 object; each _1
		// that is found needs a matching _2 in the scene.
		for(int i = 1; i < 10; i++)
		{
			tGameObj = GameObject.Find("CameraAnimation"+i+"_1");
			if(tGameObj == null)break;
			pCamList.Add(tGameObj.transform);
			pCamList.Add(GameObject.Find("CameraAnimation"+i+"_2").transform);
		}
		
		// Starts the camera on the first pair's _1 transform, so CameraAnimation1_1 must exist.
		transform.position = pCamList[0].position;
		transform.rotation = pCamList[0].rotation;
	}
	
	/// <summary>
	/// Starts a shake only when none is running.
	/// </summary>
	public void ShakeCamera(float aAmount)
	{
		ShakeCamera(aAmount,false);
	}
	
	/// <summary>
	/// With aOverride set, replaces any running shake. aAmount acts both as jitter range and as
	/// seconds: 0.5 gives up to ±0.5 units per axis, shrinking to nothing over about half a second.
	/// </summary>
	public void ShakeCamera(float aAmount,bool aOverride)
	{
		if(pDefaultCamShakeAmount == -1 || aOverride)
		{
			pDefaultCamShakeAmount = aAmount;
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		// Spawn points are looked up here, after Awake has run, and are used when an enemy
		// introduction ends.
		pSpawnerA = GameObject.Find("SpawnPointA");
		pSpawnerB = GameObject.Find("SpawnPointB");
		pSpawnerC = GameObject.Find("SpawnPointC");
	}
	
	// Update is called once per frame
	void LateUpdate () 
	{
		// While paused, the camera holds its pose, and neither the shot timers nor the shake count
		// down.
		if(Data.pause) return;
	
		switch (state)
		{
		case State.MENU:
			// The dummy is looked up once and cached; re-parenting each frame keeps the camera on
			// it while it animates.
			if(pMenuIntroCameraParent == null)
			{
				pMenuIntroCameraParent = GameObject.Find("IntroCam1Dummy");
			}
			transform.parent = pMenuIntroCameraParent.transform;
			transform.localPosition = new Vector3(0,0,0);
			transform.localRotation = Quaternion.Euler(new Vector3(0,-90,-90));
			camera.fieldOfView = pMenuCamFov;
			break;
		case State.INTRO:
			// Shot time accrues only while in INTRO.
			pCamTime += Time.deltaTime;
			camera.fieldOfView = pIntroCamFov;
			if(pStartGameCameraParent == null)
			{
				pStartGameCameraParent = GameObject.Find("IntroCam2Dummy");
			}
			transform.parent = pStartGameCameraParent.transform;

			transform.localPosition = new Vector3(0,0,0);
			transform.localRotation = Quaternion.Euler(new Vector3(0,270,270));
			// Each shot ends when its timer passes its length, and the next clip starts then;
			// IntoIntroState must run first, since it sets pCamIndex to 1 and sets the durations.
			switch (pCamIndex)
			{
				case 1:
					if(pCamTime > pConstShot1Duration)
					{
						pCamIndex++;
						pCamTime = 0;
						Scripts.levelScript.startGameIntro.animation.Play("Shot02");
						Scripts.arenaGateManager.OpenGate("B");
						Debug.Log("Camera shot 2");
						Scripts.playerScript.IntoIntroState();
					}
					break;
				case 2:
					if(pCamTime > pConstShot2Duration)
					{
						pCamIndex++;
						pCamTime = 0;
						Debug.Log("Camera shot 3");
						Scripts.interfaceScript.StartYell();
						Scripts.levelScript.startGameIntro.animation.Play("Shot03");
					}
					break;
				case 3:
					if(pCamTime > pConstShot3Duration)
					{
						// Detaching here leaves the camera at the end pose of the last shot;
						// introCinematicDone signals the end of the intro, while state stays
						// INTRO.
						transform.parent = null;
						Scripts.levelScript.introCinematicDone = true;
						pCamIndex = 0;
						pCamTime = 0;
					}
					break;
			}
			break;
		case State.WEAPONEQUIP:
			// Equip settings are read every frame, so data changes apply at once; followObject
			// must be set in this state.
			float tWeaponEquipCamFov = Data.Shared["Camera"].d["Equip"].d["FoV"].f;
			Vector3 tWeaponEquipPosition = GenericFunctionsScript.VectorFromList(Data.Shared["Camera"].d["Equip"].d["Position"].l);
			Vector3 tWeaponEquipRotation = GenericFunctionsScript.VectorFromList(Data.Shared["Camera"].d["Equip"].d["Rotation"].l);
			// Fixed per-frame lerp factors ease toward the target, so the speed of approach
			// depends on frame rate.
			camera.fieldOfView = Mathf.Lerp(camera.fieldOfView, tWeaponEquipCamFov, 0.1f);
			transform.position = Vector3.Lerp(transform.position, followObject.transform.position+ tWeaponEquipPosition, 0.07f);
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.Euler(tWeaponEquipRotation), 0.07f);
			break;
		case State.ENEMYINTRODUCTION:
			// The shot is snapped to, not eased, and re-read each frame from the entry named by
			// currentEnemyCamera.
			pEnemyCamFov = Data.Shared["Camera"].d[currentEnemyCamera].d["FoV"].f;
			pEnemyCamPosition = GenericFunctionsScript.VectorFromList(Data.Shared["Camera"].d[currentEnemyCamera].d["Position"].l);
			pEnemyCamRotation = GenericFunctionsScript.VectorFromList(Data.Shared["Camera"].d[currentEnemyCamera].d["Rotation"].l);

			camera.fieldOfView = pEnemyCamFov;
			transform.position = pEnemyCamPosition;
			transform.rotation = Quaternion.Euler(pEnemyCamRotation);

			pEnemyIntroTime -= Time.deltaTime;
			// Timer expiry, Space or a left click all end the introduction the same way.
			if(pEnemyIntroTime < 0 || Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
			{
				pEnemyIntroTime = Data.Shared["Misc"].d["EnemyIntroTime"].f;
				// The player and every enemy in GameData.enemyList go back to the state they had
				// before the introduction, and all three spawners are forced active.
				Scripts.playerScript.ReturnToOldState();
				foreach(EnemyBaseScript e in GameData.enemyList)
				{
					e.ReturnToOldState();
				}
				pSpawnerA.GetComponent<SpawnerScript>().ForceToActiveState();
				pSpawnerB.GetComponent<SpawnerScript>().ForceToActiveState();
				pSpawnerC.GetComponent<SpawnerScript>().ForceToActiveState();

				Scripts.playerScript.ActivateEasyJoystick();
				Scripts.interfaceScript.ActivateInterfacePanel();

				state = State.GAME;
			}
			break;

		case State.RESULTS:
			camera.fieldOfView = pIntroCamFov;
			// towerHeight is the blend factor; Vector3.Lerp clamps it to 0..1, so 0 gives the A
			// dummies and 1 the B dummies.
			transform.position = Vector3.Lerp(pGameOverCamPositionA,pGameOverCamPositionB,Scripts.levelScript.towerHeight);
			transform.LookAt(Vector3.Lerp(pGameOverCamLookatA,pGameOverCamLookatB,Scripts.levelScript.towerHeight));
			break;
		case State.GAME:
			Vector3 tTargetOffset = new Vector3(0,0,0);
			
			if (followObject != null)
			{
				// tTargetOffset is zero, so this first ease aims at followObject plus the default
				// offset; later steps then override x and z.
				transform.position = Vector3.Lerp (transform.position, followObject.transform.position + pDefaultCamOffset + tTargetOffset, followFactor);
				transform.LookAt(followObject.transform.position + pDefaultCamLookAt);
				
				int tAliveEnemies = 0;
				// The player counts as one extra point: a player at x 0 and one living enemy at x
				// 10 average to x 5, after dividing by the alive count plus one.
				Vector3 tSumVector = Scripts.playerScript.transform.position;
				for(int i = 0; i < GameData.enemyList.Count; i++)
				{
					if(GameData.enemyList[i].health > 0)
					{
						tAliveEnemies++;
						tSumVector += GameData.enemyList[i].transform.position;
					} 
				}
				tSumVector /= (tAliveEnemies + 1);
				pCurrentAveragedPosition = Vector3.Lerp(pCurrentAveragedPosition,tSumVector,0.1f);


				float distPlayerToAvgPos = Vector3.Distance(Scripts.playerScript.transform.position, pCurrentAveragedPosition);

				// The distance to the centre is divided by 5 and then halved below: at 10 units
				// the factor is 1 and the FoV reaches 45; at 5 units the FoV is halfway between
				// the default and 45. Larger spreads go past 45.
				distPlayerToAvgPos /= 5;
				if(GameData.enemyList.Count > 0)
				{
					float tCamFov = (45 - pDefaultCamFov) * (distPlayerToAvgPos*0.5f) + pDefaultCamFov;
					if(currentTrexAmount > 0)
					{
						tCamFov += 10;
					}
					// Player states override the spread-based value; a shield charge also snaps
					// the averaged centre to the player.
					if(Scripts.playerScript.state == PlayerScript.State.ATTACKRELEASE) tCamFov = 17;
					if(Scripts.playerScript.state == PlayerScript.State.SHIELDRELEASE || Scripts.playerScript.state == PlayerScript.State.SHIELDFALL) tCamFov = 45;
					if(Scripts.playerScript.state == PlayerScript.State.SHIELDCHARGE) 
					{
						tCamFov = 17;
						pCurrentAveragedPosition = Scripts.playerScript.transform.position;
					}
					// Eases 4% per frame toward the target.
					camera.fieldOfView = Mathf.Lerp(camera.fieldOfView,tCamFov,0.04f);
				}
				else
				{
					camera.fieldOfView = Mathf.Lerp(camera.fieldOfView,pDefaultCamFov,0.04f);
				}
				// Only x tracks the averaged centre; y and z keep what the follow step gave.
				transform.position = Vector3.Lerp(transform.position,new Vector3(pCurrentAveragedPosition.x,transform.position.y,transform.position.z),0.1f);

				Vector3 tLookatTransform = new Vector3(transform.position.x,pCurrentAveragedPosition.y+pDefaultCamLookAt.y,pCurrentAveragedPosition.z+pDefaultCamLookAt.z);
				RaycastHit tHit;
				float tClosestBoundary = 0;
				// Casts from z 0 along -z for up to 20 units, on the invisible wall layer only;
				// the hit distance is how far behind z 0 the camera may go. With no hit, the limit
				// stays 0.
				if(Physics.Raycast(new Vector3(tLookatTransform.x,tLookatTransform.y,0), -Vector3.forward, out tHit, 20, 1<<GameData.invisibleWallLayer))
				{
					tClosestBoundary = tHit.distance;
				}

				if(transform.position.z < -tClosestBoundary)
				{
					// The camera is pushed back to the limit and raised by the overshoot, capped
					// at 2: a camera at z -12 with the wall at 10 ends at z -10, 2 units higher.
					transform.position = new Vector3(transform.position.x,transform.position.y + Mathf.Clamp(Mathf.Abs(transform.position.z)-tClosestBoundary,0,2),-tClosestBoundary);
				}
				transform.LookAt(tLookatTransform);
			}
			break;
		}

		// Shake runs after every mode's positioning, so it applies in all of them. The amount
		// shrinks by frame time, and once negative it is pinned to -1, the idle marker. In GAME,
		// the next frame eases from the shaken position.
		if(pDefaultCamShakeAmount >= 0)
		{
			pDefaultCamShakeAmount -= Time.deltaTime;
			pDefaultCamShakeOffset.x = UnityEngine.Random.Range(-pDefaultCamShakeAmount,pDefaultCamShakeAmount);
			pDefaultCamShakeOffset.y = UnityEngine.Random.Range(-pDefaultCamShakeAmount,pDefaultCamShakeAmount);
			pDefaultCamShakeOffset.z = UnityEngine.Random.Range(-pDefaultCamShakeAmount,pDefaultCamShakeAmount);
			transform.position += pDefaultCamShakeOffset;
		}
		else
		{
			pDefaultCamShakeAmount = -1;
		}
	}

	/// <summary>
	/// Begins the intro: each shot is timed from its clip length less 0.1 s, so the next clip
	/// starts just before the current one ends, and the first clip is played.
	/// </summary>
	public void IntoIntroState()
	{
		state = State.INTRO;
		transform.parent = null;
		Debug.Log("Camera shot 1");
		pCamIndex = 1;
		pCamTime = 0;
		pConstShot1Duration = Scripts.levelScript.startGameIntro.animation["Shot01"].length - 0.1f;
		pConstShot2Duration = Scripts.levelScript.startGameIntro.animation["Shot02"].length - 0.1f;
		pConstShot3Duration = Scripts.levelScript.startGameIntro.animation["Shot03"].length - 0.1f;
		Scripts.levelScript.startGameIntro.animation.Play("Shot01");
	}

	public void IntoResultsState()
	{
		// Needs all four dummies in the scene; the camera jumps to the start pose before RESULTS
		// takes over.
		pGameOverCamLookatA = GameObject.Find("ResultsCamTargetStartDummy").transform.position;
		pGameOverCamLookatB = GameObject.Find("ResultsCamTargetEndDummy").transform.position;
		pGameOverCamPositionA = GameObject.Find("ResultsCamStartDummy").transform.position;
		pGameOverCamPositionB = GameObject.Find("ResultsCamEndDummy").transform.position;
		transform.position = pGameOverCamPositionA;
		transform.LookAt(pGameOverCamLookatA);
		state = State.RESULTS;
	}
}
