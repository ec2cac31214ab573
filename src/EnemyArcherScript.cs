/*
 * A ranged enemy built on the hooks of EnemyBaseScript. FixedUpdateSpecific walks toward
 * moveToObject until within 6 units, then stands facing it and runs up the attack timer.
 * AttackSpecific starts the bow pull and enters the archer's own sub-states. While the base state
 * is SPECIFIC, UpdateSpecific steps from AIMING to FIRING to TAUNT by animation length, spawning
 * an arrow when the pull ends, and then returns to IDLE; a hit in any sub-state interrupts this.
 */
using UnityEngine;

public class EnemyArcherScript : EnemyBaseScript 
{
	private enum ArcherState
	{
		NONE = 0,
		AIMING = 1,
		FIRING = 2,
		TAUNT = 3
	}
	/// <summary>
	/// NONE is set after the taunt; the sub-state is read only while pState is SPECIFIC.
	/// </summary>
	private ArcherState pArcherState = ArcherState.NONE;

	//--
	private float pTargetRadius = 6;
	//--
	private float pStateTime = 0;
	//--
	private float pConstAttackBowPullDuration;
	private float pConstAttackBowReleaseDuration;
	private float pConstTauntDuration;

	//--
	private float pAttackBowShootTime = 0;
	
	protected override void InitSpecific() 
	{
		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;
		
		// Durations are clip lengths minus 0.1 s, so the next cross-fade starts just before a clip
		// ends.
		pConstAttackBowPullDuration = pAnimChar.animation["AttackBowPull"].length - 0.1f;
		pConstAttackBowReleaseDuration = pAnimChar.animation["AttackBowRelease"].length - 0.1f;
		pConstTauntDuration = pAnimChar.animation["Taunt2"].length - 0.1f;

		// The held arrow stays hidden until a pull begins.
		pRightHandEquip.SetActive(false);
	}	

	protected override void UpdateSpecific()
	{
		if (pState == State.SPECIFIC) 
		{
			switch (pArcherState) 
			{
				case ArcherState.AIMING:
					// All three sub-states handle a hit the same way: at zero health, burn if the
					// kill came from rage, else die; otherwise alternate between two hit
					// animations and switch to HIT, which leaves the sub-state as it was.
					if (pGotHit) 
					{
						pMoveHitBackwards = true;
						if (health <= 0) 
						{
							if(pDeathByRage)
							{
								BurnByFire();
								pState = State.ONFIRE;
							}
							else
							{
								Die ();
								pState = State.DEAD;
							}
						} 
						else 
						{
							pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
							if(pAlternateHitBackwardsAnim)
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
						// Pull time is scaled by attackSpeed, so a value of 2 halves the wait.
						pStateTime += Time.deltaTime * attackSpeed;
						if(pStateTime > pConstAttackBowPullDuration)
						{
							pStateTime = 0;
							pAnimChar.animation.CrossFade("AttackBowRelease",0.1f);
							pRightHandEquip.SetActive(false);
							Scripts.audioManager.PlaySFX("Effects/AttackBowRelease");
							// The arrow starts 1.2 units up, turned 180 degrees about Y from the
							// archer's rotation; Init gets 10.
							GameObject sArrow = Loader.LoadGameObject("Shared", "Weapons/RangedArrowFly");
							sArrow.transform.position = this.transform.position + new Vector3(0,1.2f,0);
							sArrow.transform.rotation = this.transform.rotation * Quaternion.Euler(new Vector3(0,180,0));
							sArrow.AddComponent<ArrowScript>().Init(10);
							pArcherState = ArcherState.FIRING;
							
						}
					}
					break;
				case ArcherState.FIRING:
					if (pGotHit) 
					{
						pMoveHitBackwards = true;
						if (health <= 0) 
						{
							if(pDeathByRage)
							{
								BurnByFire();
								pState = State.ONFIRE;
							}
							else
							{
								Die ();
								pState = State.DEAD;
							}
						} 
						else 
						{
							pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
							if(pAlternateHitBackwardsAnim)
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
						pStateTime += Time.deltaTime * attackSpeed;
						if(pStateTime > pConstAttackBowReleaseDuration)
						{
							pStateTime = 0;
							// Half the time the archer goes idle and half the time it plays the
							// taunt; both paths still pass through TAUNT, which waits the full
							// taunt length.
							if(UnityEngine.Random.value > 0.5f)
							{
								pAnimChar.animation.CrossFade(pIdleAnim,0.1f);
							}
							else
							{
								Scripts.audioManager.PlaySFX("Character/Flavius/FlaviusTaunt1");
								pAnimChar.animation.CrossFade("Taunt2",0.1f);
							}
							pArcherState = ArcherState.TAUNT;
						}
					}
					break;
				case ArcherState.TAUNT:
					if (pGotHit) 
					{
						pMoveHitBackwards = true;
						if (health <= 0) 
						{
							if(pDeathByRage)
							{
								BurnByFire();
								pState = State.ONFIRE;
							}
							else
							{
								Die ();
								pState = State.DEAD;
							}
						} 
						else 
						{
							pAlternateHitBackwardsAnim = !pAlternateHitBackwardsAnim;
							if(pAlternateHitBackwardsAnim)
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
						// Unlike the pull and release, the taunt wait is not scaled by
						// attackSpeed.
						pStateTime += Time.deltaTime;
						if(pStateTime > pConstTauntDuration)
						{
							pStateTime = 0;
							pAnimChar.animation.CrossFade(pIdleAnim,0.1f);
							pArcherState = ArcherState.NONE;
							pState = State.IDLE;
						}
					}
					break;
			}
		}
	}

	protected override void FixedUpdateSpecific() 
	{
		Vector3 tDir2Target = moveToObject.transform.position - this.transform.position;
		Vector3 tFinalTargetVelocity = new Vector3(0,0,0);
		// Compares squared distances to avoid a square root; 6 units gives 36.
		if(tDir2Target.sqrMagnitude > pTargetRadius*pTargetRadius)
		{
			if(pState != State.SPECIFIC)
			{
				tDir2Target.Normalize();
				tFinalTargetVelocity = tDir2Target * moveSpeed;
				// Moving while out of range resets the attack timer, so the attack build-up starts
				// over.
				pAttackActionTimer = 0;
				UnitFunctions.MatchRotationToVector(this.gameObject,-tFinalTargetVelocity);
			}
			else
			{
				// Out of range but mid attack: the archer stands, faces the target and keeps
				// charging.
				UnitFunctions.MatchRotationToVector(this.gameObject,-tDir2Target);
				pAttackActionTimer += Time.fixedDeltaTime * attackSpeed;
			}
		}
		else
		{
			UnitFunctions.MatchRotationToVector(this.gameObject,-tDir2Target);
			pAttackActionTimer += Time.fixedDeltaTime * attackSpeed;
		}
		// Eases 10% per physics step toward the target velocity, which is zero unless walking.
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity,tFinalTargetVelocity,0.1f);
	}

	protected override bool AttackSpecific() 
	{
		// Always returns true after setting up the pull and showing the held arrow.
		pAnimChar.animation.CrossFade("AttackBowPull",0.1f);
		Scripts.audioManager.PlaySFX("Effects/AttackBowPull");
		pRightHandEquip.SetActive(true);
		pStateTime = 0;
		pArcherState = ArcherState.AIMING;
		return true;
	}  

}
