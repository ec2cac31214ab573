/*
 * Runs a boss as a sub-state machine inside the base State.SPECIFIC. IntroSpecific starts INTRO, a
 * walk-in with shaking steps, then GREET, which ends in State.IDLE. AttackSpecific picks bite or
 * stomp at random, and each checks for a hit partway through its clip and then enters WAIT.
 * FixedUpdateSpecific walks toward moveToObject; when the angle between transform.forward and the
 * target drops under 110 degrees, it starts PRETURN, a taunt leading into TURN, which ends in a
 * tail attack or back in idle.
 */
using UnityEngine;

/// <summary>
/// AI Script for the Trex boss character.
/// </summary>
public class EnemyTrexScript : EnemyBaseScript
{
	public enum TrexState
	{
		NONE,
		RUN,
		IDLE,
		ATTACK,
		ATTACKSTOMP,
		ATTACKTAIL,
		INTRO,
		GREET,
		WAIT,
		PRETURN,
		TURN
	}

	public TrexState pTrexState = TrexState.IDLE;

	private float pStateTime;
	private float pIntroTime;
	private float pGreetTime;
	private float pTauntTime;
	private float pTurnTime;

	/// <summary>
	/// Half of this, 1.5 units, is how far behind the origin along -forward the bite and stomp hit
	/// point sits.
	/// </summary>
	private float pTargetRadius = 3.0f;

	/// <summary>
	/// Countdown for WAIT, reset to 2 on leaving so each post-attack pause lasts about 2 seconds.
	/// </summary>
	private float pStateDelayTime = 2.0f;
	
	private float pConstGreetDuration;
	private float pConstAttackDuration;

	private float pConstAttackStompDuration;
	private float pConstAttackTailDuration;

	private float pConstTauntDuration;

	private GameObject pTrexAttackBite;
	private GameObject pTrexAttackStomp;
	private GameObject pTrexAttackTail;
	private GameObject pTrexWalkDust;
	
	private bool pTailHit1Done;
	private bool pTailHit2Done;

	private bool pTrexAttacked;

	private Transform pRootBone;

	/// <summary>
	/// It starts at 0, so the first step in INTRO fires on the first frame; after that steps repeat
	/// every pConstShakeDelay.
	/// </summary>
	private float pShakeInterval;

	private bool pStepRight;
	private float pConstShakeDelay = 0.5f;

	protected override void InitSpecific()
	{
		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;
		
		pConstAttackDuration = pAnimChar.animation["AttackBite"].length;
		pConstAttackStompDuration = pAnimChar.animation["AttackStomp"].length;
		pConstAttackTailDuration = pAnimChar.animation["AttackTail"].length;			
		// Greet and taunt durations are trimmed by 0.1 s, matching the 0.1 s crossfades that
		// follow them.
		pConstGreetDuration = pAnimChar.animation["Greet"].length - 0.1f;
		pConstTauntDuration = pAnimChar.animation["Taunt1"].length - 0.1f;

		rigidbody.mass = 4000;

		// The bite, stomp and tail effects spawn at this child's position and rotation.
		pRootBone = pAnimChar.transform.Find(pModel + "Root");

		// Attach walk dust to model
		pTrexWalkDust = Loader.LoadGameObject("Shared", "Effects/WalkDustLarge");
		// Parented to the animated model with a zeroed local pose, so the dust moves with the
		// model.
		pTrexWalkDust.transform.parent = pAnimChar.transform;
		pTrexWalkDust.transform.localPosition = new Vector3(0f, 0f, 0f);
		pTrexWalkDust.transform.localRotation = Quaternion.identity;
	}

	protected override void UpdateSpecific()
	{
		if (pState == State.SPECIFIC)
		{
			switch (pTrexState)
			{
				case TrexState.WAIT:
					pStateDelayTime -= Time.deltaTime;
					if(pStateDelayTime < 0.0f)
					{
						pStateDelayTime = 2.0f;
						pTrexState = TrexState.NONE;
						pState = State.IDLE;
					}
				break;
				
				case TrexState.PRETURN:
					pTauntTime += Time.deltaTime;
					// PRETURN only lets Taunt1, started in FixedUpdateSpecific, play out before
					// the turn begins.
					if(pTauntTime > pConstTauntDuration)
					{
						pTauntTime = 0.0f;
						pAnimChar.animation.CrossFade("Turn", 0.1f);
						pTurnTime = 0.0f;
						pTrexState = TrexState.TURN;
					}
				break;
				
				case TrexState.TURN:
					// Footstep beat: every 0.5 s the camera shakes by 0.2 and a step sound plays,
					// alternating left and right.
					pShakeInterval -= Time.deltaTime;
					if(pShakeInterval < 0.0f)
					{
						pShakeInterval = pConstShakeDelay;
						Scripts.cameraScript.ShakeCamera(0.2f);
						if(pStepRight)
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
					
					
					Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;
					float lAngleToRotate = Vector3.Angle(transform.forward, lPlayerDiff);
                                                                    
					pTurnTime += Time.deltaTime;	
					
					// The turn must run over 2 s, and the angle must still be under 90 degrees,
					// before the tail attack can start. An angle over 145 ends the turn at any
					// time without attacking; otherwise rotation keeps easing with factor 0.01.
					// Example: at 2.5 s and 60 degrees the tail attack starts.
					if(pTurnTime > 2.0f && lAngleToRotate < 90f)
					{
						pTailHit1Done = false;
						pTailHit2Done = false;
						pTrexState = TrexState.ATTACKTAIL;
						pTrexAttackTail = Loader.LoadGameObject("Shared", "Effects/TrexAttackTail");
						pTrexAttackTail.transform.position = pRootBone.position;
						pTrexAttackTail.transform.rotation = pRootBone.rotation;
						Object.Destroy(pTrexAttackTail, 4.0f);
						
						Scripts.audioManager.PlaySFX("Character/Trex/TrexAttackTail");

						pAnimChar.animation.CrossFade("AttackTail", 0.1f);
						pStateTime = 0.0f;
						
						// Cleared so that the tail's hit windows can land.
						pTrexAttacked = false;
					}
					else if(lAngleToRotate > 145.0f)
					{
						pAnimChar.animation.CrossFade(pIdleAnim, 0.2f);
						
						pTrexState = TrexState.NONE;
						pState = State.IDLE;
					}
					else
					{
						UnitFunctions.LerpRotationToVector(gameObject, -lPlayerDiff, 0.01f);
					}
				break;
				
				case TrexState.INTRO:
					
					pShakeInterval -= Time.deltaTime;
					if(pShakeInterval < 0.0f)
					{
						pShakeInterval = pConstShakeDelay;
						Scripts.cameraScript.ShakeCamera(0.2f);
						if(pStepRight)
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
					
					pIntroTime += Time.deltaTime;
					if(pIntroTime > pConstGreetDuration)
					{
						pIntroTime = 0;
						pAnimChar.animation.Play("Attack1");
						
						Scripts.audioManager.PlaySFX("Character/Trex/TrexTaunt1");
						pTrexState = TrexState.GREET;
					}
					else
					{
						// pIntroTime is used directly as the Lerp fraction, and Vector3.Lerp
						// clamps it to 1. The boss therefore reaches introToPosition after 1 s and
						// holds there for the rest of the greet time. Rotation is fixed at
						// identity throughout.
						transform.position = Vector3.Lerp(introFromPosition, introToPosition, pIntroTime);
						transform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
					}
				break;
				
				case TrexState.GREET:
					pGreetTime += Time.deltaTime;
					// GREET holds for 1 s after Attack1 starts before handing back to idle.
					if(pGreetTime > 1.0f)
					{
						pGreetTime = 0;
						pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
						pTrexState = TrexState.NONE;
						pState = State.IDLE;
					}
				break;
				
				case TrexState.ATTACK:
					
					pStateTime += Time.deltaTime * attackSpeed;
					// From 72% of the bite clip, timed with attackSpeed, the hit is rechecked
					// every frame until it lands or the clip ends. Example: a 2 s clip at
					// attackSpeed 1 checks from 1.44 s. The player is hit when within 3 units of
					// the point 1.5 units along -forward.
					if(pStateTime >= pConstAttackDuration * 0.72f && !pTrexAttacked)
					{
						Vector3 lTrexHitPosition = transform.position - transform.forward * (pTargetRadius * 0.5f);
							
						Debug.DrawLine(lTrexHitPosition, Scripts.playerScript.transform.position, Color.red, 10.0f);
						if(Vector3.Distance(lTrexHitPosition, Scripts.playerScript.transform.position) <= 3.0f)
						{
							Scripts.playerScript.GotHit(Scripts.playerScript.transform.position);
							Scripts.cameraScript.ShakeCamera(0.2f);
							pTrexAttacked = true;
						}
					}
					if(pStateTime > pConstAttackDuration)
					{
						pStateTime = 0;
						pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
						pTrexState = TrexState.WAIT;
					}
				break;
				
				case TrexState.ATTACKTAIL:	
					// Tail timing uses plain seconds, unlike bite and stomp.
					pStateTime += Time.deltaTime;
					
					Vector3 lTailPlayerDiff = moveToObject.transform.position - transform.position;
					float lTailAngle = Vector3.Angle(transform.forward, lTailPlayerDiff);
					
					// There are two single-shot checks, at 53.7% and 74.7% of the clip; each needs
					// a distance under 4 and an angle under 45 degrees. Once one lands,
					// pTrexAttacked skips the other. Example: a 3 s clip checks at about 1.61 s
					// and 2.24 s.
					if(pStateTime > ((pConstAttackTailDuration) * 0.537f) && !pTailHit1Done && !pTrexAttacked)
					{	
						pTailHit1Done = true;
						
						if(Vector3.Distance(transform.position, Scripts.playerScript.transform.position) < 4.0f && lTailAngle < 45.0f)
						{
							Scripts.playerScript.GotHit(Scripts.playerScript.transform.position);
							Scripts.cameraScript.ShakeCamera(0.2f);
							pTrexAttacked = true;
						}
					}
					if(pStateTime > ((pConstAttackTailDuration) * 0.747f) && !pTailHit2Done && !pTrexAttacked)
					{
						pTailHit2Done = true;

						if(Vector3.Distance(transform.position, Scripts.playerScript.transform.position) < 4.0f && lTailAngle < 45.0f)
						{
							Scripts.playerScript.GotHit(Scripts.playerScript.transform.position);
							pTrexAttacked = true;
						}
					}
					if(pStateTime > (pConstAttackTailDuration))
					{
						pStateTime = 0;
						pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
						pTrexState = TrexState.WAIT;
						
					}
					
				break;
				
				case TrexState.ATTACKSTOMP:
					pStateTime += Time.deltaTime * attackSpeed;
					// Same hit test as the bite, but starting at 50% of the stomp clip.
					if(pStateTime >= pConstAttackStompDuration * 0.5f && !pTrexAttacked)
					{
						Vector3 lStompHitPosition = transform.position - transform.forward * (pTargetRadius * 0.5f);
						
						Debug.DrawLine(lStompHitPosition, Scripts.playerScript.transform.position, Color.red, 10.0f);
						if(Vector3.Distance(lStompHitPosition, Scripts.playerScript.transform.position) <= 3.0f)
						{
							Scripts.playerScript.GotHit(Scripts.playerScript.transform.position);
							Scripts.cameraScript.ShakeCamera(0.2f);
							pTrexAttacked = true;
						}
					}
					if(pStateTime > pConstAttackStompDuration)
					{
						pStateTime = 0;
						pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
						pTrexState = TrexState.WAIT;
						
					}
				break;
				
			}
		}
	}

	protected override void FixedUpdateSpecific()
	{
		Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;
		
		float lAngleToRotate = Vector3.Angle(transform.forward, lPlayerDiff);
		// This check runs only outside SPECIFIC, and the return skips this step's velocity update.
		if(lAngleToRotate < 110.0f && pState != State.SPECIFIC)
		{
			pTrexState = TrexState.PRETURN;
			pState = State.SPECIFIC;
			pTauntTime = 0.0f;
			pAnimChar.animation.CrossFade("Taunt1", 0.1f);
			Scripts.audioManager.PlaySFX("Character/Trex/TrexTaunt1");
			return;
		}
		
		Vector3 lPlayerUnitVector = new Vector3(0.0f, 0.0f, 0.0f);
		// Squared distance 3 is about 1.73 units. In SPECIFIC the target velocity stays zero, so
		// the boss eases to a stop while its sub-state runs.
		if (lPlayerDiff.sqrMagnitude > 3f)
		{
			if (pState != State.SPECIFIC)
			{
				lPlayerDiff.Normalize();
				lPlayerUnitVector = lPlayerDiff * moveSpeed;
				pAttackActionTimer = 0.0f;
				UnitFunctions.LerpRotationToVector(gameObject, -lPlayerUnitVector, 0.01f);
			}
		}
		else
		{
			if (pState != State.SPECIFIC)
			{
				UnitFunctions.LerpRotationToVector(gameObject, -lPlayerDiff, 0.01f);
				pAttackActionTimer += Time.fixedDeltaTime * attackSpeed;
			}
		}
		
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, lPlayerUnitVector, 0.1f);
	}
	
	protected override bool AttackSpecific()
	{
		// Random.Range(0, 2) on ints returns 0 or 1, an even split between bite and stomp.
		if(Random.Range(0, 2) == 1)
		{
			pTrexState = TrexState.ATTACK;
			
			Scripts.audioManager.PlaySFX("Character/Trex/TrexAttackBite");

			pTrexAttackBite = Loader.LoadGameObject("Shared", "Effects/TrexAttackBite");
			pTrexAttackBite.transform.position = pRootBone.position;
			pTrexAttackBite.transform.rotation = pRootBone.rotation;
			Object.Destroy(pTrexAttackBite, 4.0f);
			
			pAnimChar.animation.CrossFade("AttackBite", 0.1f);
		}
		else
		{
			pTrexState = TrexState.ATTACKSTOMP;

			Scripts.audioManager.PlaySFX("Character/Trex/TrexAttackStomp");

			pTrexAttackStomp = Loader.LoadGameObject("Shared", "Effects/TrexAttackStomp");
			pTrexAttackStomp.transform.position = pRootBone.position;
			pTrexAttackStomp.transform.rotation = pRootBone.rotation;
			Object.Destroy(pTrexAttackStomp, 4.0f);
			
			pAnimChar.animation.CrossFade("AttackStomp", 0.1f);
		}
		
		// Shared reset so the chosen attack's hit check starts fresh.
		pStateTime = 0f;
		pTrexAttacked = false;

		return true;
	}

	protected override bool IntroSpecific()
	{
		pTrexState = TrexState.INTRO;
		pAnimChar.animation.Play("Greet");

		return true;
	}

	/// <summary>
	/// NONE has no case in UpdateSpecific, so the sub-state does nothing until a new one is set.
	/// </summary>
	protected override void ForceSpecificStateToNone()
	{
		pTrexState = TrexState.NONE;
	}
	
	protected override bool OverridePreAttack()
	{
		return true;
	}
}
