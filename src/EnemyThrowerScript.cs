/*
 * Moves a ranged enemy to within pTargetRadius of moveToObject and throws a javelin object.
 * AttackSpecific starts a throw in AIMING. While pState is SPECIFIC, UpdateSpecific steps AIMING,
 * FIRING and TAUNT, resetting pStateTime at each change, and finally hands back to State.IDLE. The
 * hand equipment is shown when aiming starts, hidden when the javelin spawns, and shown again
 * after the taunt.
 */
using UnityEngine;

/// <summary>
/// AI Script for the thrower character. This is a ranged attack character.
/// This will throw javelins at the player for ranged attacks, rather than melee attacks.
/// </summary>
public class EnemyThrowerScript : EnemyBaseScript
{
	enum ThrowerState
	{
		NONE,
		AIMING,
		FIRING,
		TAUNT
	}

	private ThrowerState pThrowerState;
	private float pStateTime;
	private bool pThrown;
	/// <summary>
	/// It is compared with the squared distance, so the threshold is 100, a 10-unit range.
	/// </summary>
	private float pTargetRadius = 10.0f;
	private float pConstAttackJavelinDuration;
	private float pConstTauntDuration;

	private float pConstAimDuration;

	protected override void InitSpecific()
	{
		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;		
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;

		// Aiming lasts 36% of the bow-pull clip, timed with attackSpeed. Example: a 2 s clip at
		// attackSpeed 1 aims for 0.72 s.
		pConstAimDuration = pAnimChar.animation["AttackBowPull"].length * .36f;
		pConstAttackJavelinDuration = pAnimChar.animation["AttackJavelin"].length - 0.1f;
		pConstTauntDuration = pAnimChar.animation["Taunt2"].length - 0.1f;

		pRightHandEquip.SetActive(true);
	}
	
	protected override void UpdateSpecific()
	{
		if (pState == State.SPECIFIC)
		{
			switch (pThrowerState)
			{
				case ThrowerState.AIMING:				
					// All three phases handle a hit the same way. The enemy burns if health is
					// gone and pDeathByRage is set, dies if health is gone otherwise, or switches
					// to State.HIT, which leaves SPECIFIC and abandons the throw.
					if (pGotHit)
					{
						pMoveHitBackwards = true;
						if (health <= 0)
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
							// Flipping the flag on each hit alternates the two hit-reaction clips.
							pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
							if (pAlternateHitBackwardsAnim) pAnimChar.animation.Play("HitBackwards");
							else pAnimChar.animation.Play("HitBackwardsCombo1");
							pState = State.HIT;
						}
					}
					else
					{
						pStateTime += Time.deltaTime * attackSpeed;
						if(pStateTime > pConstAimDuration)
						{
							pStateTime = 0f;
							pAnimChar.animation.CrossFade("AttackJavelin", 0.1f);
							// Cleared so exactly one javelin spawns in this firing phase.
							pThrown = false;
							pThrowerState = ThrowerState.FIRING;
						}
					}
				break;
				case ThrowerState.FIRING:
					if (pGotHit)
					{
						pMoveHitBackwards = true;
						if (health <= 0)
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
							if (pAlternateHitBackwardsAnim) pAnimChar.animation.Play("HitBackwards");
							else pAnimChar.animation.Play("HitBackwardsCombo1");
							pState = State.HIT;
						}
					}
					else
					{
						pStateTime += Time.deltaTime * attackSpeed;
						// The release point is 75% of the javelin duration, which is the clip
						// length minus 0.1 s. The condition stays true for the remaining frames,
						// so pThrown is what limits the spawn to once.
						if(pStateTime>(pConstAttackJavelinDuration * 0.75) && !pThrown)
						{
							pThrown = true;

							GameObject lJavelin = Loader.LoadGameObject("Shared", "Weapons/RangedJavelinHeavyFly");
							// The javelin spawns 1.2 units above the enemy's origin, rotated 180
							// degrees about Y from the enemy's own rotation.
							lJavelin.transform.position = transform.position +new Vector3(0.0f, 1.2f, 0.0f);
							lJavelin.transform.rotation = transform.rotation * Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));

							ArrowScript lJavelinScript = lJavelin.AddComponent<ArrowScript>();
							lJavelinScript.Init(10.0f);

							pRightHandEquip.SetActive(false);
						}
						
						if(pStateTime > pConstAttackJavelinDuration)
						{
							pStateTime = 0f;
							pAnimChar.animation.CrossFade("Taunt2", 0.1f);
							pThrowerState = ThrowerState.TAUNT;
						}
					}
				break;
				case ThrowerState.TAUNT:
				
					if (pGotHit)
					{
						pMoveHitBackwards = true;
						if (health <= 0)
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
							if (pAlternateHitBackwardsAnim) pAnimChar.animation.Play("HitBackwards");
							else pAnimChar.animation.Play("HitBackwardsCombo1");
							pState = State.HIT;
						}
					}
					else
					{
						// The taunt is timed in plain seconds, while aiming and firing are scaled
						// by attackSpeed.
						pStateTime += Time.deltaTime;
						if(pStateTime > pConstTauntDuration)
						{
							
							pStateTime = 0.0f;
							pAnimChar.animation.CrossFade(pIdleAnim, 0.1f);
							
							pThrowerState = ThrowerState.NONE;
							pRightHandEquip.SetActive(true);
							// Returning to State.IDLE ends the SPECIFIC block above, so the next
							// throw needs another AttackSpecific call.
							pState = State.IDLE;
						}
					}
				break;
			}
		}
		
	}

	protected override void FixedUpdateSpecific()
	{
		Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;
		
		Vector3 lPlayerUnitVector = new Vector3(0.0f, 0.0f, 0.0f);
		// Outside the 10-unit range it walks only when not in SPECIFIC; mid-throw it stands and
		// faces the target. Inside the range it always stands, faces the target and builds the
		// attack timer.
		if (lPlayerDiff.sqrMagnitude > pTargetRadius * pTargetRadius)
		{
			if (pState != State.SPECIFIC)
			{
				lPlayerDiff.Normalize();
				lPlayerUnitVector = lPlayerDiff * moveSpeed;
				pAttackActionTimer = 0.0f;
				UnitFunctions.MatchRotationToVector(gameObject, -lPlayerUnitVector);
			}
			else
			{
				UnitFunctions.MatchRotationToVector(gameObject, -lPlayerDiff);
				pAttackActionTimer += Time.fixedDeltaTime * attackSpeed;
			}
		}
		else
		{
			UnitFunctions.MatchRotationToVector(gameObject, -lPlayerDiff);
			pAttackActionTimer += Time.fixedDeltaTime * attackSpeed;
		}
		
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, lPlayerUnitVector, 0.1f);
	}

	protected override bool AttackSpecific()
	{
		pAnimChar.animation.CrossFade("AttackBowPull", 0.1f);

		pRightHandEquip.SetActive(true);
		pStateTime = 0f;
		pThrowerState = ThrowerState.AIMING;

		return true;
	}
}
