/*
 * Drives one player character as a per-frame state machine. Initialize reads the shared data
 * tables to set up the collider, materials, bones, equipment and animation-based timers, and Start
 * adds effects and the intro markers; Initialize has to run before Start because Start reads
 * pAnimChar and pMeshRenderer. Update picks the input source, advances `state` and updates the
 * weapon flicker, while FixedUpdate turns directional input into rigidbody velocity for the states
 * that allow movement. Pickups, level-ups and incoming hits only set flags (the pInto… fields and
 * pGotHit), and Update consumes them in the IDLE, RUN and ATTACK cases. Outgoing damage goes
 * through CheckHits against GameData.enemyList, and special weapons and shields spend uses until
 * they are swapped back to the level defaults.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class PlayerScript : MonoBehaviour
{
	/// <summary>
	/// States read by the switch in Update; the field starts at MENU, OVERRIDE is entered and left
	/// through OverrideState/ReturnToOldState, and DEAD has no way out.
	/// </summary>
	public enum State {OVERRIDE, INTRO, GREET, IDLE, RUN, ATTACK, EQUIPWEAPON, EQUIPSHIELD, ATTACKSHOTGUN, ATTACKCHARGE, ATTACKRELEASE, ATTACKFAIL, SHIELD, SHIELDCHARGE, SHIELDRELEASE, SHIELDFALL, SHIELDLAND, RAGESTART, RAGEATTACK, FURYSTART, FURYATTACK, HEALTHMODE, HIT, DEAD, MENU, MENUIDLE};
	/// <summary>
	/// Start applies this playback speed to every clip whose name contains Attack1, combo clips
	/// included, and ATTACK/ATTACKRELEASE count pAttackTime down at the same rate so the timers
	/// keep pace with the faster clips.
	/// </summary>
	public const float ATTACKSPEEDMULTIPLIER = 1.6f; // Normal attack speed
	/// <summary>
	/// Reciprocal of ATTACKSPEEDMULTIPLIER: 1.6 × 0.625 = 1.
	/// </summary>
	public const float ATTACKSPEEDMULTIPLIER_INV = 0.625f; // For animations with no attack speed speedup
	public PlayerData playerData;
	/// <summary>
	/// Row of the shared PlayerCharacter table keyed by playerData.name; supplies collision radius,
	/// material, model name, health and both move speeds.
	/// </summary>
	private Dictionary<string, DicEntry> pProps;
	/// <summary>
	/// Shared PlayerLevel table, keyed "Level" + number; its Count is the highest level
	/// IncreaseKillProgress allows, so levels are expected to run from Level1 to Level{Count}.
	/// </summary>
	private Dictionary<string, DicEntry> pPlayerLevel;
	/// <summary>
	/// SetArmor overwrites this with the level material name minus its last nine characters, e.g. a
	/// name ending in "_Material" loses that suffix.
	/// </summary>
	public string armor = "PlayerCharacterNaked";
	public int health;
	public int maxHealth = 3;
	/// <summary>
	/// Current state; Update switches on it every unpaused frame and FixedUpdate uses it to decide
	/// whether input may move the player.
	/// </summary>
	public State state = State.MENU;
	/// <summary>
	/// State saved by OverrideState and restored by ReturnToOldState.
	/// </summary>
	public State oldState = State.IDLE;
	/// <summary>
	/// Last non-zero move direction, updated in FixedUpdate except while attacking.
	/// </summary>
	public Vector3 pFaceDirection = new Vector3(0, 0, 1);
	/// <summary>
	/// Attack direction from PC input at attack start; each axis ends up −1, 0 or 1.
	/// </summary>
	public Vector3 pAttackDirection = new Vector3(0, 0, 0);
	/// <summary>
	/// Normal speed from pProps; FixedUpdate multiplies the normalized direction by it in every
	/// state except FURYATTACK.
	/// </summary>
	private float pMoveSpeed;
	private float pFurySpeed;
	/// <summary>
	/// Speed used during FURYATTACK, copied from pFurySpeed each time ActivateFuryMode runs.
	/// </summary>
	private float pFuryCurrentSpeed;
	/// <summary>
	/// When set, GotHit never removes health, though shield blocks still spend shield uses.
	/// </summary>
	public bool godMode;
	
	/// <summary>
	/// Same object as this script, set in Initialize; every animation call goes through its
	/// Animation component.
	/// </summary>
	private GameObject pAnimChar;
	/// <summary>
	/// Child effect whose height follows the arena blood level; parked far below the floor when
	/// there is no blood or gore is off.
	/// </summary>
	private GameObject pWalkBlood;
	private GameObject pShadow;
	/// <summary>
	/// Eleven slots so a level number from 1 to 10 can index it directly; slot 0 stays null.
	/// </summary>
	public string[] pPlayerArmorIndex;
	private string pModel = string.Empty;
	
	/** Menu into attack*/
	private float pConstMenuFallDuration;
	/// <summary>
	/// Counts up while in MENU; the flags below make each timed menu event fire once.
	/// </summary>
	private float pMenuFallTime;
	private bool pMenuCamShakeDone;
	private bool pMenuLuciusYellDone;
	private bool pMenuLuciusDrawsSwordDone;
	
	/** Attacking */
	private float pConstAttackDuration;
	/// <summary>
	/// Countdown shared by ATTACK, ATTACKSHOTGUN and ATTACKRELEASE; FixedUpdate also reads it to
	/// allow a short step forward during a swing.
	/// </summary>
	private float pAttackTime;
	/// <summary>
	/// Combo index 0–4 picking the swing clip; set to −1 after the last clip so the next increment
	/// gives 0, and passed to each enemy's AttemptHit.
	/// </summary>
	private int pAttackCombo;
	/// <summary>
	/// Set when attack is tapped late in a swing; checked and cleared when pAttackTime runs out to
	/// chain the next combo clip.
	/// </summary>
	private bool pContinuousAttack;
	/// <summary>
	/// While true the ATTACK and ATTACKRELEASE countdowns run at 60 % of their normal rate.
	/// </summary>
	private bool pInAttackFailing;
	private float pConstAttackFailDuration;
	private float pAttackFailTime;
	/// <summary>
	/// CheckHits sets this to true and clears it when any enemy is within reach; while true the
	/// combo only alternates between its first two clips.
	/// </summary>
	private bool pAttackLimitCombo;
	private TrailScript2 pWeaponTrail;
	
	/** Charged attack */
	private float pAttackChargeTime; // Time attack is being charged
	/// <summary>
	/// Cap on pAttackChargeTime; a release after more than half of it (0.15 s) becomes the special
	/// attack.
	/// </summary>
	private float pAttackChargeDuration = 0.30f; // Time to charge up attack
	/// <summary>
	/// Grows each charge frame by the running charge time and is clamped to 1–2.5 when
	/// ATTACKRELEASE uses it; reset to 1 on cancel or hit.
	/// </summary>
	private float pAttackDamageMultiplier = 1.0f; // Damage multiplier
	/// <summary>
	/// Accumulated seconds the attack input has stayed down while CheckAttackInput runs; above 0.35
	/// s it starts a charge.
	/// </summary>
	private float pAttackHoldTime;

	/** Shotgun */
	private float pConstAttackShotgunDuration;
	
	/** Movement */
	private float pStepTime; // Current step time
	/// <summary>
	/// Set in Initialize to half the Run clip, giving two alternating step sounds per loop.
	/// </summary>
	private float pStepDuration; // Time before playing step sound again
	private bool pStepRight; // Alternate between left and right step sound
	
	/** Weapon */
	private string pDefaultSword = "MeleeSwordBasic";
	private string pDefaultShield = "ShieldBasic";
	private string pShieldToEquip = string.Empty;
	private string pWeaponToEquip = string.Empty;
	private GameObject pPickupWeapon;
	private GameObject pWeaponShieldDownGrade;
	private GameObject pPickupShield;
	private GameObject pSwordIntroPS;
	private GameObject pSwordConstPS;
	private GameObject pSwordDestroyPS;
	private GameObject pSwordChargePS;
	private GameObject pSwordChargeStrikePS;
	private Material pWeaponsDeluxeMaterial;
	private Material pShotgunNormalMaterial;
	
	/** Equip weapon */
	private float pConstEquipWeaponDuration;
	private float pEquipWeaponTime;
	private float pConstEquipShieldDuration;
	private float pEquipShieldTime;
	/// <summary>
	/// Also drives the weapon flicker in UpdateWeapons once it is 3 or less.
	/// </summary>
	private int pSwordHitAmount; // Times sword can still hit before going back to normal sword
	public bool swordGibEnabled;
	// Shield
	private int pShieldHitAmount; // How many times the shield can still be shielded
	/// <summary>
	/// Running timers and the value at the last flicker toggle; the gap between them is compared
	/// with a threshold to time each material swap.
	/// </summary>
	private float pSwordFlickTime;
	private float pShieldFlickTime;
	private float pOldSwordFlickTime;
	private float pOldShieldFlickTime;
	/// <summary>
	/// Requests set by the InTo… methods and consumed on a later frame by the IDLE, RUN or ATTACK
	/// case; while any is set, UpdateWeapons does nothing.
	/// </summary>
	private bool pIntoEquipWeaponMode;
	private bool pIntoEquipShieldMode;
	private bool pIntoLevelUpMode;
	
	/** Strike shield */
	private float pShieldHoldTime;
	/// <summary>
	/// Serves twice: holding SHIELD longer than this enters SHIELDCHARGE, and holding SHIELDCHARGE
	/// at least this long arms the shield burst.
	/// </summary>
	private float pShieldChargeDuration = 0.5f;
	/// <summary>
	/// Written by the on-screen controls; Update reads the attack and shield values on non-PC
	/// platforms, and FixedUpdate also accepts the directional ones on PC above 0.5.
	/// </summary>
	public float inputUp;
	public float inputDown;
	public float inputLeft;
	public float inputRight;
	public float inputAttack;
	public float inputShield;
	public EasyJoystick easyJoystick;
	private float pConstShieldLandDuration;
	/// <summary>
	/// Reused as the charge timer in SHIELDCHARGE and then as the landing timer in SHIELDLAND;
	/// reset to zero between the two.
	/// </summary>
	private float pShieldTime;
	private GameObject pShieldChargePS;
	private GameObject pShieldChargeHoldPS;
	private GameObject pShieldChargeReleasePS;
	
	/** Rage */
	private float pConstRageChargeDuration;
	private float pRageChargeTime;
	private bool pIntoRageMode;
	private float pRageTime;
	private GameObject pRageFireOnWeaponPS;
	private GameObject pRageFireOnCharPS;
	/// <summary>
	/// Six points around the player, relative to its transform, cycled in order by RAGEATTACK and
	/// ATTACKRELEASE to spread hits in a ring.
	/// </summary>
	private List<Vector3> pRageAttackLocs;
	private int pRageAttackLocIndex;
	/// <summary>
	/// Seconds to the next ring hit; reset to 0.05 after each one, giving about 20 hit checks a
	/// second.
	/// </summary>
	private float pTimeToNextRageAttack = 0.1f;
	
	/** Fury */
	private float pConstFuryChargeDuration;
	private float pFuryChargeTime;
	private bool pIntoFuryMode;
	/// <summary>
	/// Seconds spent in FURYATTACK, compared against FuryModeLength from the Misc table.
	/// </summary>
	private float pFuryTime = 10.0f;
	private GameObject pFuryEffectOnCharPS;
	
	/** Health */
	private float pConstHealthChargeDuration;
	private float pHealthChargeTime;
	private bool pIntoHealthMode;
	
	/** Hit */
	private bool pGotHit;
	private float pConstHitDuration;
	private float pHitTime;
	/// <summary>
	/// Remaining invulnerable seconds; GotHit refuses damage while it is above zero, and Update
	/// flickers the mesh meanwhile.
	/// </summary>
	private float pImmunity;
	/// <summary>
	/// pImmunity value at the last flicker toggle.
	/// </summary>
	private float pImmunityToggle;
	private Material pImmunityMaterial;
	private Material pNormalMaterial;

	/** Fade */
	private GameObject pRightHandEquip;
	private GameObject pLeftHandEquip;

	/** Menu and intro */
	private float pIntroTime;
	/// <summary>
	/// Start and end markers for the INTRO walk; IntoGameState places the player straight on the
	/// second one.
	/// </summary>
	private Transform pCharacterAnimation1;
	private Transform pCharacterAnimation2;
	
	/** PickUp constants */
	private float pConstPickUpWeaponDuration;
	private float pConstPickUpShieldDuration;

	/** Spawners */
	private GameObject pSpawnerA;
	private GameObject pSpawnerB;
	private GameObject pSpawnerC;
	
	/** Hands, root and mesh */
	private Transform pRightHandBone;
	private Transform pLeftHandBone;
	private Transform pRootBone;
	private Renderer pMeshRenderer;
	/// <summary>
	/// Attack input from the previous frame, stored at the end of Update, so a press can be told
	/// apart from a hold.
	/// </summary>
	private float pPrevAttackInput;
	
	/** Dummy */
	private GameObject pMenuIntroPlayerParent;

	/// <summary>
	/// Registers this instance in the global Scripts holder; Awake runs before Initialize and
	/// Start, so other scripts can reach the player from the start.
	/// </summary>
	public void Awake()
	{
		Scripts.playerScript = this;
	}
	
	/// <summary>
	/// Builds the player from data for the given PlayerData; call once, before Start, because later
	/// code reads pAnimChar, pMeshRenderer, pProps and pPlayerLevel without null checks.
	/// </summary>
	public void Initialize(PlayerData aPlayerData)
	{
		// Set player data reference
		playerData = aPlayerData;
		playerData.playerScript = this;
		
		// Player properties
		pProps = Data.Shared["PlayerCharacter"].d[playerData.name].d;
		
		// Set layer
		gameObject.layer = GameData.playerLayer;

		// Set gameobject name
		gameObject.name = playerData.name;

		// Set player spheres
		SphereCollider tSC = gameObject.AddComponent<SphereCollider>();
		// Sphere radius comes from the character row; its centre is lifted one unit above the
		// object's origin.
		tSC.radius = pProps["CollisionRadius"].f;
		tSC.center = new Vector3(0.0f, 1.0f, 0.0f);

		// Set material
		pNormalMaterial = Loader.LoadMaterial("Shared", "Player/" + pProps["Material"].s);
		pWeaponsDeluxeMaterial = Loader.LoadMaterial("Shared", "Weapons/WeaponsDeluxe_Material");
		pShotgunNormalMaterial = Loader.LoadMaterial("Shared", "Weapons/Shotgun_Material");
		pImmunityMaterial = Loader.LoadMaterial("Shared", "Player/PlayerImmunity_Material");
		
		// Add component
		Rigidbody tRB = gameObject.AddComponent<Rigidbody>();
		// Physics may move the player only across the floor plane; the shield jump lifts the Y
		// freeze and the landing restores it.
		tRB.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

		// Vars
		pAnimChar = gameObject;
		// Clips loop by default; Die switches the wrap mode to Once so the death clip stops on its
		// last frame.
		pAnimChar.animation.wrapMode = WrapMode.Loop;
		pAnimChar.animation.Play("Walk");
		
		pModel = pProps["Model"].s;
		// The renderer is the child named after the model; its shared material is changed for hit
		// flashes and damage, so anything else using that material changes with it.
		pMeshRenderer = transform.Find(pModel).renderer;
		pMeshRenderer.sharedMaterial = pNormalMaterial;

		// Player variables
		health = pProps["Health"].i;
		// Health is set here from the character row but SetArmor, called near the end, replaces it
		// with the level's maximum.
		pMoveSpeed = pProps["MoveSpeed"].f;
		pFurySpeed = pProps["FurySpeed"].f;
		
		/** Properties player level */
		pPlayerLevel = Data.Shared["PlayerLevel"].d;
		
		/** Get animation lengths */
		pConstAttackDuration   = pAnimChar.animation["Attack1"].length - 0.1f;
		// Clip lengths minus small margins become state timers, so each timed state ends just
		// before its clip does; a 1.0 s RageCharge gives a 0.8 s RAGESTART, and fury reuses the
		// same clip length.
		pConstRageChargeDuration = pAnimChar.animation["RageCharge"].length - 0.2f;
		pConstFuryChargeDuration = pAnimChar.animation["RageCharge"].length - 0.2f;
		pConstHealthChargeDuration = pAnimChar.animation["PickUpHealth"].length - 0.2f;
		// AttackFail waits 40 % of the clip minus 0.1 s, e.g. a 1.1 s clip gives 0.4 s in
		// ATTACKFAIL.
		pConstAttackFailDuration     = (pAnimChar.animation["AttackFail"].length - 0.1f) * 0.4f;
		pConstShieldLandDuration = pAnimChar.animation["ShieldLand"].length - 0.1f;
		pConstMenuFallDuration   = pAnimChar.animation["StartMenu"].length - 0.1f;
		
		pConstEquipWeaponDuration = pAnimChar.animation["PickUpWeapon"].length - 0.1f;
		pConstEquipShieldDuration = pAnimChar.animation["PickUpShield"].length - 0.1f;
		
		pStepDuration = pAnimChar.animation["Run"].length * 0.5f;
		pConstHitDuration = pAnimChar.animation["Hit3"].length - 0.1f;
		pConstAttackShotgunDuration = pAnimChar.animation["AttackShotgun"].length - 0.2f;
		
		/** Create weapon trail */
		GameObject tGO = new GameObject("WeaponTrail" + playerData.name);
		// The trail lives on its own object at the origin; SetRightHandEquip points it at the
		// weapon's TrailInner and TrailOuter children.
		tGO.transform.position = new Vector3(0.0f, 0.0f, 0.0f);
		tGO.transform.rotation = Quaternion.identity;
		pWeaponTrail = tGO.AddComponent<TrailScript2>();
		pWeaponTrail.generatingTrail = false;
		// A cloned material, so the tint set in SetRightHandEquip changes only this trail's copy
		// and not the loaded asset.
		pWeaponTrail.material = Instantiate(Resources.Load("Misc/TrailMaterial")) as Material;
		pWeaponTrail.trailDecay = 0.03f;
		
		/** Find hand bones */
		Transform tSpine = pAnimChar.transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck");
		// Both hand bones hang under the neck bone; every path segment is built from the model
		// name, so the model's bone names must follow that pattern.
		pRightHandBone = tSpine.Find(pModel + "_BIP R Clavicle/" + pModel + "_BIP R UpperArm/" + pModel + "_BIP R Forearm/" + pModel + "_BIP R Hand");
		pLeftHandBone = tSpine.Find(pModel + "_BIP L Clavicle/" + pModel + "_BIP L UpperArm/" + pModel + "_BIP L Forearm/" + pModel + "_BIP L Hand");
		pRootBone = pAnimChar.transform.Find(pModel + "Root");
		
		/** Equip initial right and left hand equip */
		SetRightHandEquip(GameData.rightHandEquip);
		SetLeftHandEquip(GameData.leftHandEquip);
		
		/** Add walk blood */
		pWalkBlood = Loader.LoadGameObject("Shared", "Effects/WalkBlood");
		// Parented so it moves with the player; Update overwrites its local height every unpaused
		// frame.
		pWalkBlood.transform.parent = transform;
		pWalkBlood.transform.position = new Vector3(0.0f, 0.1f, 0.0f);
		
		/** Add shadow */
		pShadow = Loader.LoadGameObject("Shared", "Misc/ShadowBlob_Prefab");
		// The blob shadow sits just above the floor, rotated to lie flat and scaled to 0.7.
		pShadow.transform.parent = transform;
		pShadow.transform.localPosition = new Vector3(0.0f, 0.02f, 0.0f);
		pShadow.transform.localRotation = Quaternion.Euler (-90.0f, 0.0f, 0.0f);
		pShadow.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
		
		/** Player armor index */
		armor = "PlayerCharacterNaked";
		// Armor names per level, filled for levels 1–10.
		pPlayerArmorIndex = new string[11];
		pPlayerArmorIndex[1] = "PlayerCharacterNaked";
		pPlayerArmorIndex[2] = "PlayerCharacterNaked";
		pPlayerArmorIndex[3] = "PlayerCharacterNaked";
		pPlayerArmorIndex[4] = "PlayerCharacterTunicBeige";
		pPlayerArmorIndex[5] = "PlayerCharacterLeather";
		pPlayerArmorIndex[6] = "PlayerCharacterRomanGreen";
		pPlayerArmorIndex[7] = "PlayerCharacterImperial";
		pPlayerArmorIndex[8] = "PlayerCharacterSpartan";
		pPlayerArmorIndex[9] = "PlayerCharacterCatalan";
		pPlayerArmorIndex[10] = "PlayerCharacterOlympic";
		
		/** Set empty easyjoystick reference */
		SetEasyJoystick();
		
		// GameObject.Find returns null when a name is missing, and PauseAllSpawners would then
		// fail on first use.
		pSpawnerA = GameObject.Find("SpawnPointA");
		pSpawnerB = GameObject.Find("SpawnPointB");
		pSpawnerC = GameObject.Find ("SpawnPointC");
		
		// Applies the current level's health, material, helmet and default equipment; it needs
		// pMeshRenderer, the hand bones and the tables loaded above.
		SetArmor(GameData.playerLevel);

		/** Always create PlayerCharacter, even if it does not have the right character material. Afterwards replace the material. 
		 *  This is done to be certain the directx9 shader always works. Have to experiment with directshow11 shader */
		pMeshRenderer.sharedMaterial.SetFloat("_Height", 00.0f);
		// Swaps the mesh shader between the blood and no-blood variants depending on the gore
		// setting.
		if (Data.noGore) {
			GoreOff ();
		} else {
			GoreOn();
		}
	}
	
	// Use this for initialization
	private void Start ()
	{
		/** Constructie Rage locaties********/
		pRageAttackLocs = new List<Vector3>();
		// Ring points: two at ±0.8 on the local x axis and four at (±0.3, ±0.5), walked in order
		// around the player.
		pRageAttackLocs.Add(new Vector3(0.3f, 0, 0.5f));
		pRageAttackLocs.Add(new Vector3(0.8f, 0, 0.0f));
		pRageAttackLocs.Add(new Vector3(0.3f, 0,-0.5f));
		pRageAttackLocs.Add(new Vector3(-0.3f,0,-0.5f));
		pRageAttackLocs.Add(new Vector3(-0.8f,0, 0.0f));
		pRageAttackLocs.Add(new Vector3(-0.3f,0, 0.5f));
		
		// Dust effect attached to the character, slightly above its origin.
		GameObject tWalkDustPS = Loader.LoadGameObject("Shared", "Effects/WalkDustSmall");
		tWalkDustPS.transform.parent = pAnimChar.transform;
		tWalkDustPS.transform.localPosition = new Vector3(0.0f, 0.2f, 0.0f);
		tWalkDustPS.transform.localRotation = Quaternion.identity;
		
		pRageFireOnCharPS = Loader.LoadGameObject("Shared", "Effects/CharacterOnFire");
		// Emission stays off until ActivateRageMode turns it on; RAGEATTACK turns it off again
		// when rage ends.
		pRageFireOnCharPS.particleSystem.enableEmission = false;
		pRageFireOnCharPS.transform.parent = transform;
		pRageFireOnCharPS.transform.localPosition = new Vector3(0.0f, 0.3f, 0.0f);
		
		pFuryEffectOnCharPS = Loader.LoadGameObject("Shared", "Effects/PlayerDash");
		// Hidden until fury starts; FURYATTACK shows it only while the player is moving.
		pFuryEffectOnCharPS.SetActive(false);
		pFuryEffectOnCharPS.transform.parent = transform;
		pFuryEffectOnCharPS.transform.localPosition = new Vector3(0.0f, 0.3f, 0.0f);
		
		/** Find animation characters for intro. */
		pCharacterAnimation1 = GameObject.Find("CharacterAnimation1_1").transform;
		pCharacterAnimation2 = GameObject.Find("CharacterAnimation1_2").transform;
		
		transform.rotation = pCharacterAnimation1.rotation;
		
		// Any clip whose name contains Attack1 (Attack1 itself and the Attack1Combo clips) plays
		// 1.6 times faster.
		foreach (AnimationState s in pAnimChar.animation) {
			if (s.name.Contains ("Attack1")) {
				s.speed = ATTACKSPEEDMULTIPLIER;
			}
		}
		
		// Rigidbody
		rigidbody.mass = 5.0f;
		
		// Add dummy
		pMenuIntroPlayerParent = GameObject.Find("PlayerRootDummy");
		// The menu fall clip starts here, matching the initial MENU state whose timer follows its
		// length.
		pAnimChar.animation.Play("StartMenu");

		// Undo red flicker
		pMeshRenderer.sharedMaterial.SetColor("_HitColor", new Color(0.443f, 0.133f, 0.061f, 1));
		// Clears any hit tint left on the shared material from a previous run.
		pMeshRenderer.sharedMaterial.SetFloat("_Hit", 0.0f);

	}

	/// <summary>
	/// Does nothing while Data.pause is set; otherwise it places the walk blood, picks the input
	/// source, runs the immunity flicker, advances the state switch, updates weapon flicker and
	/// stores this frame's attack input for next frame's press detection.
	/// </summary>
	private void Update () 
	{
		if (Data.pause) {
			return;
		}
		/** Adjust Walk blood. */
		if (Scripts.arenaBloodManager.pBloodLevel > 1.0f && (!Data.noGore)) {
			// Blood above level 1 lifts the effect to level − 0.9, e.g. 1.4 puts it at 0.5.
			pWalkBlood.transform.localPosition = new Vector3(0.0f,Scripts.arenaBloodManager.pBloodLevel - 0.9f, 0.0f);
		} else {
			// Parked well below the floor instead of being disabled.
			pWalkBlood.transform.localPosition = new Vector3(0.0f, -20.0f, 0.0f);
		}

		float tInputAttack = 0;
		float tInputShield = 0;

		// PC reads the PlayerData input map; other platforms use the fields written by the
		// on-screen buttons.
		if(Data.platform=="PC"){
			tInputAttack = playerData.input["Attack"];
			tInputShield = playerData.input["Alt"];
			}
		else{
			tInputAttack = inputAttack;
			tInputShield = inputShield;
		}
		
		/** Immunity mode. */
		if (state != State.OVERRIDE) {
			// Toggles the _Hit value between 0 and 0.3 each time pImmunity has fallen more than
			// 0.1 s since the last toggle, a flicker of about ten switches a second; the colour
			// and _Hit are reset when immunity runs out.
			if (pImmunity > 0.0f) {
				if (Mathf.Abs (pImmunityToggle - pImmunity) > 0.1f) {
					pImmunityToggle = pImmunity;
					if (pMeshRenderer.sharedMaterial.GetFloat("_Hit") == 0.0f) {
						pMeshRenderer.sharedMaterial.SetFloat("_Hit", 0.3f);
					} else {
						pMeshRenderer.sharedMaterial.SetFloat("_Hit", 0.0f);
					}
				}
				pImmunity -= Time.deltaTime;
				if (pImmunity <= 0.0f) {
					/** Undo red flicker. **/
					pMeshRenderer.sharedMaterial.SetColor("_HitColor", new Color(0.443f, 0.133f, 0.061f, 1));
					pMeshRenderer.sharedMaterial.SetFloat("_Hit", 0.0f);
				}
			}
		}

		switch (state) {
			/** Menu */
			// FALL DOWN animation
		case State.MENU:
			// Each MENU frame pins the player to the menu dummy at its origin, rotated 90° about
			// X.
			transform.parent = pMenuIntroPlayerParent.transform;
			transform.localPosition = new Vector3(0,0,0);
			transform.localRotation = Quaternion.Euler(new Vector3(90.0f, 0.0f, 0.0f));
			pMenuFallTime += Time.deltaTime; // Cap at duration, if above or equal to duration go to run
			// One-shot events at 1 s and at 58 % and 82 % of the fall clip; with a 2.0 s duration
			// the yell comes at 1.16 s, the sword draw at 1.64 s and the greet after 2.0 s.
			if (pMenuFallTime > 1.0f && !pMenuCamShakeDone) { 
				Scripts.cameraScript.ShakeCamera(0.35f, true);
				GameObject gO = Loader.LoadGameObject("Shared", "Effects/Intro/MenuIntroSkulls");
				gO.transform.parent = pMenuIntroPlayerParent.transform;
				gO.transform.localPosition = new Vector3(0,0,0);
				if (Data.noGore) {
					// DestroyImmediate removes the gore splat child at once instead of at the end
					// of the frame.
					DestroyImmediate (gO.transform.FindChild("BigSplat").gameObject);
				}
				
				// The skull effect removes itself after two seconds.
				Destroy (gO, 2.0f);
				Scripts.audioManager.PlaySFX("Character/Lucius/LuciusMenuLand");
				pMenuCamShakeDone = true;
			}
			if (pMenuFallTime > pConstMenuFallDuration * 0.58f && !pMenuLuciusYellDone) {
				pMenuLuciusYellDone = true;
				Scripts.audioManager.PlaySFX("Character/Lucius/LuciusYell");
			}
			if (pMenuFallTime > pConstMenuFallDuration * 0.82f && !pMenuLuciusDrawsSwordDone) {
				pMenuLuciusDrawsSwordDone = true;
				Scripts.audioManager.PlaySFX("Interface/MenuSwordDraw");
			}
			if (pMenuFallTime > (pConstMenuFallDuration)) {		
				pAnimChar.animation.CrossFade("StartMenuGreet", 0.1f);
				// MENUIDLE has no transition of its own; the player stays there until
				// IntoIntroState or IntoGameState is called.
				state = State.MENUIDLE;
			}
			break;
			
			/** Intro */
		case State.MENUIDLE:
			break;			
		case State.INTRO:
			// Switch between character 1 and 2
			pIntroTime += Time.deltaTime * 0.3f; // Cap at 1.0f
			if (pIntroTime > 1.0f) {
				pIntroTime = 0.0f;
				pAnimChar.animation.CrossFade("IdleGreet", 0.1f);
				state = State.GREET;
			} else {
				transform.position = Vector3.Lerp(pCharacterAnimation1.position, pCharacterAnimation2.position, pIntroTime);
				transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
			}
			break;
		case State.GREET:
			// Play idle animation for a little while
			pIntroTime += Time.deltaTime;
			// pIntroTime was reset to 0 on entering GREET, so the greeting lasts 3 s.
			if (pIntroTime > 3.0f) { // Greeting will end. 
				// Random.Range with ints excludes the maximum, so this picks Idle1, Idle2 or
				// Idle3.
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				state = State.IDLE;
			}
			break;
			/** Movement */
		case State.IDLE:
			// Priority per frame: rage, fury, health, weapon equip, shield equip, level up, hit,
			// attack input, shield, then movement; only the first pending item is handled and the
			// rest wait for later frames.
			if (pIntoRageMode) {
				ActivateRageMode();
				state = State.RAGESTART;
			} else if (pIntoFuryMode) {
				ActivateFuryMode();
				state = State.FURYSTART;
			} else if (pIntoHealthMode) {
				ActivateHealthMode();
				state = State.HEALTHMODE;
			} else if (pIntoEquipWeaponMode) {
				// EquipSword switches state to EQUIPWEAPON itself, and enemies are frozen until
				// that state ends.
				EquipSword(pWeaponToEquip);
				SetAllEnemiesOverride();
				pIntoEquipWeaponMode = false;
			} else if (pIntoEquipShieldMode) {
				EquipShield(pShieldToEquip);
				SetAllEnemiesOverride();
				pIntoEquipShieldMode = false;
			} else if (pIntoLevelUpMode) {
				LevelUp(GameData.playerLevel);
				SetAllEnemiesOverride();
				pIntoLevelUpMode = false;
			} else if (pGotHit) {
				// Health was already lowered by GotHit; zero or less means death, otherwise a
				// random hit sound (1–3) and hit clip (1–4).
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
				}
			} else if (CheckAttackInput(tInputAttack)) {
			} else if (tInputShield > 0.1f) {
				Scripts.audioManager.PlaySFX("Character/Melee2");
				pAnimChar.animation.CrossFade("Shield", 0.1f);
				state = State.SHIELD;
			} else if (rigidbody.velocity.sqrMagnitude > 0.5f) {
				pAnimChar.animation.CrossFade("Run", 0.2f);
				state = State.RUN;
			}
			break;
		case State.RUN:
			if (pIntoRageMode) {
				ActivateRageMode();
				state = State.RAGESTART;
			} else if (pIntoFuryMode) {
				ActivateFuryMode();
				state = State.FURYSTART;
			} else if (pIntoHealthMode) {
				ActivateHealthMode();
				state = State.HEALTHMODE;
			} else if (pIntoEquipWeaponMode) {
				EquipSword(pWeaponToEquip);
				SetAllEnemiesOverride();
				pIntoEquipWeaponMode = false;
			} else if (pIntoEquipShieldMode) {
				EquipShield(pShieldToEquip);
				SetAllEnemiesOverride();
				pIntoEquipShieldMode = false;
			} else if (pIntoLevelUpMode) {
				LevelUp(GameData.playerLevel);
				SetAllEnemiesOverride();
				pIntoLevelUpMode = false;
			} else if (pGotHit) {
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
				}
			} else {
				// Step timer: when it runs out it resets to half a Run loop and plays the next
				// foot's sound.
				pStepTime -= Time.deltaTime;
				if (pStepTime < 0) {
					pStepTime = pStepDuration;
					if (pStepRight) {
						// Splash sounds need blood above level 1 and gore enabled; otherwise the
						// sand sound for that foot plays.
						if (Scripts.arenaBloodManager.pBloodLevel > 1.0) {
							if (Data.noGore) {
								Scripts.audioManager.PlaySFX ("Character/StepSand1");
							} else {
								Scripts.audioManager.PlaySFX ("Character/StepSplash1");
							}
						} else {
							Scripts.audioManager.PlaySFX ("Character/StepSand1");
						}
						pStepRight = false;
					} else {
						if (Scripts.arenaBloodManager.pBloodLevel > 1.0) {
							if (Data.noGore) {
								Scripts.audioManager.PlaySFX ("Character/StepSand2");
							} else {
								Scripts.audioManager.PlaySFX ("Character/StepSplash2");
							}
						} else {
							Scripts.audioManager.PlaySFX ("Character/StepSand2");
						}
						pStepRight = true;
					}
				}
				if (CheckAttackInput(tInputAttack)) {
				} else if (tInputShield > 0.1f) {
					Scripts.audioManager.PlaySFX("Character/Melee2");
					pAnimChar.animation.CrossFade("Shield", 0.1f);
					state = State.SHIELD;
				} else if (rigidbody.velocity.sqrMagnitude <= 0.5f) {
					pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.2f);
					state = State.IDLE;
				}
			}
			break;
		case State.ATTACKSHOTGUN:
			// Unlike ATTACK, the shotgun cooldown runs in plain deltaTime and checks no pending
			// modes; it only ends on a hit or when pAttackTime reaches zero.
			if (pGotHit) {
				pInAttackFailing = false;
				pContinuousAttack = false;
				pWeaponTrail.generatingTrail = false;
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
				}
			} else {
				pAttackTime -= Time.deltaTime ;
				if (pAttackTime <= 0 ) {
					pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.0625f);
					pInAttackFailing = false;
					pWeaponTrail.generatingTrail = false;
					state = State.IDLE;
				}
			}
			break;
		case State.ATTACK:
			// Same pending-mode priority as IDLE and RUN; a hit also cancels chaining, failing and
			// the trail.
			if (pIntoRageMode) {
				ActivateRageMode();
				state = State.RAGESTART;
			} else if (pIntoFuryMode) {
				ActivateFuryMode();
				state = State.FURYSTART;
			} else if (pIntoHealthMode) {
				ActivateHealthMode();
				state = State.HEALTHMODE;
			} else if (pIntoEquipWeaponMode) {
				EquipSword(pWeaponToEquip);
				SetAllEnemiesOverride();
				pIntoEquipWeaponMode = false;
				break;
			} else if (pIntoEquipShieldMode) {
				EquipShield(pShieldToEquip);
				SetAllEnemiesOverride();
				pIntoEquipShieldMode = false;
			} else if (pIntoLevelUpMode) {
				LevelUp(GameData.playerLevel);
				SetAllEnemiesOverride();
				pIntoLevelUpMode = false;
			} else if (pGotHit) {
				pInAttackFailing = false;
				pContinuousAttack = false;
				pWeaponTrail.generatingTrail = false;
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
				}
			} else {
				// The previous value lets the hit check fire exactly once, on the frame
				// pAttackTime crosses 0.30; e.g. 0.31 → 0.28 triggers, 0.33 → 0.31 does not.
				float tPreviousTime = pAttackTime;
				if (pInAttackFailing) {
					// While failing the countdown rate is 0.6 × 1.6 = 0.96 of real time instead of
					// 1.6.
					pAttackTime -= Time.deltaTime * 0.60f * ATTACKSPEEDMULTIPLIER;
				} else {
					pAttackTime -= Time.deltaTime * ATTACKSPEEDMULTIPLIER;
				}
				if (pAttackTime < 0.30f && 0.30f <= tPreviousTime) {
					// The hit point is 0.75 units along local −z; CheckHits returns true when an
					// enemy's AttemptHit reports a failed hit, which sends the player into
					// ATTACKFAIL.
					if (CheckHits(new Vector3(0, 0, -0.75f))) {
						pAnimChar.animation.CrossFade("AttackFail", 0.1f);
						state = State.ATTACKFAIL;
					}
				}
				if (pAttackTime < 0) {
					// At the end of a swing, a tap registered during it chains the next combo
					// clip; otherwise the player returns to idle with the combo reset.
					if (pContinuousAttack) {
						Scripts.audioManager.PlaySFX("Character/Melee" + Random.Range(1,4));
						pAttackTime = pConstAttackDuration;
						pAttackCombo++;
						// When the last CheckHits found no enemy in reach, the combo wraps after
						// the second clip, e.g. index 1 + 1 = 2 resets to 0 and Attack1 plays
						// again.
						if (pAttackLimitCombo) {
							if (pAttackCombo > 1) {
								pAttackCombo = 0;
							}
						}
						// Each case restarts the timer from the chosen clip's length; the last
						// clip uses a 0.45 s margin and sets the index to −1 so the next increment
						// starts over at Attack1.
						switch (pAttackCombo) {
							case 0:
								pAnimChar.animation.Play("Attack1");
								pAttackTime = pAnimChar.animation["Attack1"].length - 0.1f;
								break;
							case 1:
								pAnimChar.animation.Play("Attack1Combo1");
								pAttackTime = pAnimChar.animation["Attack1Combo1"].length - 0.1f;
								break;
							case 2:
								pAnimChar.animation.Play("Attack1Combo2");
								pAttackTime = pAnimChar.animation["Attack1Combo2"].length - 0.1f;
								break;
							case 3:
								pAnimChar.animation.Play("Attack1Combo3");
								pAttackTime = pAnimChar.animation["Attack1Combo3"].length - 0.1f;
								break;
							case 4:
								pAnimChar.animation.Play("Attack1Combo4");
								pAttackTime = pAnimChar.animation["Attack1Combo4"].length - 0.45f;
								pAttackCombo = -1;
								break;
						}
						Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Attack" + Random.Range(1, 6));
						// Any weapon other than the level's default sword adds a whoosh sound on
						// chained swings.
						if (GameData.rightHandEquip != pDefaultSword) {
							Scripts.audioManager.PlaySFX("Effects/SpecialWeaponWhoosh" + Random.Range(1,4));
						}
					} else {
						pContinuousAttack = false;
						pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.0625f);
						pInAttackFailing = false;
						pWeaponTrail.generatingTrail = false;
						state = State.IDLE;
						pAttackCombo = 0;
					}
					pContinuousAttack = false;
				} else if (pAttackTime < 0.8f && pPrevAttackInput < 0.2f && tInputAttack > 0.2f) {
					// Attack button is being tapped just below the attack switch time.
					pContinuousAttack = true;
				}
			}
			break;
		case State.ATTACKCHARGE:
			if (pGotHit) {
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					if (pRageFireOnWeaponPS != null) {
						Destroy(pRageFireOnWeaponPS);
					}
					pAttackChargeTime = 0.0f;
					pAttackDamageMultiplier = 1.0f;
					state = State.HIT;
				}
			} else {
				// The multiplier grows by the running charge time each frame; at 60 fps six frames
				// add (1+…+6)/60 = 0.35, and once the 0.3 s cap is hit each frame adds 0.3, so it
				// quickly passes the 2.5 clamp applied on release.
				pAttackChargeTime += Time.deltaTime;
				pAttackDamageMultiplier += pAttackChargeTime;
				if (pAttackChargeTime >=  pAttackChargeDuration) {
					pAttackChargeTime = pAttackChargeDuration;
					// The null check makes the charge sound and sword effect start only once per
					// charge.
					if (pSwordChargePS == null) {
						Scripts.audioManager.PlaySFX("PowerUps/PowerUpFury");
						pSwordChargePS = Loader.LoadGameObject("Shared", "Effects/SwordCharge");
						pSwordChargePS.transform.parent = pRightHandEquip.transform.FindChild("TrailOuter");
						pSwordChargePS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						pSwordChargePS.transform.localRotation = Quaternion.identity;
					}
				}
				// Releasing after more than 0.15 s of charge starts the special attack timed by
				// the AttackSpecial clip; an earlier release cancels the charge and resets both
				// values.
				if (tInputAttack < 0.1f) {
					if (pAttackChargeTime > pAttackChargeDuration*0.5) {
						pAnimChar.animation.CrossFade("AttackSpecial", 0.1f);
						pAttackTime = pAnimChar.animation["AttackSpecial"].length;
						Scripts.audioManager.PlaySFX("Effects/SpinAttack");
						Destroy(pSwordChargePS, 0.5f);
						pSwordChargeStrikePS = Loader.LoadGameObject("Shared", "Effects/SwordChargeStrike");
						pSwordChargeStrikePS.transform.position = new Vector3(transform.position.x,transform.position.y, transform.position.z);
						pSwordChargeStrikePS.transform.parent = pRightHandEquip.transform.FindChild("TrailOuter");
						pSwordChargeStrikePS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
						pSwordChargeStrikePS.transform.localRotation = Quaternion.identity;
						state = State.ATTACKRELEASE;
					} else {
						pAttackChargeTime = 0;
						pAttackDamageMultiplier = 1;
						Scripts.audioManager.PlaySFX("Character/Melee1");
						pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.2f);
						state = State.IDLE;
					}
				}
			}
			break;
		// The special attack counts pAttackTime down like ATTACK and sweeps the rage ring every
		// 0.05 s with the charged damage and a normal radius.
		case State.ATTACKRELEASE:
			if (pGotHit) {
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
					if (pRageFireOnWeaponPS != null) {
						Destroy(pRageFireOnWeaponPS);
					}
					pAttackChargeTime = 0;
					pAttackDamageMultiplier = 1;
				}
			} else {
				if (pInAttackFailing) {
					pAttackTime -= Time.deltaTime * 0.60f * ATTACKSPEEDMULTIPLIER;
				} else {
					pAttackTime -= Time.deltaTime * ATTACKSPEEDMULTIPLIER;
				}
				
				pTimeToNextRageAttack -= Time.deltaTime;
				if(pTimeToNextRageAttack < 0){
					// A swing sound on every second ring point.
					if(pRageAttackLocIndex %2 == 0){
						Scripts.audioManager.PlaySFX("Character/Melee" + Random.Range(1,4));
					}
					// The index advances before use, so each sweep starts one past the last point
					// used, and wraps at six; it is shared with RAGEATTACK.
					pRageAttackLocIndex = (pRageAttackLocIndex + 1) % (pRageAttackLocs.Count);
					pAttackDamageMultiplier = Mathf.Clamp(pAttackDamageMultiplier, 1.0f, 2.5f);
					CheckHits(pRageAttackLocs[pRageAttackLocIndex], pAttackDamageMultiplier, 1.0f);
					pTimeToNextRageAttack = 0.05f;
				}
				
				// The strike effect is removed half a second after the special attack ends.
				if (pAttackTime < 0) {
					Destroy(pSwordChargeStrikePS, 0.5f);
					pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
					state = State.IDLE;
				}
			}
			break;
		case State.ATTACKFAIL:
			if (pGotHit) {
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					if (pRageFireOnWeaponPS != null) {
						Destroy(pRageFireOnWeaponPS);
					}
					pAttackChargeTime = 0;
					pAttackDamageMultiplier = 1;
					state = State.HIT;
				}
			} else {
				// Counts up and returns to IDLE after the AttackFail duration; no animation change
				// is made on leaving.
				pAttackFailTime += Time.deltaTime;
				if (pAttackFailTime > pConstAttackFailDuration) {
					state = State.IDLE;
					pAttackFailTime = 0;
				}
			}
			break;
		case State.SHIELD:
			if (pGotHit) {
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
				Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
				}
			} else if (tInputShield > 0.1f) {
				pShieldHoldTime += Time.deltaTime;
				if (pShieldHoldTime > pShieldChargeDuration) {
					pAnimChar.animation.CrossFade("ShieldCharge", 1.0f);
					pShieldTime = 0.0f;
					pShieldHoldTime =0.0f;
					state = State.SHIELDCHARGE;
				}
			} else {
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				state = State.IDLE;
			}
			break;
		case State.SHIELDCHARGE:
			if (pGotHit) {
				if (health <= 0) {
					Die();
					state = State.DEAD;
				} else {
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
					pAnimChar.animation.Play("Hit" + Random.Range(1, 5));
					state = State.HIT;
				}
			} else {
				// Effects are raised above any blood surface: a blood level of 1.3 places them at
				// 0.3 + 0.1 = 0.4.
				float tBloodOffset = 0;
				if (Scripts.arenaBloodManager.pBloodLevel > 1.0f) {
					tBloodOffset = Scripts.arenaBloodManager.pBloodLevel - 1.0f;
				}
				if (tInputShield > 0.1f) {
					pShieldTime += Time.deltaTime;
					// After 0.5 s of charging the charge effect spawns once; non-default shields
					// add a second, stronger-looking effect.
					if (pShieldTime >= pShieldChargeDuration) {
						if (pShieldChargePS == null) {
							Scripts.audioManager.PlaySFX("PowerUps/PowerUpFury");
							pShieldChargePS = Loader.LoadGameObject("Shared", "Effects/ShieldCharge");
							pShieldChargePS.transform.parent = transform;
							pShieldChargePS.transform.localPosition = new Vector3(0, 0.1f + tBloodOffset, 0);
							pShieldChargePS.transform.localRotation = Quaternion.identity;
							
							// Parented only to take the local placement, then detached so the
							// effect stays where it spawned.
							pShieldChargePS.transform.parent = null;
							if (GameData.leftHandEquip != pDefaultShield) {
								pShieldChargeHoldPS = Loader.LoadGameObject("Shared", "Effects/ShieldChargeHold");
								pShieldChargeHoldPS.transform.parent = transform;
								pShieldChargeHoldPS.transform.localPosition = new Vector3(0, 0.1f + tBloodOffset, 0);						
								pShieldChargeHoldPS.transform.localRotation = Quaternion.identity;
								
								pShieldChargeHoldPS.transform.parent = null;
							}
						}
					}
				} else {
					// The burst needs at least 0.5 s of charge; damage, radius, wave speed and
					// jump scale by the charge time clamped to 1–1.3, so 0.8 s gives ×1.0, 1.2 s
					// gives ×1.2 and 2 s gives ×1.3.
					if (pShieldTime >= pShieldChargeDuration) {
						float tDamage = Data.Shared["PlayerWeapon"].d[GameData.leftHandEquip].d["Damage"].f * Mathf.Clamp(pShieldTime, 1.0f, 1.3f);
						float tHitRadius = Data.Shared["PlayerWeapon"].d[GameData.leftHandEquip].d["HitRadius"].f * Mathf.Clamp(pShieldTime, 1.0f, 1.3f);
						float tShockwaveSpeed = Data.Shared["PlayerWeapon"].d[GameData.leftHandEquip].d["Speed"].f * Mathf.Clamp(pShieldTime, 1.0f, 1.3f);
						float tJumpVelocity = Data.Shared["PlayerWeapon"].d[GameData.leftHandEquip].d["JumpVelocity"].f * Mathf.Clamp(pShieldTime, 1.0f, 1.3f);
						pAnimChar.animation.CrossFade("ShieldBurst", 0.1f);
						Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Attack" + Random.Range(1, 5));
						
						GameObject tShockwave = Loader.LoadGameObject("Shared", "Effects/ShockwaveEdge");
						tShockwave.transform.position = transform.position + new Vector3(0.0f, 0.3f, 0.0f);
						
						tShockwave.AddComponent<ShockwaveScript>().Init(tHitRadius, tShockwaveSpeed, tDamage);
						// Time scale becomes 2 − clamp(charge, 1, 1.5): 1.0 s keeps normal speed,
						// 1.4 s gives 0.6 and 1.5 s or more gives 0.5.
						Time.timeScale = 2.0f - Mathf.Clamp(pShieldTime, 1.0f, 1.5f);
						// Shake strength is 0.25 × charge clamped to 1–2, so 0.25 to 0.5.
						Scripts.cameraScript.ShakeCamera(0.25f * Mathf.Clamp(pShieldTime, 1.0f, 2.0f),true);
						state = State.SHIELDRELEASE;
						if (GameData.leftHandEquip != pDefaultShield) {
							Scripts.audioManager.PlaySFX("Effects/SpecialShieldBurst");
							pShieldChargeReleasePS = Loader.LoadGameObject("Shared", "Effects/ShieldChargeRelease");
							pShieldChargeReleasePS.transform.parent = transform;
							pShieldChargeReleasePS.transform.localPosition = new Vector3(0.0f, 0.1f + tBloodOffset, 0);						
							pShieldChargeReleasePS.transform.localRotation = Quaternion.identity;
							
							pShieldChargeReleasePS.transform.parent = null;
						} else { 
							Scripts.audioManager.PlaySFX("Effects/ShieldBurst");
						}
						
						// The Y freeze is lifted so the jump velocity below can lift the player;
						// rotation stays frozen.
						rigidbody.constraints = RigidbodyConstraints.None;
						rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
						rigidbody.velocity = new Vector3(0.0f, tJumpVelocity, 0.0f);
						Destroy (pShieldChargePS);
						Destroy (pShieldChargeHoldPS);
					} else {
						// A release before 0.5 s of charge cancels the burst and clears its
						// effects.
						pShieldTime = 0;
						Scripts.audioManager.PlaySFX("Character/Melee1");
						pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.2f);
						state = State.IDLE;
						Destroy (pShieldChargePS);
						Destroy (pShieldChargeHoldPS);
					}
				}
			}
			break;
		case State.SHIELDRELEASE:
			// Extra downward push each frame on top of gravity; once vertical velocity turns
			// negative the player is falling.
			rigidbody.AddForce(new Vector3(0.0f, -3.0f, 0.0f));
			if (rigidbody.velocity.y < 0.0f) {
				state = State.SHIELDFALL;
				pAnimChar.animation.CrossFade("ShieldFall", 0.5f);
			}
			break;
		case State.SHIELDFALL:
			rigidbody.AddForce(new Vector3(0.0f, -3.0f, 0.0f));
			// Landing at or below y = 0 snaps to the floor, stops the body and restores the Y
			// freeze that FixedUpdate movement depends on.
			if (transform.position.y <= 0.0f) {
				transform.position = new Vector3(transform.position.x, 0.0f, transform.position.z);
				rigidbody.velocity = new Vector3(0.0f, 0.0f, 0.0f);
				
				rigidbody.constraints = RigidbodyConstraints.None;
				rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

				state = State.SHIELDLAND;
				pShieldTime = 0.0f;
				pAnimChar.animation.Play("ShieldLand");
				Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Attack" + Random.Range(1, 5));
			}
			break;
		case State.SHIELDLAND:
			// Clears any charge effect that is still present while landing.
			if (pShieldChargePS != null) {
				Destroy(pShieldChargePS);
			}
			
			pShieldTime += Time.deltaTime;
			// After the landing clip a non-default shield loses one use; at zero the default
			// shield is queued and the count clamped to 0.
			if (pShieldTime > pConstShieldLandDuration) {
				pShieldTime = 0.0f;
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				state = State.IDLE;
				if (GameData.leftHandEquip != pDefaultShield) {
					pShieldHitAmount--;
					Debug.Log("ShieldAmount " + pShieldHitAmount);
					if (pShieldHitAmount <= 0) {
						InToEquipShieldMode (pDefaultShield);
						pShieldHitAmount = 0;
					}
				}
			}
			break;
		case State.HEALTHMODE:
			// Counts down the pickup clip; on finishing it gives ten seconds of immunity with a
			// green tint and lets the spawners resume.
			pHealthChargeTime -= Time.deltaTime;
			if (pHealthChargeTime <= 0.0f) {
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.3f);
				pImmunity = 10.0f;
				pMeshRenderer.sharedMaterial.SetFloat("_Hit", 0.5f);
				pMeshRenderer.sharedMaterial.SetColor("_HitColor", new Color(0,0.5f,0,1));
				UnpauseAllSpawners();
				state = State.IDLE;
			}
			break;
		case State.RAGESTART:
			// After the charge clip the spin attack starts with its hit timer reset, and the
			// spawners resume.
			pRageChargeTime -= Time.deltaTime;
			if (pRageChargeTime <= 0.0f) {
				pAnimChar.animation.CrossFade("RageAttack", 0.1f);
				pRageTime = 0.0f;
				pTimeToNextRageAttack = 0.1f;
				UnpauseAllSpawners();
				state = State.RAGEATTACK;
			}
			break;
		case State.RAGEATTACK:
			pRageTime += Time.deltaTime;
			// Spins 1200–1600 degrees per second around Y while hitting the ring points.
			pAnimChar.transform.rotation *= Quaternion.Euler(0.0f,(1200.0f + Random.Range(0.0f, 400.0f)) * Time.deltaTime,0.0f);
			// Rage length is read from the Misc table every frame; when it runs out, effects stop,
			// a pending hit is dropped, facing and mass are reset and the player idles.
			if (pRageTime >= Data.Shared["Misc"].d["RageModeLength"].f) {
				Destroy(pRageFireOnWeaponPS);
				pRageFireOnCharPS.particleSystem.enableEmission = false;
				pGotHit = false;
				pAnimChar.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				rigidbody.mass = 5.0f;
				pWeaponTrail.generatingTrail = false;
				state = State.IDLE;
			} else {
				pTimeToNextRageAttack -= Time.deltaTime;
				if (pTimeToNextRageAttack < 0) {
					if (pRageAttackLocIndex % 2 == 0) {
						Scripts.audioManager.PlaySFX ("Character/Melee" + Random.Range (1, 4));
					}
					pRageAttackLocIndex = (pRageAttackLocIndex + 1) % (pRageAttackLocs.Count);
					// Ring hits here use the default damage and radius.
					CheckHits (pRageAttackLocs [pRageAttackLocIndex]);
					pTimeToNextRageAttack = 0.05f;
				}
			}
			break;
		case State.FURYSTART:
			// After the charge clip, fury begins with its timer reset and the dash effect shown.
			pFuryChargeTime -= Time.deltaTime;
			if (pFuryChargeTime <= 0.0f) {
				pAnimChar.animation.CrossFade("Dash", 0.1f);
				pFuryTime = 0.0f;
				state = State.FURYATTACK;
				UnpauseAllSpawners();
				pFuryEffectOnCharPS.SetActive(true);
			}
			break;
		case State.FURYATTACK:
			pFuryTime += Time.deltaTime;
			
			if (pFuryTime >= Data.Shared["Misc"].d["FuryModeLength"].f) {
				pFuryEffectOnCharPS.SetActive(false);
				pGotHit = false;
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				rigidbody.mass = 5.0f;
				pWeaponTrail.generatingTrail = false;
				state = State.IDLE;
			} else {
				// While moving, each frame hits enemies at the player's own position with double
				// radius; standing still hides the effect and shows Idle3.
				if (rigidbody.velocity.sqrMagnitude > 0.5f) {
					pFuryEffectOnCharPS.SetActive(true);
					pAnimChar.animation.CrossFade("Dash", 0.1f);
					CheckHits(new Vector3(0.0f, 0.0f, 0.0f), 1.0f, 2.0f);
				} else {
					pFuryEffectOnCharPS.SetActive(false);
					pAnimChar.animation.CrossFade("Idle3", 0.1f);
				}
			}
			break;
		case State.HIT:
			// The hit flag is cleared on entering so it cannot fire again, and any sword charge
			// effects are removed; when the hit clip ends, two seconds of immunity follow.
			pGotHit = false;
			if (pSwordChargePS != null) {
				Destroy(pSwordChargePS);
			}
			if (pSwordChargeStrikePS != null) {
				Destroy(pSwordChargeStrikePS);
			}
			pHitTime -= Time.deltaTime;
			if (pHitTime <= 0.0f) {
				pImmunity = 2.0f;
				pMeshRenderer.sharedMaterial.SetFloat("_Hit", 0.5f);
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				state = State.IDLE;
			}
			break;
		case State.EQUIPWEAPON:
			// EquipShield, EquipSword and LevelUp end here; after the pickup clip, spawners,
			// joystick, enemies, HUD and camera are restored.
			pEquipWeaponTime += Time.deltaTime;
			if (pEquipWeaponTime > pConstEquipWeaponDuration) {
				UnpauseAllSpawners();
				ActivateEasyJoystick();
				pEquipWeaponTime = 0;
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				state = State.IDLE;
				ReturnAllEnemiesToOldState();
				Scripts.interfaceScript.ActivateInterfacePanel();
				Scripts.cameraScript.state = CameraScript.State.GAME;
			}
			break;
		case State.EQUIPSHIELD:
			pEquipShieldTime += Time.deltaTime;
			if (pEquipShieldTime > pConstEquipShieldDuration) {
				UnpauseAllSpawners();
				ActivateEasyJoystick();
				pEquipShieldTime = 0;
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.1f);
				state = State.IDLE;
				ReturnAllEnemiesToOldState();
				Scripts.interfaceScript.ActivateInterfacePanel();
				Scripts.cameraScript.state = CameraScript.State.GAME;
			}
			break;
		case State.DEAD:
			// Dead is final; nothing here leaves it.
			break;
		}
		// Runs after the switch in every unpaused frame, then the attack input is stored for next
		// frame's press detection.
		UpdateWeapons();
		pPrevAttackInput = tInputAttack;
	}
	
	/// <summary>
	/// Runs each physics step: updates a medal from the score, then, in states that allow movement,
	/// builds a direction from input, turns the player toward it and eases the velocity toward it;
	/// other states ease toward a stop.
	/// </summary>
	private void FixedUpdate()
	{
		Scripts.medalsManager.UpdateMedal(9, GameData.player.score);
		
		/** No steering while the shield jump is going on */
		if (state == State.SHIELDRELEASE || state == State.SHIELDFALL || state == State.SHIELDLAND) {
			// The shield jump owns the rigidbody, so movement and turning are skipped entirely.
			return;
		}
		
		// Stays zero in locked states, so the velocity below lerps toward a stop; input is read
		// only in IDLE, RUN, ATTACK, RAGEATTACK, FURYATTACK, MENU and MENUIDLE.
		Vector3 tMoveDirection = new Vector3(0.0f, 0.0f, 0.0f);
		if (state != State.OVERRIDE 
			&& state != State.EQUIPSHIELD 
			&& state != State.EQUIPWEAPON 
			&& state != State.ATTACKFAIL 
			&& state != State.SHIELD 
			&& state != State.HIT 
			&& state != State.DEAD 
			&& state != State.RAGESTART 
			&& state != State.FURYSTART 
			&& state != State.INTRO 
			&& state != State.HEALTHMODE 
			&& state != State.GREET 
			&& state != State.ATTACKCHARGE 
			&& state != State.ATTACKRELEASE 
			&& state != State.SHIELDCHARGE 
			&& state != State.SHIELDRELEASE 
			&& state != State.ATTACKSHOTGUN) {
			
			// Keys count above 0.1 and on-screen fields above 0.5; right wins over left and up
			// over down, and a diagonal (1, 0, 1) is normalized later to about 0.707 on each axis.
			if (Data.platform == "PC") {
				if (playerData.input["Right"] > 0.1f || inputRight > 0.5f) {
					tMoveDirection.x = 1.0f;
				} else if (playerData.input["Left"] > 0.1f || inputLeft > 0.5f) {
					tMoveDirection.x = -1.0f;
				}
				if (playerData.input["Up"] > 0.1f || inputUp > 0.5f) {
					tMoveDirection.z = 1.0f;
				} else if (playerData.input["Down"] > 0.1f || inputDown > 0.5f) {
					tMoveDirection.z = -1.0f;
				}
			} else {
				// Mobile uses the analog joystick axes directly.
				Vector2 tAxis = easyJoystick.JoystickAxis;
				tMoveDirection.x = tAxis.x;
				tMoveDirection.z = tAxis.y;
			}
			
			// During a swing the player steps only while pAttackTime is between 0.2 and 0.4, and
			// facing is not updated.
			if (state == State.ATTACK) {
				// Only step forward during a short part of the swing
				if (!(0.2f < pAttackTime && pAttackTime < 0.4f)) {
					tMoveDirection = new Vector3(0.0f, 0.0f, 0.0f);
				}
			} else if (tMoveDirection.sqrMagnitude > 0.01f) {
				pFaceDirection = tMoveDirection;
			}
		}
		
		if (tMoveDirection.sqrMagnitude > 0.01f) {
			// Any input longer than 0.1 is normalized to length 1, so a small stick tilt still
			// moves at full speed.
			tMoveDirection.Normalize();
			if (state != State.RAGEATTACK) {
				// The rage spin controls rotation itself, so movement does not turn the player
				// then.
				UnitFunctions.MatchRotationToVector(gameObject, -tMoveDirection);
			}
		}
		
		if (state == State.FURYATTACK) {
			tMoveDirection *= pFuryCurrentSpeed;
		} else {
			tMoveDirection *= pMoveSpeed;
		}
		// Each physics step closes 30 % of the gap: toward a target of 5 from rest gives 1.5, then
		// 2.55, then 3.29.
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, tMoveDirection, 0.3f);
		inputUp = 0.0f;
	}
	
	#region Update Weapons
	/// <summary>
	/// Flickers a special weapon or shield that has three or fewer uses left; skips entirely while
	/// any pInto… request is pending.
	/// </summary>
	private void UpdateWeapons() {
		/** When not equipping anything anymore. */
		if (pIntoRageMode || pIntoFuryMode || pIntoHealthMode || pIntoEquipWeaponMode || pIntoEquipShieldMode || pIntoLevelUpMode) {
			return;
		}
		
		/** Update Weaponvalues */
		if (pSwordHitAmount <= 3 && GameData.rightHandEquip != pDefaultSword) {
			// Fewer uses mean faster flicker: 0.5 s at 3, 0.3 s at 2, 0.1 s at 1, and every frame
			// at 0 or below.
			float tFlickerThreshold = 0;
			if (pSwordHitAmount == 3) tFlickerThreshold = 0.5f;
			if (pSwordHitAmount == 2) tFlickerThreshold = 0.3f;
			if (pSwordHitAmount == 1) tFlickerThreshold = 0.1f;

			pSwordFlickTime += Time.deltaTime;
			Renderer tRenderer = pRightHandEquip.gameObject.renderer;
			if (Mathf.Abs(pOldSwordFlickTime - pSwordFlickTime) > tFlickerThreshold) {
				pOldSwordFlickTime = pSwordFlickTime;
				// The shotgun alternates with its own material; other weapons alternate with the
				// deluxe weapon material.
				if (GameData.rightHandEquip == "Shotgun") {
					if (tRenderer.sharedMaterial == pShotgunNormalMaterial) {
						tRenderer.sharedMaterial = pImmunityMaterial;
					} else {
						tRenderer.sharedMaterial = pShotgunNormalMaterial;
					}
				} else {
					if (tRenderer.sharedMaterial == pWeaponsDeluxeMaterial) {
						tRenderer.sharedMaterial = pImmunityMaterial;
					} else {
						tRenderer.sharedMaterial = pWeaponsDeluxeMaterial;
					}
				}
			}
		}
		
		// Same countdown flicker for a non-default shield, alternating with the deluxe material.
		if (pShieldHitAmount <= 3 && GameData.leftHandEquip != pDefaultShield) {
			float tFlickerThreshold = 0;
			if (pShieldHitAmount == 3) tFlickerThreshold = 0.5f;
			if (pShieldHitAmount == 2) tFlickerThreshold = 0.3f;
			if (pShieldHitAmount == 1) tFlickerThreshold = 0.1f;
			pShieldFlickTime += Time.deltaTime;
			Renderer tRenderer = pLeftHandEquip.gameObject.renderer;
			if (Mathf.Abs(pOldShieldFlickTime - pShieldFlickTime) > tFlickerThreshold) {
				pOldShieldFlickTime = pShieldFlickTime;
				if (tRenderer.sharedMaterial == pWeaponsDeluxeMaterial) {
					tRenderer.sharedMaterial = pImmunityMaterial;
				} else {
					tRenderer.sharedMaterial = pWeaponsDeluxeMaterial;
				}
			}
		}
	}
	#endregion
	
	#region Player Mechanics
	/// <summary>
	/// Saves the current state and freezes the body; pair every call with ReturnToOldState, since a
	/// second call first would save OVERRIDE itself as oldState.
	/// </summary>
	public void OverrideState() {
		oldState = state;	
		state = State.OVERRIDE;	
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		if (oldState == State.RUN) {
			pAnimChar.animation.Play("Idle" + Random.Range(1, 4));	
		}
	}
	
	public void ReturnToOldState() {
		// Constraints are cleared, then set to suit the restored state: only rotation is frozen
		// mid shield jump, otherwise rotation and height.
		rigidbody.constraints = RigidbodyConstraints.None;
		state = oldState;
		if (oldState == State.RUN) {
			pAnimChar.animation.Play("Run");	
		}
		if (state == State.SHIELDRELEASE || state == State.SHIELDFALL) {
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
		} else {
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
		}
	}
	
	/** Add health */
	public void AddHealth() {
		// Adds one health, capped at maxHealth.
		health++;
		if (health > maxHealth) {
			health = maxHealth;
		}
		Scripts.audioManager.PlaySFX("PickUps/PickUpHealth");
	}

	#endregion

	#region Weaponry Handling	
	/// <summary>
	/// Applies one level row: resets maxHealth and health to full, replaces the body material and
	/// helmet, and updates the default sword and shield.
	/// </summary>
	public void SetArmor(int aPlayerLevel) {
		/** Set armor properties */
		maxHealth = pPlayerLevel["Level" + aPlayerLevel].d["Health"].i;
		health = maxHealth;

        /** Destroy head armor if it is there. */
        Transform tPlayerHead = pAnimChar.transform.FindChild("LuciusRoot/Lucius_BIP/Lucius_BIP Pelvis/Lucius_BIP Spine/Lucius_BIP Spine1/Lucius_BIP Neck/Lucius_BIP Head");
        // Any existing helmet is removed first so repeated calls do not stack helmets.
        Transform tPlayerHelm = tPlayerHead.FindChild ("Helm");

        if (tPlayerHelm != null) {
            Destroy(tPlayerHelm.gameObject);
        }

        string tMaterial = pPlayerLevel["Level" + aPlayerLevel].d["Material"].s;
		string tHelmet = pPlayerLevel["Level" + aPlayerLevel].d["Helmet"].s;
		string tRightEquip = pPlayerLevel["Level" + aPlayerLevel].d["RightEquip"].s;
		string tLeftEquip = pPlayerLevel["Level" + aPlayerLevel].d["LeftEquip"].s;

        /*****  Materials ***********/
		Scripts.playerScript.armor = tMaterial.Substring(0, tMaterial.Length - 9);
		pNormalMaterial = Loader.LoadMaterial("Shared", "Player/" + tMaterial);
		pMeshRenderer.sharedMaterial = pNormalMaterial;

		/** Add helmet if it is there. A helmet prefab needs to have the right rotation and coordinates */
		if (tHelmet != "None") {
			GameObject tGO = Loader.LoadGameObject("Shared", "Helmets/" + tHelmet);
			tGO.name = "Helm";
			tGO.transform.parent = tPlayerHead.transform;
			tGO.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			tGO.transform.localRotation = Quaternion.identity;
			// The second assignment wins, tilting the helmet 5° about Z.
			tGO.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 5.0f));
		}

		/** Give weapon only if there isn't already one */
		if (pSwordHitAmount == 0) { 
			SetRightHandEquip(tRightEquip);
			pSwordHitAmount = Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["HitAmount"].i;
			swordGibEnabled = Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["Gib"].b;
		}
		pDefaultSword = tRightEquip;

		if (pShieldHitAmount == 0) { 
			SetLeftHandEquip(tLeftEquip);
			pShieldHitAmount = Data.Shared["PlayerWeapon"].d[GameData.leftHandEquip].d["HitAmount"].i;

		}
		pDefaultShield = tLeftEquip;

		// Damage shown by the shader: (1 − health/maxHealth) × 0.4, which is 0 at full health and
		// 0.2 at 2 of 4.
		pMeshRenderer.sharedMaterial.SetFloat("_Height", (1.0f - ((float) health / (float) maxHealth)) * 0.4f);
		if (Data.noGore) {
			GoreOff ();
		} else {
			GoreOn();
		}
	}
	
	/// <summary>
	/// Called from IDLE and RUN; returns true when it has started a shotgun shot, a charge or a
	/// swing (or sent a shotgun holder to idle), and false when input should fall through to shield
	/// and movement.
	/// </summary>
	private bool CheckAttackInput (float aInputAttack) {
		if (aInputAttack > 0.1f && GameData.rightHandEquip == "Shotgun"){
			pAttackTime = pConstAttackShotgunDuration;
			pAnimChar.animation.Stop();
			pAnimChar.animation.Play("AttackShotgun");
			state = State.ATTACKSHOTGUN;
			// Fires nine projectiles (0 through 8) from 1.2 units up, each yawed by a random
			// 150–210 degree offset plus the rotation's y component.
			for (int tIndex = 0; tIndex<= 8;tIndex++) {
				GameObject tBullet = Loader.LoadGameObject("Shared", "Weapons/RangedArrowFly");
				tBullet.transform.position = transform.position + new Vector3(0.0f, 1.2f, 0.0f);
				tBullet.transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(0.0f, transform.rotation.y + 150 + Random.Range(0.0f, 60.0f), 0.0f));
				tBullet.AddComponent<BulletScript>().Init (50);
			}
			Scripts.audioManager.PlaySFX("Effects/ShotGun");
			// Each shot spends one use; reaching zero queues the default weapon, plays the
			// weapon's destroy effect and removes its constant effect.
			pSwordHitAmount--;
			if (pSwordHitAmount <= 0) {
				InToEquipWeaponMode(pDefaultSword);
				pSwordDestroyPS = Loader.LoadGameObject("Shared", "Effects/Weapons/" + Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["DestroyEffect"].s);
				pSwordDestroyPS.transform.parent = pAnimChar.transform;
				pSwordDestroyPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				pSwordDestroyPS.transform.localRotation = Quaternion.identity;
				Destroy(pSwordDestroyPS, 2.0f);
				Destroy (pSwordConstPS);
			}
			return true;
		}
		else
		if (aInputAttack > 0.1f) {
			if (GameData.rightHandEquip == "Shotgun") {
				pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.2f);
				state = State.IDLE;
				return true;
			}
			// Hold time builds while input stays down; past 0.35 s a charge starts, while a fresh
			// press (previous input below 0.1) starts a normal swing at once.
			pAttackHoldTime += Time.deltaTime;
			if (pAttackHoldTime > 0.35f) {
				Debug.Log("Hold");
				AttackCharge();
				Scripts.audioManager.PlaySFX("Character/Melee2");
				state = State.ATTACKCHARGE;
				pAnimChar.animation.CrossFade("AttackCharge", 0.1f);
				pAttackChargeTime = 0.0f;
				pAttackDamageMultiplier = 1.0f;
				pAttackHoldTime = 0;
				return true;
			} else if (pPrevAttackInput  < 0.1f) {
				pAttackHoldTime = 0;
				Debug.Log("Attack");
				Attack();
				state = State.ATTACK;
				return true;
			}
		}
		return false;
	}
	
	#region InToMode
	/// <summary>
	/// The InTo… methods only set requests and, for the three power modes, the body mass; Update
	/// starts the mode on a later frame from IDLE, RUN or ATTACK.
	/// </summary>
	public void InToHealthMode() {
		Debug.LogWarning ("Health mode");
		Scripts.interfaceScript.Overlay("Heal");
		rigidbody.mass = 5.0f;
		pIntoHealthMode = true;
	}
	
	public void InToRageMode() {
		Debug.LogWarning ("Rage mode");
		Scripts.interfaceScript.Overlay("Rage");
		rigidbody.mass = 5.0f;
		pIntoRageMode = true;

	}
	
	public void InToFuryMode() {
		Debug.LogWarning ("Fury mode");
		Scripts.interfaceScript.Overlay("Fury");		
		// Fury uses triple the normal mass of 5; RAGEATTACK and FURYATTACK restore 5 when they
		// end.
		rigidbody.mass = 15.0f;
		pIntoFuryMode = true;
		
	}
	
	/// <summary>
	/// The weapon name is stored until Update passes it to EquipSword.
	/// </summary>
	public void InToEquipWeaponMode(string aWeapon) {
		Debug.LogWarning ("InToEquipWeaponMode");
		pIntoEquipWeaponMode = true;
		pWeaponToEquip = aWeapon;
	}
	
	public void InToLevelUpMode() {
		Debug.LogWarning ("InToLevelUpMode");
		pIntoLevelUpMode = true;
	}
	
	/// <summary>
	/// The shield name is stored until Update passes it to EquipShield.
	/// </summary>
	public void InToEquipShieldMode(string aShield) {
		Debug.LogWarning ("InToEquipShieldMode");
		pIntoEquipShieldMode = true;
		pShieldToEquip = aShield;
	}
	#endregion
	
	#region Activate Functions
	/// <summary>
	/// Fully heals, spawns effects at the blood surface plus 0.1, clears the damage shader value
	/// and pauses spawners until HEALTHMODE ends.
	/// </summary>
	public void ActivateHealthMode() {
		pIntoHealthMode = false;
		pHealthChargeTime = pConstHealthChargeDuration;
		pAnimChar.animation.CrossFade("PickUpHealth", 0.1f);
		Scripts.audioManager.PlaySFX("PowerUps/PowerUpHeal");
		health = maxHealth;
		GameObject tHealthPS = Loader.LoadGameObject("Shared", "Effects/HealthPickup");
		Vector3 tTempPos = pAnimChar.transform.position;
		if (Scripts.arenaBloodManager.pBloodLevel > 1.0f) {
			tTempPos = new Vector3(tTempPos.x, tTempPos.y + Scripts.arenaBloodManager.pBloodLevel - 1.0f, tTempPos.z);
		}
		tTempPos.y += 0.1f;
		tHealthPS.transform.position = tTempPos;
		tHealthPS.transform.localRotation = Quaternion.identity;
		// Each effect removes itself after its particle duration; the aura below lasts ten
		// seconds, the same as the immunity granted when HEALTHMODE ends.
		Destroy (tHealthPS, tHealthPS.particleSystem.duration);
		
		GameObject tHealthModePS = Loader.LoadGameObject("Shared", "Effects/HealthMode");
		tHealthModePS.transform.parent = transform;
		tHealthModePS.transform.position = tTempPos;
		tHealthModePS.transform.localRotation = Quaternion.identity;
		Destroy(tHealthModePS, 10);
		
		pMeshRenderer.sharedMaterial.SetFloat("_Height", 0.0f);
		
		PauseAllSpawners();
	}

	/// <summary>
	/// Starts the rage charge: fire is attached to the weapon's TrailOuter child (SetRightHandEquip
	/// moves it across weapon swaps), the trail and body fire switch on and spawners pause.
	/// </summary>
	private void ActivateRageMode() {
		pIntoRageMode = false;
		pRageChargeTime = pConstRageChargeDuration;
		pAnimChar.animation.CrossFade("RageCharge", 0.1f);
		// Play sounds for rage
		Scripts.audioManager.PlaySFX("PickUps/PickUpRage");

		pRageFireOnWeaponPS = Loader.LoadGameObject("Shared", "Effects/WeaponOnFire");
		pRageFireOnWeaponPS.transform.parent = pRightHandEquip.transform.FindChild("TrailOuter");
		pRageFireOnWeaponPS.transform.localPosition = new Vector3(0, 0, 0);
		pRageFireOnWeaponPS.transform.localRotation = Quaternion.identity;

		GameObject tRagePS = Loader.LoadGameObject("Shared", "Effects/RagePickup");
		tRagePS.transform.parent = pAnimChar.transform;
		Vector3 tTempPos = pAnimChar.transform.position;
		if (Scripts.arenaBloodManager.pBloodLevel > 1.0f) {
			tTempPos = new Vector3(tTempPos.x, tTempPos.y + Scripts.arenaBloodManager.pBloodLevel - 1.0f, tTempPos.z);
		}
		tTempPos.y += 0.1f;
		tRagePS.transform.position = tTempPos;
		tRagePS.transform.localRotation = Quaternion.identity;
		Destroy (tRagePS, tRagePS.particleSystem.duration);
		pWeaponTrail.generatingTrail = true;
		pRageFireOnCharPS.particleSystem.enableEmission = true;
		PauseAllSpawners();
	}
	
	/// <summary>
	/// Starts the fury charge with its pickup effect and trail, and copies the fury speed used by
	/// FixedUpdate.
	/// </summary>
	private void ActivateFuryMode() {
		pIntoFuryMode = false;
		pFuryChargeTime = pConstFuryChargeDuration;
		pAnimChar.animation.CrossFade("PowerUpFury", 0.1f);
		Scripts.audioManager.PlaySFX("PowerUps/PowerUpFury");
		GameObject tFuryPS = Loader.LoadGameObject("Shared", "Effects/FuryPickup");
		tFuryPS.transform.parent = pAnimChar.transform;
		Vector3 tTempPos = pAnimChar.transform.position;
		if (Scripts.arenaBloodManager.pBloodLevel > 1.0f) {
			tTempPos = new Vector3(tTempPos.x, tTempPos.y + Scripts.arenaBloodManager.pBloodLevel - 1.0f, tTempPos.z);
		}
		tTempPos.y += 0.1f;
		tFuryPS.transform.position = tTempPos;
		tFuryPS.transform.localRotation = Quaternion.identity;
		Destroy (tFuryPS, tFuryPS.particleSystem.duration);
		pWeaponTrail.generatingTrail = true;
		pFuryCurrentSpeed = pFurySpeed;
		PauseAllSpawners();
	}
	
	/// <summary>
	/// Swaps in the shield and starts EQUIPSHIELD: slows time to 0.3, faces the player forward,
	/// pauses spawners and hides the joystick and HUD until the state ends.
	/// </summary>
	public void EquipShield(string aShield) {		
		SetLeftHandEquip(aShield);
		
		state = State.EQUIPSHIELD;
		Scripts.cameraScript.state = CameraScript.State.WEAPONEQUIP;
		
		Time.timeScale = 0.3f; // Slow down game
		UnitFunctions.MatchRotationToVector(gameObject, Vector3.forward);
		pAnimChar.animation.CrossFade("PickUpShield", 0.1f);
		Scripts.audioManager.PlaySFX("PowerUps/PowerUpFury");
		
		// Equipping the default shield plays the downgrade effect instead of the pickup effect.
		if (aShield != pDefaultShield) {
			pPickupShield = Loader.LoadGameObject("Shared", "Effects/PickupShield");
			pPickupShield.transform.parent = pRootBone;
			
			pPickupShield.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			pPickupShield.transform.localRotation = Quaternion.identity;
			Destroy (pPickupShield, 2.0f);
			PauseAllSpawners();
			DeactivateEasyJoystick();
			Scripts.interfaceScript.UpdateShields();
		} else {		
			Scripts.audioManager.PlaySFX("Effects/DownGradePower");
			pWeaponShieldDownGrade = Loader.LoadGameObject("Shared", "Effects/WeaponShieldDownGrade");
			pWeaponShieldDownGrade.transform.parent = pRootBone;
			
			pWeaponShieldDownGrade.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			pWeaponShieldDownGrade.transform.localRotation = Quaternion.identity;
			Destroy (pWeaponShieldDownGrade, 2.0f);
			PauseAllSpawners();
			DeactivateEasyJoystick();
		}
		Scripts.interfaceScript.DeactivateInterfacePanel();
		
		// Uses are reset from the new shield's data, for the default shield as well.
		int tShieldHitAmount = Data.Shared["PlayerWeapon"].d[GameData.leftHandEquip].d["HitAmount"].i;
		pShieldHitAmount = tShieldHitAmount;

	}
	
	/// <summary>
	/// Swaps in the sword and starts EQUIPWEAPON; a special weapon also gets intro and constant
	/// effects named in its data, and the constant effect stays on the blade until its uses run
	/// out.
	/// </summary>
	public void EquipSword(string aSword) {
		SetRightHandEquip(aSword);
		
		state = State.EQUIPWEAPON;
		Scripts.cameraScript.state = CameraScript.State.WEAPONEQUIP;
		
		Time.timeScale = 0.3f; // Slow down game
		UnitFunctions.MatchRotationToVector(gameObject, Vector3.forward);
		pAnimChar.animation.CrossFade("PickUpWeapon", 0.1f);
		if (aSword != pDefaultSword) {
			Scripts.audioManager.PlaySFX("PickUps/PickUpWeapon");
			pPickupWeapon = Loader.LoadGameObject("Shared", "Effects/PickupWeapon");
			pPickupWeapon.transform.parent = pRootBone;
			
			pPickupWeapon.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			pPickupWeapon.transform.localRotation = Quaternion.identity;
			Destroy (pPickupWeapon, 2.0f);
			pSwordIntroPS = Loader.LoadGameObject("Shared", "Effects/Weapons/" + Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["IntroEffect"].s);
			
			pSwordIntroPS.transform.parent = pAnimChar.transform;
			pSwordIntroPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			pSwordIntroPS.transform.localRotation = Quaternion.identity;
			Destroy(pSwordIntroPS, 2.0f);
			
			pSwordConstPS = Loader.LoadGameObject("Shared", "Effects/Weapons/" + Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["Effect"].s);
			pSwordConstPS.transform.parent = pRightHandEquip.transform.FindChild("TrailOuter");
			pSwordConstPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			pSwordConstPS.transform.localRotation = Quaternion.identity;
			
			PauseAllSpawners();
			DeactivateEasyJoystick();
			Scripts.interfaceScript.UpdateWeapons();
		} else {
			Scripts.audioManager.PlaySFX("Effects/DownGradePower");
			pWeaponShieldDownGrade = Loader.LoadGameObject("Shared", "Effects/WeaponShieldDownGrade");
			pWeaponShieldDownGrade.transform.parent = pRootBone;
			
			pWeaponShieldDownGrade.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
			pWeaponShieldDownGrade.transform.localRotation = Quaternion.identity;
			Destroy (pWeaponShieldDownGrade, 2.0f);
			PauseAllSpawners();
			DeactivateEasyJoystick();
		}
		Scripts.interfaceScript.DeactivateInterfacePanel();
		
		// Uses and gib flag are refreshed from the newly equipped weapon's row.
		int tSwordHitAmount = Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["HitAmount"].i;
		bool tSwordGib = Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["Gib"].b;
		pSwordHitAmount = tSwordHitAmount;
		swordGibEnabled = tSwordGib;
	}
	
	/// <summary>
	/// Applies the current level's armor and reuses EQUIPWEAPON, so that state's timer resumes play
	/// afterwards.
	/// </summary>
	public void LevelUp(int aPlayerLevel) {
		SetArmor(GameData.playerLevel);
		
		state = State.EQUIPWEAPON;
		Scripts.cameraScript.state = CameraScript.State.WEAPONEQUIP;
		
		Time.timeScale = 0.3f; // Slow down game
		UnitFunctions.MatchRotationToVector(gameObject, Vector3.forward);
		pAnimChar.animation.CrossFade("PickUpWeapon", 0.1f);
		Scripts.audioManager.PlaySFX("PickUps/PickUpWeapon");
		
		pPickupWeapon = Loader.LoadGameObject("Shared", "Effects/PickupWeapon");
		pPickupWeapon.transform.parent = pRootBone;
		pPickupWeapon.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		pPickupWeapon.transform.localRotation = Quaternion.identity;
		Destroy (pPickupWeapon, 2.0f);
		
		Scripts.interfaceScript.UpdateAddedHealth();
		Scripts.interfaceScript.UpdateAddedMaxHealth();

		DeactivateEasyJoystick();
		Scripts.interfaceScript.DeactivateInterfacePanel();
	}
	
	/// <summary>
	/// Replaces the right-hand weapon: rage fire is detached first so it survives the old weapon's
	/// removal and is reattached to the new blade.
	/// </summary>
	public void SetRightHandEquip(string anEquip)
	{
		if (pRageFireOnWeaponPS != null) {
			pRageFireOnWeaponPS.transform.parent = null;
		}

		// Destroy existing equip
		if (pRightHandEquip != null) {
			Destroy(pRightHandEquip);
		}
		
		// Get new equip
		GameData.rightHandEquip = anEquip;
		
		// Load new one
		pRightHandEquip = Loader.LoadGameObject("Shared", "Weapons/" + GameData.rightHandEquip);
		// The prefab's own rotation is kept as its pivot relative to the hand bone.
		Quaternion tPivot = pRightHandEquip.transform.localRotation;
		pRightHandEquip.transform.parent = pRightHandBone;
		pRightHandEquip.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		pRightHandEquip.transform.localRotation = tPivot;
		
		// Set weapon trail objects
		pWeaponTrail.leftPos = pRightHandEquip.transform.FindChild("TrailInner").gameObject;
		pWeaponTrail.rightPos = pRightHandEquip.transform.FindChild("TrailOuter").gameObject;
		pWeaponTrail.material.SetColor("_TintColor", GenericFunctionsScript.ColorFromList(Data.Shared["PlayerWeapon"].d[anEquip].d["TrailColor"].l) );
		if (pRageFireOnWeaponPS != null) {
			pRageFireOnWeaponPS.transform.parent = pRightHandEquip.transform.FindChild("TrailOuter");
		}
	}
	
	/// <summary>
	/// Replaces the left-hand item, keeping the prefab's rotation relative to the hand bone.
	/// </summary>
	public void SetLeftHandEquip(string anEquip)
	{
		// Destroy existing equip
		if (pLeftHandEquip != null) {
			Destroy(pLeftHandEquip);
		}
		
		// Get new equip
		GameData.leftHandEquip = anEquip;
		
		pLeftHandEquip = Loader.LoadGameObject("Shared", "Weapons/" + GameData.leftHandEquip);
		Quaternion tPivot = pLeftHandEquip.transform.localRotation;
		pLeftHandEquip.transform.parent = pLeftHandBone;
		pLeftHandEquip.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		pLeftHandEquip.transform.localRotation = tPivot;
	}
	#endregion
	#endregion
	
	#region Check Mechanics
	/// <summary>
	/// True only in the spinning phase, not while the rage charge is playing.
	/// </summary>
	public bool InRageMode() {
		return state == State.RAGEATTACK;
	}
	
	public bool InFuryMode() {
		return state == State.FURYATTACK;
	}
	
	/// <summary>
	/// Returns true when the hit is absorbed (OVERRIDE or a shield block); false otherwise, both
	/// when damage is taken and when it is ignored.
	/// </summary>
	public bool GotHit(Vector3 tHitPosition)
	{
		Debug.Log ("GotHit");
		if (state == State.OVERRIDE) {
			return true;
		}
		// Shield
		if (state == State.SHIELDCHARGE || state == State.SHIELDRELEASE || state == State.SHIELDFALL || state == State.SHIELDLAND) {
			GameObject tHitSparkShieldPS = Loader.LoadGameObject("Shared", "Effects/ShieldHit1");
			tHitSparkShieldPS.transform.parent = pLeftHandEquip.transform;
			tHitSparkShieldPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.2f);
			tHitSparkShieldPS.transform.localRotation = Quaternion.identity;
			float tPSDuration = tHitSparkShieldPS.particleSystem.duration;
			Destroy(tHitSparkShieldPS, tPSDuration);
			Scripts.audioManager.PlaySFX("Character/HitMetal" + Random.Range(1,4));
			Scripts.cameraScript.ShakeCamera(0.15f);
			if (GameData.leftHandEquip != pDefaultShield) {
				pShieldHitAmount--;
				Debug.Log("ShieldAmount " + pShieldHitAmount);
				if (pShieldHitAmount <= 0) {
					InToEquipShieldMode (pDefaultShield);
					pShieldHitAmount = 0;
				}		
			}
			return true;
		} else if( state == State.SHIELD && Vector3.Dot(tHitPosition - transform.position, transform.forward) < 0.0f) {
			GameObject tHitSparkShieldPS = Loader.LoadGameObject("Shared", "Effects/ShieldHit1");
			
			tHitSparkShieldPS.transform.parent = pLeftHandEquip.transform;
			tHitSparkShieldPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.2f);
			tHitSparkShieldPS.transform.localRotation = Quaternion.identity;
			float tPSDuration = tHitSparkShieldPS.particleSystem.duration;
			Destroy(tHitSparkShieldPS, tPSDuration);
			Scripts.audioManager.PlaySFX("Character/HitMetal" + Random.Range(1,4));
			Scripts.cameraScript.ShakeCamera(0.15f);
			Debug.Log("Comparing " + GameData.leftHandEquip + "," + pDefaultShield);
			if (GameData.leftHandEquip != pDefaultShield) {
				pShieldHitAmount--;
				Debug.Log("ShieldAmount " + pShieldHitAmount);
				if (pShieldHitAmount <= 0) {
					InToEquipShieldMode (pDefaultShield);
					pShieldHitAmount = 0;
				}		
			}
			return true; 
		} else if (!godMode 
					&& health > 0 
					&& state != State.HIT 
					&& state != State.EQUIPSHIELD 
					&& state != State.EQUIPWEAPON 
					&& state != State.RAGESTART 
					&& state != State.RAGEATTACK 
					&& state != State.FURYSTART
					&& state != State.FURYATTACK 
					&& state != State.HEALTHMODE 
					&& state != State.ATTACKRELEASE
					&& pImmunity <= 0.0f) {

			// Health drops here; Update turns pGotHit into HIT or DEAD.
			health--;
			pGotHit = true;
			pHitTime = pConstHitDuration;

			pMeshRenderer.sharedMaterial.SetFloat("_Height", (1.0f - ((float) health / (float) maxHealth)) * 0.4f);

			if(!(Data.noGore)){
				GameObject tHitSprayPS = Loader.LoadGameObject("Shared", "Effects/BloodHit" + Random.Range(1, 5));
				tHitSprayPS.transform.position = pAnimChar.transform.position;
				tHitSprayPS.transform.rotation = transform.rotation * Quaternion.Euler(0.0f, Random.Range(-30.0f, 30.0f), 0.0f);
				// Blood effect lifetime comes from its first child's particle duration.
				float tPSDuration = tHitSprayPS.transform.GetChild(0).particleSystem.duration;
				Destroy(tHitSprayPS, tPSDuration);
			}
			
			Scripts.audioManager.PlaySFX("Character/HitFlesh" + Random.Range(1,4));
			Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 4));
			
			GameObject tGO = new GameObject("tHACKAudio");
			tGO.AddComponent<DelayBloodSoundScript>();
			
			Scripts.interfaceScript.UpdateLostHealth();
		}
		return false;
	}
	
	/// <summary>
	/// Default hit check with unscaled damage and radius.
	/// </summary>
	private bool CheckHits (Vector3 aRelHit) {
		return CheckHits(aRelHit, 1.0f, 1.0f);
	}
	
	/**
	 * Checks if enemies are near and damages them; returns whether any of them made the attack fail
	 */	
	private bool CheckHits (Vector3 aRelHit, float aDamageMultiplier, float aRadiusMultiplier) {
		// The relative offset is turned into a world point through the player's transform.
		Vector3 tPoint = transform.TransformPoint(aRelHit);

		float tHitRadius = Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["HitRadius"].f;
		float tDamage = Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["Damage"].f;

		tHitRadius *= aRadiusMultiplier;
		tDamage *= aDamageMultiplier;
			
		bool tGotOne = false;
		
		bool tFailBefore = false;
		pAttackLimitCombo = true;
		foreach (EnemyBaseScript tEnemy in GameData.enemyList) {
			// An enemy counts when its squared distance is below HitRadius, so a HitRadius of 4
			// reaches 2 units.
			if ((tPoint - tEnemy.transform.position).sqrMagnitude < tHitRadius) {
				// AttemptHit runs first so every enemy in reach is hit even after a failure; the
				// OR only collects whether any failed.
				tFailBefore = tEnemy.AttemptHit(state == State.RAGEATTACK, pAttackCombo, tDamage) || tFailBefore;
				tGotOne = true;
				pAttackLimitCombo = false;
			}						
		}
		
		// One use is spent per call that reaches anything, however many enemies it hits.
		if (GameData.rightHandEquip != pDefaultSword && tGotOne) {
			pSwordHitAmount--;
			if (pSwordHitAmount <= 0) {
				InToEquipWeaponMode(pDefaultSword);
				pSwordDestroyPS = Loader.LoadGameObject("Shared", "Effects/Weapons/" + Data.Shared["PlayerWeapon"].d[GameData.rightHandEquip].d["DestroyEffect"].s);
				pSwordDestroyPS.transform.parent = pAnimChar.transform;
				pSwordDestroyPS.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
				pSwordDestroyPS.transform.localRotation = Quaternion.identity;
				Destroy(pSwordDestroyPS, 2.0f);
				Destroy (pSwordConstPS);
			}
		}
		
		
		// Crates are checked at the same point whether or not an enemy was hit.
		Scripts.crateManager.CheckHitCrates(tPoint);
		return tFailBefore;
	}
	#endregion
	
	#region Attack and Kill
	/// <summary>
	/// Starts a fresh combo at Attack1, picks an attack voice (1–5 for one model name, 1–3
	/// otherwise) and makes every enemy wait.
	/// </summary>
	private void Attack () {
		pAttackCombo = 0;
		pAttackTime = pConstAttackDuration;
		pAnimChar.animation.Play("Attack1");
		Scripts.audioManager.PlaySFX("Character/Melee" + Random.Range(1,4));
		Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Attack" + Random.Range(1, pModel == "Lucius" ? 6 : 4));
		pAttackDirection = new Vector3(0.0f, 0.0f, 0.0f);
		if (playerData.input["Right"] > 0.1f) {
			pAttackDirection.x = 1.0f;
		} else if (playerData.input["Left"] > 0.1f) {
			pAttackDirection.x = -1.0f;
		}
		if (playerData.input["Up"] > 0.1f) {
			pAttackDirection.z = 1.0f;
		} else if (playerData.input["Down"] > 0.1f) {
			pAttackDirection.z = -1.0f;
		}
		pWeaponTrail.generatingTrail = true;
		
		foreach (EnemyBaseScript tEnemy in GameData.enemyList) {
			tEnemy.ForceToWait();
		}
	}
	
	/// <summary>
	/// Sets up a charge the same way as Attack but with no clip, sound or trail; CheckAttackInput
	/// supplies those.
	/// </summary>
	private void AttackCharge () {
		pAttackCombo = 0;
		pAttackTime = pConstAttackDuration;
		pAttackDirection = new Vector3(0.0f, 0.0f, 0.0f);
		if (playerData.input["Right"] > 0.1f) {
			pAttackDirection.x = 1.0f;
		} else if (playerData.input["Left"] > 0.1f) {
			pAttackDirection.x = -1.0f;
		}
		if (playerData.input["Up"] > 0.1f) {
			pAttackDirection.z = 1.0f;
		} else if (playerData.input["Down"] > 0.1f) {
			pAttackDirection.z = -1.0f;
		}
	}
	
	#endregion
	#region Handle Killing
	/// <summary>
	/// Counts a kill; reaching the level's KillsRequired raises the level and queues a level-up,
	/// and past the last table entry the level is clamped with progress reset and no level-up.
	/// </summary>
	public void IncreaseKillProgress() {
		GameData.killsProgress++;
		if (GameData.killsProgress >= pPlayerLevel["Level" + GameData.playerLevel].d["KillsRequired"].i) { // Level up!
			GameData.playerLevel++;
			if (GameData.playerLevel > pPlayerLevel.Count) {
				GameData.playerLevel = pPlayerLevel.Count;
				GameData.killsProgress = 0;
			} else {
				InToLevelUpMode();
				Scripts.medalsManager.UpdateMedal(7, GameData.playerLevel);
				GameData.killsProgress = 0;
				UserData.Save();
			}
		}
	}
	#endregion
	
	#region Death
	/// <summary>
	/// Ends the game: removes rage fire, plays a random death clip once, freezes the body and tells
	/// every enemy.
	/// </summary>
	private void Die()
	{
		if (pRageFireOnWeaponPS != null) {
			Destroy(pRageFireOnWeaponPS);
		}
		Scripts.audioManager.PlaySFX("Character/Death" + Random.Range(1,5));
		Scripts.levelScript.GameOver();

		pAnimChar.animation.Play("Die" + Random.Range(1, 4));
		pAnimChar.animation.wrapMode = WrapMode.Once;
		rigidbody.constraints = RigidbodyConstraints.FreezeAll;

		foreach (EnemyBaseScript tEnemy in GameData.enemyList) {
			tEnemy.PlayerWasKilled();
		}
	}
	#endregion
	
	#region Object Functions
	/// <summary>
	/// Clears score and kills and resets both equipment names to the current level's defaults.
	/// </summary>
	public void ResetPlayer () {
		GameData.player.score = 0;
		GameData.player.kills = 0;
		string tRightEquip =    pPlayerLevel["Level" + GameData.playerLevel].d["RightEquip"].s;
		string tLeftEquip =    pPlayerLevel["Level" + GameData.playerLevel].d["LeftEquip"].s;
		GameData.rightHandEquip = tRightEquip;
		GameData.leftHandEquip = tLeftEquip;
	}
	
	private void OnDestroy() {
		playerData.playerScript = null;
	}
	#endregion
	
	#region Game State functions
	/// <summary>
	/// Detaches from the menu dummy and starts the walk between the intro markers.
	/// </summary>
	public void IntoIntroState()
	{
		state = State.INTRO;
		transform.parent = null;
		pAnimChar.animation.Play("Run");
		ShowPlayer();
	}
	
	/// <summary>
	/// Skips the intro and places the player at its end marker.
	/// </summary>
	public void IntoGameState()
	{
		state = State.IDLE;
		
		transform.parent = null;
		transform.position = pCharacterAnimation2.position;
		
		pAnimChar.animation.CrossFade("Idle" + Random.Range(1, 4), 0.2f);
		
		ShowPlayer();
		
		if(Data.platform != "PC") ActivateEasyJoystick(); //reset easy joystick
	}
	
	/// <summary>
	/// Hides the body, equipment and shadow; the null checks cover equipment not yet created.
	/// </summary>
	public void HidePlayer()
	{
		pMeshRenderer.enabled = false; 	
		if (pRightHandEquip != null) {
			pRightHandEquip.renderer.enabled = false;
		}
		if (pLeftHandEquip != null) {
			pLeftHandEquip.renderer.enabled = false;
		}
		if (pShadow != null) {
			pShadow.renderer.enabled = false;
		}
	}
	
	public void ShowPlayer()
	{
		pMeshRenderer.enabled = true;
		if (pRightHandEquip != null) {
			pRightHandEquip.renderer.enabled = true;
		}
		if (pLeftHandEquip != null) {
			pLeftHandEquip.renderer.enabled = true;
		}
		if (pShadow != null) {
			pShadow.renderer.enabled = true;
		}
	}
	#endregion

	#region Easy Joystick

	/// <summary>
	/// Finds the joystick by name once and starts it disabled on every platform.
	/// </summary>
	private void SetEasyJoystick(){
		if(easyJoystick == null){
			easyJoystick = GameObject.Find("Joystick").GetComponent<EasyJoystick>();
		}
		easyJoystick.enabled = false; //disable easy joystick
		easyJoystick.enable = false;
		easyJoystick.gameObject.SetActive(false); //disable easy joystick
	}	
	
	/// <summary>
	/// Only on non-PC: clears the touch and releases both on-screen buttons so held input does not
	/// carry over.
	/// </summary>
	public void DeactivateEasyJoystick()
	{
		if(easyJoystick!=null){
			if(Data.platform != "PC"){
				easyJoystick.JoystickTouch = new Vector2(0f,0f);
				easyJoystick.enabled = false; //disable easy joystick
				easyJoystick.enable = false;
				easyJoystick.gameObject.SetActive(false); //disable easy joystick
				Scripts.interfaceScript.ReleaseButton("AttackButton");	
				Scripts.interfaceScript.ReleaseButton("DefendButton");	
			}
			
		}
	}
	
	/// <summary>
	/// Only re-enabled on non-PC inside the "Level" scene.
	/// </summary>
	public void ActivateEasyJoystick()
	{
		if(easyJoystick!=null){
			if(Data.platform != "PC" && Data.scene == "Level"){
				easyJoystick.gameObject.SetActive(true); //activate easyjoystick
				easyJoystick.enabled = true; //activate easyjoystick
				easyJoystick.enable = true;
				easyJoystick.JoystickTouch = new Vector2(0f,0f);
			}
		}
	}
	
	private void ResetControls(){
	}
	
	#endregion
	
	#region Data for other objects
	
	// Activate enemy wait so they don't pass the player
	private void SetAllEnemiesOverride()
	{
		foreach (EnemyBaseScript tEnemy in GameData.enemyList) {
			tEnemy.OverrideState();
		}
	}
	
	/// <summary>
	/// Counterpart of SetAllEnemiesOverride, run when the equip states end.
	/// </summary>
	private void ReturnAllEnemiesToOldState()
	{
		foreach (EnemyBaseScript tEnemy in GameData.enemyList) {
			tEnemy.ReturnToOldState();
		}
	}
	
	/// <summary>
	/// Calls each of the three spawners found in Initialize.
	/// </summary>
	private void PauseAllSpawners()
	{
		Debug.Log("Pause all spawners");
		pSpawnerA.GetComponent<SpawnerScript>().ForceToPausedState();
		pSpawnerB.GetComponent<SpawnerScript>().ForceToPausedState();
		pSpawnerC.GetComponent<SpawnerScript>().ForceToPausedState();
	}
	
	private void UnpauseAllSpawners()
	{
		Debug.Log("Unpause all spawners");
		pSpawnerA.GetComponent<SpawnerScript>().ForceToActiveState();
		pSpawnerB.GetComponent<SpawnerScript>().ForceToActiveState();
		pSpawnerC.GetComponent<SpawnerScript>().ForceToActiveState();
	}

	/// <summary>
	/// Going through .material gives the renderer its own copy, so later sharedMaterial changes
	/// affect only this player.
	/// </summary>
	public void GoreOff() {
		if (Data.platform == "PC") {
			pMeshRenderer.material.shader = Shader.Find("ZennodorShaders/PlayerCharacterSurf");
			pMeshRenderer.material.SetColor("_MainColor", Color.grey);
		} else {
			pMeshRenderer.material.shader = Shader.Find("ZennodorShaders/UnlitNoBlood");
			pMeshRenderer.material.SetColor("_MainColor", Color.white);
		}
	}

	public void GoreOn() {
		if (Data.platform == "PC") {
			pMeshRenderer.material.shader = Shader.Find("ZennodorShaders/PlayerCharacterSurfBlood");
			pMeshRenderer.material.SetColor("_MainColor", Color.grey);
		} else {
			pMeshRenderer.material.shader = Shader.Find("ZennodorShaders/UnlitBlood");
			pMeshRenderer.material.SetColor("_MainColor", Color.white);
		}
	}
	#endregion
}
