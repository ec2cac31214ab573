/*
 * Runs one arena enemy as a state machine that ties animation, physics and hit handling together.
 * Initialize reads the enemy's stats from the shared data table and builds its collider,
 * rigidbody, material copy, equipment and effects, then calls the subclass hook; it must run
 * before the first Update, which uses all of these. Each frame Update moves pState through intro,
 * greet, idle, run, pre-attack, attack, hit, recover, on-fire and dead. FixedUpdate sets the
 * rigidbody velocity to suit that state, and LateUpdate hides severed limbs. Damage enters through
 * AttemptHit, which mostly lowers health and sets pGotHit; the current state's branch in the next
 * Update then plays a hit reaction or calls Die or BurnByFire.
 */
using System.Collections.Generic;
using UnityEngine;

public class EnemyBaseScript : MonoBehaviour
{
	/// <summary>
	/// States read by Update and FixedUpdate. OVERRIDE and FINISH are entered only through
	/// OverrideState and PlayerWasKilled. SPECIFIC does nothing in Update's switch; its behaviour
	/// comes from UpdateSpecific and FixedUpdateSpecific.
	/// </summary>
	public enum State
	{
		OVERRIDE = 0,
		INTRO = 1,
		GREET = 2,
		IDLE = 3,
		RUN = 4,
		PREATTACK = 5,
		ATTACK = 6,
		HIT = 7,
		RECOVER = 8,
		SPECIFIC = 9,
		ONFIRE = 10,
		DEAD = 11,
		FINISH = 12
	}

	/// <summary>
	/// Seconds before detached equipment and gib objects are destroyed.
	/// </summary>
	private const float LIMB_REMOVAL_TIME = 10f;

	/// <summary>
	/// The enemy type's entry under Data.Shared["Enemies"]. Initialize reads it by key and expects
	/// every key it asks for to be present.
	/// </summary>
	private Dictionary<string, DicEntry> pProps;

	public GameObject moveToObject;

	public string materialName;

	protected GameObject pAnimChar;

	protected string pModel = string.Empty;

	protected string pType = string.Empty;

	/// <summary>
	/// Attack1 clip length plus 0.15 s; each swing's countdown in ATTACK starts from this value.
	/// </summary>
	private float pConstAttackDuration;

	/// <summary>
	/// Update turns any value above 1 into a one-frame pAttack pulse and zeroes the timer; this
	/// class only ever resets it.
	/// </summary>
	protected float pAttackActionTimer;

	protected float pAttackTime;

	/// <summary>
	/// Wind-up countdown for PREATTACK: 0.5 when entered from IDLE, 1 from RUN, or 0 when the
	/// default Attack1Hold crossfade is used.
	/// </summary>
	private float pPreAttackTime = 0.5f;

	/// <summary>
	/// HitBackwards clip length minus 0.1 s; AttemptHit copies it into pHitTime, and that value is
	/// how long HIT lasts.
	/// </summary>
	private float pConstHitDuration;

	public float health = 1f;

	public int score = 10;

	public float moveSpeed = 2f;

	public float attackSpeed = 1f;

	public float maxHealth = 1f;

	protected float pWaitTime = 1f;

	/// <summary>
	/// Countdown shared by HIT (pConstHitDuration), RECOVER (3 s after HIT) and the wait that
	/// ForceToWait sets.
	/// </summary>
	private float pHitTime;

	/// <summary>
	/// Set to 0.23 on every hit, then counted down in Update and written to the material's _Hit
	/// float.
	/// </summary>
	private float pShaderHitTime;

	protected int pAttackCombo;

	/// <summary>
	/// Raised by AttemptHit and cleared by whichever state branch of Update handles it next.
	/// </summary>
	protected bool pGotHit;

	/// <summary>
	/// For models other than Trex, Update clears this flag every frame, so it lasts only until this
	/// enemy's next Update.
	/// </summary>
	public bool hitByShockwave;

	/// <summary>
	/// Trex only: while positive, hitByShockwave is kept set; AttemptHit sets it to 0.3 s.
	/// </summary>
	private float pHitByShockwaveTime = -1f;

	/// <summary>
	/// Set when a rage strike brings health to zero. It sends the enemy to ONFIRE instead of DEAD,
	/// and Die then skips the death sound and the slow motion.
	/// </summary>
	protected bool pDeathByRage;

	private GameObject pRageFireOnCharPS;

	/// <summary>
	/// Seconds spent burning in ONFIRE before Die is called.
	/// </summary>
	private float pOnFireTime = 2f;

	protected bool pAttack;

	/// <summary>
	/// Set when CheckHits returns true during a swing. It slows the attack countdown to 40 % and
	/// holds pAttackActionTimer at zero.
	/// </summary>
	protected bool pInAttackFailing;

	/// <summary>
	/// While true, FixedUpdate pushes the enemy back during HIT and the start of DEAD.
	/// </summary>
	protected bool pMoveHitBackwards;

	/// <summary>
	/// Flipped on every hit reaction so HitBackwards and HitBackwardsCombo1 take turns.
	/// </summary>
	protected bool pAlternateHitBackwardsAnim;

	protected GameObject pRightHandEquip;

	protected GameObject pLeftHandEquip;

	private GameObject pWalkBlood;

	private ParticleSystem pRunDustPS;

	/// <summary>
	/// Shared by INTRO and GREET; reset to zero when INTRO hands over to GREET.
	/// </summary>
	private float pIntroTime;

	public State pState = State.IDLE;

	/// <summary>
	/// Written by OverrideState. ReturnToOldState does not read it; it resumes in IDLE.
	/// </summary>
	public State oldState = State.IDLE;

	/// <summary>
	/// Taunt1 clip length plus 0.3 s; GREET lasts this long.
	/// </summary>
	private float pConstTauntTime;

	public Vector3 introFromPosition = new Vector3(0f, 0f, 0f);

	public Vector3 introToPosition = new Vector3(0f, 0f, 0f);

	/// <summary>
	/// Countdown between footstep camera shakes for heavy models, refilled from pConstShakeDelay.
	/// </summary>
	private float pShakeInterval;

	private float pConstShakeDelay = 0.5f;

	private bool pStepRight;

	/// <summary>
	/// Runs down only in DEAD. Above 4.4 the corpse is still pushed, below 1 its collider is off,
	/// and at zero the object is destroyed.
	/// </summary>
	private float pDeadTimer = 5f;

	/// <summary>
	/// Bones whose limbs were gibbed; LateUpdate scales them to zero each frame.
	/// </summary>
	private List<Transform> pLimbScaleBones;

	protected Material pCharMaterial;

	/// <summary>
	/// These three clip names are empty by default. Initialize plays pRunAnim straight after
	/// InitSpecific, so subclasses set them there.
	/// </summary>
	protected string pIdleAnim = string.Empty;

	protected string pRunAnim = string.Empty;

	protected string pAttackAnim = string.Empty;

	/// <summary>
	/// Suffix appended to blood and gut effect prefab names; it becomes "Low" on any platform other
	/// than "PC".
	/// </summary>
	private string effectsLow = string.Empty;

	/// <summary>
	/// Subclass hook called near the end of Initialize, after the shared setup and before the run
	/// animation starts.
	/// </summary>
	protected virtual void InitSpecific()
	{
	}

	protected virtual void UpdateSpecific()
	{
	}

	protected virtual void ForceSpecificStateToNone()
	{
	}

	protected virtual void FixedUpdateSpecific()
	{
	}

	/// <summary>
	/// Returning true sends an attack pulse into SPECIFIC instead of the shared PREATTACK and
	/// ATTACK sequence.
	/// </summary>
	protected virtual bool AttackSpecific()
	{
		return false;
	}

	/// <summary>
	/// When false, Attack1Hold plays and the wind-up is set to zero, so the swing starts on the
	/// next frame. When true, PREATTACK also starts the swing at once because it checks this again.
	/// </summary>
	protected virtual bool OverridePreAttack()
	{
		return false;
	}

	/// <summary>
	/// Returning true makes IDLE and RUN ignore the attack pulse.
	/// </summary>
	protected virtual bool OverrideDontAttack()
	{
		return false;
	}

	/// <summary>
	/// Only a true result counts. For a hit that is neither a rage strike nor a shockwave, it
	/// blocks the damage and shows sparks on pLeftHandEquip, so it needs left-hand equipment.
	/// </summary>
	protected virtual bool? GotHitSpecific()
	{
		return null;
	}

	/// <summary>
	/// Returning true makes ForceToIntroState enter SPECIFIC instead of the walk-in.
	/// </summary>
	protected virtual bool IntroSpecific()
	{
		return false;
	}

	/// <summary>
	/// Called only when the enemy survives the damage. "NoSpecific" and "Hit" both show blood; any
	/// other result shows sparks and returns before the flesh sounds and the blood rise.
	/// </summary>
	protected virtual string AttemptHitSpecific()
	{
		return "NoSpecific";
	}

	protected virtual void DieSpecific()
	{
	}

	public void Initialize(string anEnemyType)
	{
		pType = anEnemyType;
		// Nested DicEntry dictionaries are reached through .d, and values through .s, .f and .i.
		pProps = Data.Shared["Enemies"].d[anEnemyType].d;
		pModel = pProps["Model"].s;
		health = pProps["Health"].f;
		maxHealth = health;
		score = pProps["Score"].i;
		moveSpeed = pProps["MoveSpeed"].f;
		attackSpeed = pProps["AttackSpeed"].f;
		materialName = pProps["Material"].s;
		pWaitTime = pProps["Wait"].f;
		moveToObject = GameData.player.playerScript.gameObject;
		gameObject.layer = GameData.enemyLayer;
		// Collider centred one unit above the pivot, with its radius taken from the data.
		SphereCollider tSphereCollider = gameObject.AddComponent<SphereCollider>();
		tSphereCollider.radius = pProps["CollisionRadius"].f;
		tSphereCollider.center = new Vector3(0f, 1f, 0f);
		Rigidbody tRigidbody = gameObject.AddComponent<Rigidbody>();
		// Y position and rotation are frozen, so physics moves the enemy only across the floor;
		// code sets its facing.
		tRigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
		pAnimChar = gameObject;
		// Clips loop until Die switches to WrapMode.Once.
		pAnimChar.animation.wrapMode = WrapMode.Loop;
		pAnimChar.transform.localScale = new Vector3(pProps["Size"].f, pProps["Size"].f, pProps["Size"].f);
		// A material copy for each enemy, so the _Hit, _Height and HitColor values set later
		// affect only this enemy.
		pCharMaterial = Object.Instantiate(Loader.LoadMaterial("Shared", "Enemies/" + materialName)) as Material;
		pAnimChar.transform.Find(pModel).renderer.sharedMaterial = pCharMaterial;
		pConstTauntTime = pAnimChar.animation["Taunt1"].length + 0.3f;
		pConstHitDuration = pAnimChar.animation["HitBackwards"].length - 0.1f;
		// Bone paths are built from the model name, so every rig must follow the "<Model>_BIP ..."
		// hierarchy; GibPart uses the same paths.
		Transform tNeck = pAnimChar.transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck");
		// "None" in the data means there is no weapon in that hand.
		if (pProps["RightHandEquip"].s != "None")
		{
			pRightHandEquip = Loader.LoadGameObject("Shared", "Weapons/" + pProps["RightHandEquip"].s);
			Transform tRightHand = tNeck.Find(pModel + "_BIP R Clavicle/" + pModel + "_BIP R UpperArm/" + pModel + "_BIP R Forearm/" + pModel + "_BIP R Hand");
			pRightHandEquip.transform.parent = tRightHand;
			pRightHandEquip.transform.localPosition = Vector3.zero;
			pRightHandEquip.transform.localRotation = Quaternion.identity;
		}
		if (pProps["LeftHandEquip"].s != "None")
		{
			pLeftHandEquip = Loader.LoadGameObject("Shared", "Weapons/" + pProps["LeftHandEquip"].s);
			Transform tLeftHand = tNeck.Find(pModel + "_BIP L Clavicle/" + pModel + "_BIP L UpperArm/" + pModel + "_BIP L Forearm/" + pModel + "_BIP L Hand");
			pLeftHandEquip.transform.parent = tLeftHand;
			pLeftHandEquip.transform.localPosition = Vector3.zero;
			pLeftHandEquip.transform.localRotation = Quaternion.identity;
		}
		// The dust system keeps playing with zero emission; RUN sets its rate from the speed.
		GameObject tDirtDust = Loader.LoadGameObject("Shared", "Effects/DirtDust");
		tDirtDust.transform.parent = pAnimChar.transform;
		tDirtDust.transform.localPosition = new Vector3(0f, 0.2f, 0f);
		tDirtDust.transform.localRotation = Quaternion.identity;
		pRunDustPS = tDirtDust.GetComponent<ParticleSystem>();
		pRunDustPS.emissionRate = 0f;
		pRunDustPS.Play();
		GameObject tShadow = Loader.LoadGameObject("Shared", "Misc/ShadowBlob_Prefab");
		tShadow.transform.parent = transform;
		tShadow.transform.localPosition = new Vector3(0f, 0.02f, 0f);
		tShadow.transform.localRotation = Quaternion.Euler(-90f, 0f, 0f);
		tShadow.transform.localScale = Vector3.one * 0.7f;
		if (pModel == "Trex")
		{
			tShadow.transform.localScale = new Vector3(2f, 2f, 2f);
		}
		// Registered here and removed in the DEAD branch just before destruction.
		GameData.enemyList.Add(this);
		InitSpecific();
		pConstAttackDuration = pAnimChar.animation["Attack1"].length + 0.15f;
		pAnimChar.animation.Play(pRunAnim);
		// Update rewrites this object's local position every frame from the arena blood level.
		pWalkBlood = Loader.LoadGameObject("Shared", "Effects/WalkBlood");
		pWalkBlood.transform.parent = transform;
		pWalkBlood.transform.position = new Vector3(0f, 0.1f, 0f);
		pCharMaterial.SetColor("HitColor", Color.white);
		if (Data.noGore)
		{
			GoreOff();
		}
		else
		{
			GoreOn();
		}
		if (Data.platform != "PC")
		{
			effectsLow = "Low";
		}
	}

	/// <summary>
	/// Per-frame state machine; each branch reads pGotHit first, so damage takes priority over
	/// movement and attacks.
	/// </summary>
	private void Update()
	{
		// Example: a blood level of 1.2 puts the walk blood at local y 0.3. At 1 or below, or with
		// gore off, it is hidden 20 units below the floor.
		if (Scripts.arenaBloodManager.pBloodLevel > 1f && !Data.noGore)
		{
			pWalkBlood.transform.localPosition = new Vector3(0f, Scripts.arenaBloodManager.pBloodLevel - 0.9f, 0f);
		}
		else
		{
			pWalkBlood.transform.localPosition = new Vector3(0f, -20f, 0f);
		}
		// Once the value drops below -0.05 updates stop, so the shader keeps the last value
		// written, just under -0.05.
		if (pShaderHitTime >= -0.05f)
		{
			pShaderHitTime -= Time.deltaTime;
			pCharMaterial.SetFloat("_Hit", pShaderHitTime);
		}
		if (pAttackActionTimer > 1f)
		{
			pAttackActionTimer = 0f;
			pAttack = true;
		}
		else
		{
			pAttack = false;
		}
		// Other models lose hitByShockwave here every frame; a Trex keeps it while its 0.3 s
		// window runs.
		if (pHitByShockwaveTime > 0f && hitByShockwave && pModel == "Trex")
		{
			pHitByShockwaveTime -= Time.deltaTime;
		}
		else
		{
			hitByShockwave = false;
		}
		switch (pState)
		{
		case State.INTRO:
			// pIntroTime grows at 0.3 per second and the lerp uses twice that value, so the
			// walk-in reaches introToPosition when pIntroTime reaches 0.5, about 1.67 s in.
			pIntroTime += Time.deltaTime * 0.3f;
			if (pIntroTime > 0.5f)
			{
				pIntroTime = 0f;
				pAnimChar.animation.CrossFade("IdleGreet", 0.1f);
				string tGreetSound = Data.Shared["Enemies"].d[pType].d["GreetSound"].s;
				if (tGreetSound != "None")
				{
					Scripts.audioManager.PlaySFX(tGreetSound);
				}
				pState = State.GREET;
			}
			else
			{
				transform.position = Vector3.Lerp(introFromPosition, introToPosition, pIntroTime + pIntroTime);
				// Facing the target and then turning 180° matches CheckHits striking at local -Z:
				// the enemy's front is its local -Z axis.
				transform.LookAt(new Vector3(introToPosition.x, transform.position.y, introToPosition.z));
				transform.Rotate(new Vector3(0f, 180f, 0f));
			}
			break;
		case State.GREET:
			pIntroTime += Time.deltaTime;
			if (pIntroTime > pConstTauntTime)
			{
				pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
				pState = State.IDLE;
			}
			break;
		case State.IDLE:
			// Hit reaction pattern shared by every active state: at zero health it burns after a
			// rage strike, otherwise it dies; a survivor plays one of two alternating hit clips
			// and enters HIT.
			if (pGotHit)
			{
				Debug.Log("GotHitDuringIdleState");
				pGotHit = false;
				pMoveHitBackwards = true;
				if (health <= 0f)
				{
					if (pDeathByRage)
					{
						BurnByFire();
						pState = State.ONFIRE;
						// This break leaves the whole switch, so Die is not called; ONFIRE calls
						// it later.
						break;
					}
					Die();
					pState = State.DEAD;
				}
				else
				{
					pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
					if (pAlternateHitBackwardsAnim)
					{
						pAnimChar.animation.Play("HitBackwards");
					}
					else
					{
						pAnimChar.animation.Play("HitBackwardsCombo1");
					}
					pState = State.HIT;
				}
			}
			else if (pAttack && !OverrideDontAttack())
			{
				if (!AttackSpecific())
				{
					pPreAttackTime = 0.5f;
					if (!OverridePreAttack())
					{
						pAnimChar.animation.CrossFade("Attack1Hold", 0.1f);
						pPreAttackTime = 0f;
					}
					pState = State.PREATTACK;
				}
				else
				{
					pState = State.SPECIFIC;
				}
			}
			else if (rigidbody.velocity.sqrMagnitude > 0.5f)
			{
				pAnimChar.animation.CrossFade(pRunAnim, 0.2f);
				pState = State.RUN;
			}
			break;
		case State.RUN:
			if (pGotHit)
			{
				pGotHit = false;
				pRunDustPS.emissionRate = 0f;
				pMoveHitBackwards = true;
				if (health <= 0f)
				{
					if (pDeathByRage)
					{
						BurnByFire();
						pState = State.ONFIRE;
						break;
					}
					Die();
					pState = State.DEAD;
				}
				else
				{
					pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
					if (pAlternateHitBackwardsAnim)
					{
						pAnimChar.animation.Play("HitBackwards");
					}
					else
					{
						pAnimChar.animation.Play("HitBackwardsCombo1");
					}
					pState = State.HIT;
				}
			}
			else if (pAttack && !OverrideDontAttack())
			{
				if (!AttackSpecific())
				{
					pPreAttackTime = 1f;
					if (!OverridePreAttack())
					{
						pAnimChar.animation.CrossFade("Attack1Hold", 0.1f);
						pPreAttackTime = 0f;
					}
					pState = State.PREATTACK;
				}
				else
				{
					pState = State.SPECIFIC;
				}
			}
			else
			{
				// Because of the short-circuit, the shake countdown decreases only for these three
				// models. It fires every 0.5 s with a shake and alternating step sounds.
				if ((pModel == "Porcius" || pModel == "Brutus" || pModel == "Trex") && (pShakeInterval -= Time.deltaTime) < 0f)
				{
					pShakeInterval = pConstShakeDelay;
					Scripts.cameraScript.ShakeCamera(0.2f);
					if (pStepRight)
					{
						Scripts.audioManager.PlaySFX("Character/StepRight");
						pStepRight = false;
					}
					else
					{
						Scripts.audioManager.PlaySFX("Character/StepLeft");
						pStepRight = true;
					}
				}
				if (rigidbody.velocity.sqrMagnitude <= 0.5f)
				{
					pRunDustPS.emissionRate = 0f;
					pAnimChar.animation.CrossFade(pIdleAnim, 0.2f);
					pState = State.IDLE;
				}
				else
				{
					// Dust emission equals the squared speed; at speed 2 that is 4 particles per
					// second.
					pRunDustPS.emissionRate = rigidbody.velocity.sqrMagnitude;
				}
			}
			break;
		case State.PREATTACK:
			if (pGotHit)
			{
				pGotHit = false;
				pMoveHitBackwards = true;
				pInAttackFailing = false;
				if (health <= 0f)
				{
					if (pDeathByRage)
					{
						BurnByFire();
						pState = State.ONFIRE;
					}
					else
					{
						Die();
						pState = State.DEAD;
					}
				}
				else
				{
					pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
					if (pAlternateHitBackwardsAnim)
					{
						pAnimChar.animation.Play("HitBackwards");
					}
					else
					{
						pAnimChar.animation.Play("HitBackwardsCombo1");
					}
					pState = State.HIT;
				}
			}
			else
			{
				pPreAttackTime -= Time.deltaTime;
				if (pPreAttackTime < 0f || OverridePreAttack())
				{
					// The integer form of Random.Range excludes its maximum, so this picks sounds
					// 1 to 3.
					Scripts.audioManager.PlaySFX("Character/Melee" + Random.Range(1, 4));
					Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Attack" + Random.Range(1, 4));
					pRunDustPS.emissionRate = 0f;
					pAttackCombo = 0;
					pAttackTime = pConstAttackDuration;
					pAnimChar.animation.Play(pAttackAnim);
					pState = State.ATTACK;
				}
			}
			break;
		case State.ATTACK:
			if (pGotHit)
			{
				pGotHit = false;
				pMoveHitBackwards = true;
				pInAttackFailing = false;
				if (health <= 0f)
				{
					if (pDeathByRage)
					{
						BurnByFire();
						pState = State.ONFIRE;
					}
					else
					{
						Die();
						pState = State.DEAD;
					}
				}
				else
				{
					pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
					if (pAlternateHitBackwardsAnim)
					{
						pAnimChar.animation.Play("HitBackwards");
					}
					else
					{
						pAnimChar.animation.Play("HitBackwardsCombo1");
					}
					pState = State.HIT;
				}
			}
			else
			{
				// The countdown runs at 1.6× speed, or 0.64× while failing. Example: a 1.0 s
				// Attack1 gives 1.15, which normally takes about 0.72 s to run out.
				float tPreviousAttackTime = pAttackTime;
				if (pInAttackFailing)
				{
					pAttackActionTimer = 0f;
					pAttackTime -= Time.deltaTime * 0.4f * 1.6f;
				}
				else
				{
					pAttackTime -= Time.deltaTime * 1.6f;
				}
				// Checking whether the countdown crossed 0.7 this frame makes the hit test run
				// once per swing. In the example above that is 0.45 units in, about 0.28 s.
				if (pAttackTime < 0.7f && 0.7f <= tPreviousAttackTime && CheckHits())
				{
					pAttackActionTimer = 0f;
					Scripts.audioManager.PlaySFX("Character/Enemy/HitShield" + Random.Range(1, 4));
					pAnimChar.animation.CrossFade("AttackFail", 0.1f);
					pInAttackFailing = true;
				}
				if (pAttackTime < 0f)
				{
					pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
					pAttackActionTimer = 0f;
					pInAttackFailing = false;
					pState = State.IDLE;
				}
				else if (pAttackTime < 0.2f && pAttack)
				{
					pAttackTime = pConstAttackDuration;
					pAttackCombo = (pAttackCombo + 1) % 3;
					switch (pAttackCombo)
					{
					case 0:
						pAnimChar.animation.Play(pAttackAnim);
						break;
					case 1:
						pAnimChar.animation.Play(pAttackAnim);
						break;
					case 2:
						pAnimChar.animation.Play(pAttackAnim);
						break;
					}
				}
			}
			break;
		case State.HIT:
			if (pGotHit)
			{
				pGotHit = false;
				pMoveHitBackwards = true;
				pInAttackFailing = false;
				if (health <= 0f)
				{
					if (pDeathByRage)
					{
						BurnByFire();
						pState = State.ONFIRE;
					}
					else
					{
						Die();
						pState = State.DEAD;
					}
				}
				else if (pModel != "Trex")
				{
					pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
					if (pAlternateHitBackwardsAnim)
					{
						pAnimChar.animation.Play("HitBackwards");
					}
					else
					{
						pAnimChar.animation.Play("HitBackwardsCombo1");
					}
				}
				else
				{
					pMoveHitBackwards = false;
				}
			}
			else
			{
				// When HIT ends, RECOVER holds the idle pose for 3 s before the enemy can act
				// again.
				pHitTime -= Time.deltaTime;
				if (pHitTime <= 0f)
				{
					hitByShockwave = false;
					pMoveHitBackwards = false;
					pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
					pHitTime = 3f;
					pState = State.RECOVER;
				}
			}
			break;
		case State.RECOVER:
			if (pGotHit)
			{
				pGotHit = false;
				pMoveHitBackwards = true;
				if (health <= 0f)
				{
					if (pDeathByRage)
					{
						BurnByFire();
						pState = State.ONFIRE;
					}
					else
					{
						Die();
						pState = State.DEAD;
					}
				}
				else
				{
					pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
					if (pAlternateHitBackwardsAnim)
					{
						pAnimChar.animation.Play("HitBackwards");
					}
					else
					{
						pAnimChar.animation.Play("HitBackwardsCombo1");
					}
					pState = State.HIT;
				}
			}
			else
			{
				pHitTime -= Time.deltaTime;
				if (pHitTime <= 0f)
				{
					pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
					pState = State.IDLE;
				}
			}
			break;
		case State.SPECIFIC:
			break;
		// Burns for pOnFireTime seconds, then stops the flames' emission and dies as a normal
		// death would.
		case State.ONFIRE:
			pOnFireTime -= Time.deltaTime;
			if (pOnFireTime <= 0f)
			{
				pRageFireOnCharPS.GetComponent<ParticleSystem>().enableEmission = false;
				Die();
				pState = State.DEAD;
			}
			break;
		case State.DEAD:
			// While the timer is 1 or more, the corpse is kept from sinking below the floor; below
			// 1 its collider is turned off so it can fall through.
			if (pDeadTimer > 0f)
			{
				pDeadTimer -= Time.deltaTime;
				if (pDeadTimer < 1f)
				{
					collider.enabled = false;
				}
				else if (transform.position.y < 0f)
				{
					transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
				}
			}
			else
			{
				// Destroy is deferred until the end of the frame, so gameObject.name can still be
				// read in the log line.
				GameData.enemyList.Remove(this);
				Object.Destroy(gameObject);
				Debug.Log(gameObject.name + " Destroyed. " + GameData.enemyList.Count + " Enemies left.");
			}
			break;
		case State.FINISH:
			break;
		}
		// Runs in every state, including OVERRIDE, FINISH and DEAD.
		UpdateSpecific();
	}

	/// <summary>
	/// Runs after animation has posed the bones, so zero scale hides gibbed limbs even though the
	/// clips keep animating them.
	/// </summary>
	private void LateUpdate()
	{
		if (pLimbScaleBones != null)
		{
			foreach (Transform pLimbScaleBone in pLimbScaleBones)
			{
				pLimbScaleBone.localScale = Vector3.zero;
			}
		}
	}

	private void FixedUpdate()
	{
		// OVERRIDE skips all physics handling.
		if (pState == State.OVERRIDE)
		{
			return;
		}
		// A dead body is left out of this clamp, because AttemptHit unfreezes Y on the killing
		// blow so the body can be launched.
		if (pState != State.DEAD && transform.position.y <= 0f)
		{
			transform.position = new Vector3(transform.position.x, 0f, transform.position.z);
		}
		if (pState == State.DEAD)
		{
			// Damps a dead body's velocity by 3 % each physics step.
			rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, Vector3.zero, 0.03f);
		}
		if (pState == State.FINISH)
		{
			return;
		}
		if (pState == State.DEAD || pState == State.HIT)
		{
			if (!pMoveHitBackwards)
			{
				return;
			}
			// pDeadTimer changes only in DEAD, so in HIT it is still 5 and pushback always
			// applies. A dead enemy is pushed only during its first 0.6 s.
			if (pDeadTimer > 4.4f)
			{
				// In rage mode the enemy is shoved away from the player at speed 2. A dead enemy
				// keeps its launch velocity, a Trex is not pushed, and others slide back along the
				// player's facing.
				if (GameData.player.playerScript.InRageMode())
				{
					rigidbody.velocity = (transform.position - GameData.player.playerScript.transform.position).normalized * 2f;
					return;
				}
				if (health <= 0f)
				{
					return;
				}
				if (pModel == "Trex")
				{
					return;
				}
				rigidbody.velocity = GameData.player.playerScript.transform.TransformDirection(Vector3.forward) * -2f;
			}
			else
			{
				// These constraints replace the existing ones and still freeze rotation; Y stays
				// free so the body can drop.
				rigidbody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
			}
			return;
		}
		if (pState == State.ONFIRE)
		{
			rigidbody.velocity = Vector3.zero;
			return;
		}
		// Movement in IDLE, RUN and SPECIFIC is left entirely to the subclass.
		if (pState == State.IDLE || pState == State.RUN || pState == State.SPECIFIC)
		{
			FixedUpdateSpecific();
			return;
		}
		// In the remaining states (PREATTACK, ATTACK, RECOVER, and INTRO and GREET without
		// turning) the enemy turns its -Z front toward the player and coasts to a stop at 10 % per
		// step.
		if (pModel != "Trex" && pState != State.INTRO && pState != State.GREET)
		{
			UnitFunctions.MatchRotationToVector(gameObject, transform.position - moveToObject.transform.position);
		}
		if (health > 0f)
		{
			rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, Vector3.zero, 0.1f);
		}
	}

	public void ForceToIntroState()
	{
		if (IntroSpecific())
		{
			pState = State.SPECIFIC;
			return;
		}
		pAnimChar.animation.Play(pRunAnim);
		pState = State.INTRO;
	}

	public void ForceToIdleState()
	{
		pState = State.IDLE;
	}

	public void ForceToWait()
	{
		// Only melee types that are not dead or burning are affected, and only at 4 to 8 units
		// from the player. Example: Wait 1 holds RECOVER for 1 to 2.5 s.
		if (pState != State.DEAD && pState != State.ONFIRE && pType != "Archer" && pType != "Thrower" && pType != "Kamikaze" && pType != "Trex")
		{
			float tPlayerDistance = Vector3.Distance(transform.position, Scripts.playerScript.transform.position);
			if (tPlayerDistance >= 4f && tPlayerDistance <= 8f)
			{
				pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
				pHitTime = pWaitTime + Random.Range(0f, 1.5f);
				pState = State.RECOVER;
			}
		}
	}

	public void OverrideState()
	{
		// Stores the state, shows idle and freezes the body completely until ReturnToOldState.
		if (pState != State.DEAD && pState != State.ONFIRE)
		{
			oldState = pState;
			pState = State.OVERRIDE;
			pAnimChar.animation.CrossFade(pIdleAnim, 0.2f);
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		}
	}

	public void ReturnToOldState()
	{
		if (pState != State.DEAD && pState != State.ONFIRE)
		{
			// Restores the constraints that Initialize set.
			rigidbody.constraints = RigidbodyConstraints.None;
			rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
			pState = State.IDLE;
			ForceSpecificStateToNone();
		}
	}

	/// <summary>
	/// Returns true only when GotHitSpecific blocks the blow, and false in every other case. An
	/// enemy already at zero health ignores the hit.
	/// </summary>
	public bool AttemptHit(bool aRageStrike, int anAttackCombo, float aDamage)
	{
		if (health <= 0f)
		{
			return false;
		}
		pShaderHitTime = 0.23f;
		if (!aRageStrike)
		{
			if (GotHitSpecific() == true && !hitByShockwave)
			{
				GameObject tSparks = Loader.LoadGameObject("Shared", "Effects/SparksHit");
				tSparks.transform.parent = pLeftHandEquip.transform;
				tSparks.transform.localPosition = new Vector3(0f, 0f, 0.2f);
				tSparks.transform.localRotation = Quaternion.identity;
				Object.Destroy(tSparks, tSparks.GetComponent<ParticleSystem>().duration);
				Scripts.audioManager.PlaySFX("Character/HitMetal" + Random.Range(1, 4));
				return true;
			}
		}
		// Resets the pulse timer so a hit delays the next attack; a Trex keeps its timer.
		if (pModel != "Trex")
		{
			pAttackActionTimer = 0f;
		}
		health -= aDamage;
		if (health <= 0f)
		{
			// Launch direction depends on the combo, and a shockwave doubles it. tFromPlayer is
			// not normalized. Example: combo 0 at 1.5 units gives (3 horizontal + 1 up) × 4 = 12
			// horizontal and 4 up. Combos outside 0 to 4 give no launch.
			float tLaunchStrength = 4f;
			if (hitByShockwave)
			{
				tLaunchStrength = 8f;
			}
			// Frees Y so the body can fly; FixedUpdate stops clamping it once DEAD.
			rigidbody.constraints = RigidbodyConstraints.None;
			rigidbody.constraints = RigidbodyConstraints.FreezeRotation;
			Vector3 tFromPlayer = transform.position - GameData.player.playerScript.transform.position;
			Vector3 tLaunchVelocity = Vector3.zero;
			Transform tPlayerTransform = Scripts.playerScript.transform;
			switch (anAttackCombo)
			{
			case 0:
				tLaunchVelocity = (tFromPlayer * 2f + Vector3.up * 1f) * tLaunchStrength;
				break;
			case 1:
				tLaunchVelocity = (tFromPlayer * 3f + tPlayerTransform.right * 5f) * tLaunchStrength;
				break;
			case 2:
				tLaunchVelocity = (tFromPlayer * 3f - tPlayerTransform.right * 5f) * tLaunchStrength;
				break;
			case 3:
				tLaunchVelocity = Vector3.up * 5f * tLaunchStrength;
				break;
			case 4:
				tLaunchVelocity = -tPlayerTransform.forward * 7f * tLaunchStrength;
				break;
			}
			rigidbody.velocity = tLaunchVelocity;
		}
		pGotHit = true;
		if (health <= 0f && aRageStrike)
		{
			pDeathByRage = true;
		}
		// Example: at half health _Height becomes 0.2; at zero it reaches 0.4.
		pCharMaterial.SetFloat("_Height", (1f - health / maxHealth) * 0.4f);
		pHitTime = pConstHitDuration;
		if (health > 0f)
		{
			string tHitResult = AttemptHitSpecific();
			if (tHitResult == "NoSpecific")
			{
				if (!Data.noGore)
				{
					GameObject tBloodHit = Loader.LoadGameObject("Shared", "Effects/BloodHit" + Random.Range(1, 5) + effectsLow);
					tBloodHit.transform.position = pAnimChar.transform.position;
					tBloodHit.transform.rotation = GameData.player.playerScript.transform.rotation * Quaternion.Euler(0f, 180f + Random.Range(-30f, 30f), 0f);
					Object.Destroy(tBloodHit, tBloodHit.transform.GetChild(0).GetComponent<ParticleSystem>().duration);
				}
				// Each blood hit adds a separate object carrying DelayBloodSoundScript.
				new GameObject("tHACKAudio").AddComponent<DelayBloodSoundScript>();
			}
			else
			{
				if (tHitResult == "Hit")
				{
					if (!Data.noGore)
					{
						GameObject tBloodHit = Loader.LoadGameObject("Shared", "Effects/BloodHit" + Random.Range(1, 5) + effectsLow);
						tBloodHit.transform.position = pAnimChar.transform.position;
						tBloodHit.transform.rotation = GameData.player.playerScript.transform.rotation * Quaternion.Euler(0f, 180f + Random.Range(-30f, 30f), 0f);
						Object.Destroy(tBloodHit, tBloodHit.transform.GetChild(0).GetComponent<ParticleSystem>().duration);
					}
					new GameObject("tHACKAudio").AddComponent<DelayBloodSoundScript>();
					return false;
				}
				GameObject tSparks = Loader.LoadGameObject("Shared", "Effects/SparksHit");
				tSparks.transform.parent = pLeftHandEquip.transform;
				tSparks.transform.localPosition = new Vector3(0f, 0f, 0.2f);
				tSparks.transform.localRotation = Quaternion.identity;
				Object.Destroy(tSparks, tSparks.GetComponent<ParticleSystem>().duration);
				Scripts.audioManager.PlaySFX("Character/HitMetal" + Random.Range(1, 4));
				return false;
			}
		}
		else if (!Data.noGore && !hitByShockwave)
		{
			GameObject tGutHit = Loader.LoadGameObject("Shared", "Effects/GutHit" + Random.Range(1, 5) + effectsLow);
			tGutHit.transform.position = pAnimChar.transform.position;
			tGutHit.transform.rotation = GameData.player.playerScript.transform.rotation * Quaternion.Euler(0f, 180f + Random.Range(-30f, 30f), 0f);
			Object.Destroy(tGutHit, 4f);
		}
		Scripts.audioManager.PlaySFX("Character/HitFlesh" + Random.Range(1, 4));
		Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Hit" + Random.Range(1, 6));
		// Every damaging hit raises the arena blood by 0.01, which feeds the walk-blood height in
		// Update.
		Scripts.arenaBloodManager.RaiseBlood(0.01f);
		// A Trex handles its death here and clears pGotHit, so its Update never runs the hit
		// reactions.
		if (pModel == "Trex")
		{
			pHitByShockwaveTime = 0.3f;
			pGotHit = false;
			if (health <= 0f)
			{
				Die();
				pState = State.DEAD;
			}
		}
		return false;
	}

	public void PlayerWasKilled()
	{
		// Freezes a living enemy in idle with a random crossfade length and parks it in FINISH.
		if (pState != State.DEAD)
		{
			pRunDustPS.emissionRate = 0f;
			rigidbody.constraints = RigidbodyConstraints.FreezeAll;
			pAnimChar.animation.CrossFade("Idle1", 0.1f + Random.Range(0f, 0.5f));
			pState = State.FINISH;
		}
	}

	protected bool CheckHits()
	{
		// The strike lands 0.75 units in front of the enemy and counts only within 1 unit of the
		// player's pivot.
		Vector3 tStrikePoint = transform.TransformPoint(new Vector3(0f, 0f, -0.75f));
		if ((tStrikePoint - GameData.player.playerScript.transform.position).sqrMagnitude < 1f)
		{
			return GameData.player.playerScript.GotHit(tStrikePoint);
		}
		return false;
	}

	/// <summary>
	/// BurnByFire only plays the effects; the caller sets ONFIRE, and that branch later disables
	/// this emitter.
	/// </summary>
	protected void BurnByFire()
	{
		pRageFireOnCharPS = Loader.LoadGameObject("Shared", "Effects/CharacterOnFire");
		pRageFireOnCharPS.transform.parent = transform;
		pRageFireOnCharPS.transform.localPosition = new Vector3(0f, 0.3f, 0f);
		pAnimChar.animation.CrossFade("Burning", 0.1f);
	}

	protected void Die()
	{
		Scripts.medalsManager.UpdateMedal(2, 1);
		if (pModel == "Trex")
		{
			Scripts.medalsManager.UpdateMedal(3, 1);
		}
		int tDeathSounds = 1;
		if (pModel == "Flavius")
		{
			tDeathSounds = 10;
		}
		if (pModel == "Brutus")
		{
			tDeathSounds = 3;
		}
		if (pModel == "Porcius")
		{
			tDeathSounds = 3;
		}
		if (pModel == "Trex")
		{
			tDeathSounds = 1;
		}
		if (!pDeathByRage)
		{
			// Unity's int Random.Range excludes the maximum, so with tDeathSounds 3 the death sounds
			// chosen are 1 or 2.
			Scripts.audioManager.PlaySFX("Character/" + pModel + "/" + pModel + "Death" + Random.Range(1, tDeathSounds));
		}
		// Awards the score and the kill, and counts down the Trex total on the camera script.
		GameData.player.score += score;
		GameData.player.kills++;
		Scripts.playerScript.IncreaseKillProgress();
		if (pModel == "Trex")
		{
			Scripts.cameraScript.currentTrexAmount--;
		}
		if (!pDeathByRage)
		{
			// Slows the game to 30 % for ordinary deaths.
			Time.timeScale = 0.3f;
		}
		Scripts.interfaceScript.AddScore(score, Scripts.cameraScript.camera.WorldToScreenPoint(transform.position));
		int tDieClips = 1;
		if (pModel == "Flavius")
		{
			tDieClips = 5;
		}
		if (pModel == "Brutus")
		{
			tDieClips = 3;
		}
		if (pModel == "Porcius")
		{
			tDieClips = 2;
		}
		pAnimChar.animation.Play("Die" + Random.Range(1, tDieClips));
		// The death clip plays once instead of looping.
		pAnimChar.animation.wrapMode = WrapMode.Once;
		// Moves the whole body to the dead layer.
		gameObject.SetLayerRecursively(GameData.enemyDeadLayer);
		// A Trex never loses limbs or drops equipment.
		if (pModel == "Trex")
		{
			return;
		}
		if (!Data.noGore && Scripts.playerScript.swordGibEnabled)
		{
			// Picks one limb at random when gore and sword gibs are enabled.
			switch (Random.Range(0, 4))
			{
			case 0:
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck/" + pModel + "_BIP L Clavicle/" + pModel + "_BIP L UpperArm/" + pModel + "_BIP L Forearm"));
				break;
			case 1:
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck/" + pModel + "_BIP R Clavicle/" + pModel + "_BIP R UpperArm"));
				break;
			case 2:
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP R Thigh"));
				break;
			case 3:
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck/" + pModel + "_BIP Head"));
				break;
			case 4:
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck/" + pModel + "_BIP L Clavicle/" + pModel + "_BIP L UpperArm/" + pModel + "_BIP L Forearm"));
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck/" + pModel + "_BIP R Clavicle/" + pModel + "_BIP R UpperArm"));
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP R Thigh"));
				GibPart(transform.Find(pModel + "Root/" + pModel + "_BIP/" + pModel + "_BIP Pelvis/" + pModel + "_BIP Spine/" + pModel + "_BIP Spine1/" + pModel + "_BIP Neck/" + pModel + "_BIP Head"));
				break;
			}
		}
		GibEquipment(pRightHandEquip);
		GibEquipment(pLeftHandEquip);
	}

	/// <summary>
	/// Detaches a weapon and throws it away from the player. Its collider is removed after 9 s and
	/// the object destroyed after 10 s; null is ignored.
	/// </summary>
	protected void GibEquipment(GameObject tEquipment)
	{
		if (tEquipment != null)
		{
			tEquipment.transform.parent = null;
			tEquipment.AddComponent<Rigidbody>();
			Object.Destroy(tEquipment.collider, 9f);
			Rigidbody tRigidbody = tEquipment.rigidbody;
			// Example: 2 units from the player gives 6 horizontal and 11 to 16 upward, since 10 +
			// Random.Range(1, 7) is 11 to 16.
			tRigidbody.velocity = (transform.position - GameData.player.playerScript.transform.position) * 3f + Vector3.up * (10 + Random.Range(1, 7));
			tRigidbody.angularVelocity = Random.onUnitSphere * Random.Range(1f, 2.5f);
			tEquipment.SetLayerRecursively(GameData.gibLayer);
			Object.Destroy(tEquipment, LIMB_REMOVAL_TIME);
		}
	}

	protected void GibPart(Transform aPart)
	{
		// The bone is listed so LateUpdate hides the real limb, and a gib prefab named after the
		// bone is thrown in its place.
		if (pLimbScaleBones == null)
		{
			pLimbScaleBones = new List<Transform>();
		}
		pLimbScaleBones.Add(aPart);
		GameObject tGib = Loader.LoadGameObject("Shared", "Effects/Gibs/" + aPart.name);
		Transform tGibTransform = tGib.transform;
		tGib.SetLayerRecursively(GameData.gibLayer);
		tGibTransform.parent = aPart;
		tGibTransform.localPosition = Vector3.zero;
		tGibTransform.localRotation = Quaternion.identity;
		// The gib is placed and scaled at the bone while parented, then detached so it moves on
		// its own.
		tGibTransform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
		tGibTransform.parent = null;
		Transform tChild = tGibTransform;
		// Follows the first-child chain, giving each part the enemy's material copy, a box
		// collider removed after 9 s, and unit scale.
		while (tChild.childCount != 0)
		{
			tChild = tChild.GetChild(0);
			tChild.renderer.sharedMaterial = pCharMaterial;
			tChild.gameObject.AddComponent<BoxCollider>();
			tChild.localScale = Vector3.one;
			Object.Destroy(tChild.collider, 9f);
		}
		// Trails are added only on the "PC" platform and last 2 s.
		if (Data.platform == "PC")
		{
			GameObject tGibTrail = Loader.LoadGameObject("Shared", "Effects/GibTrail");
			tGibTrail.transform.parent = tGibTransform.GetChild(0);
			tGibTrail.transform.localPosition = Vector3.zero;
			tGibTrail.transform.localRotation = Quaternion.identity;
			Object.Destroy(tGibTrail, 2f);
		}
		// Uses the rigidbody on the gib's root, or on its first child if the root has none, and
		// throws it with the same formula as GibEquipment.
		Rigidbody tRigidbody = tGib.rigidbody;
		if (tRigidbody == null)
		{
			tRigidbody = tGibTransform.GetChild(0).rigidbody;
		}
		tRigidbody.velocity = (transform.position - GameData.player.playerScript.transform.position) * 3f + Vector3.up * (10 + Random.Range(1, 7));
		tRigidbody.angularVelocity = Random.onUnitSphere * Random.Range(1f, 2.5f);
		Object.Destroy(tGib, LIMB_REMOVAL_TIME);
	}

	/// <summary>
	/// Changes the shader on this enemy's own material copy, which Initialize created.
	/// </summary>
	public void GoreOff()
	{
		pAnimChar.transform.Find(pModel).renderer.sharedMaterial.shader = Shader.Find("ZennodorShaders/PlayerCharacterSurf");
	}

	/// <summary>
	/// Shader with blood shading, chosen by Initialize unless Data.noGore is set.
	/// </summary>
	public void GoreOn()
	{
		pAnimChar.transform.Find(pModel).renderer.sharedMaterial.shader = Shader.Find("ZennodorShaders/PlayerCharacterSurfBlood");
	}
}
