/*
 * Walks an enemy toward moveToObject; within about 1.41 units it stops, faces the target and
 * builds the attack timer. AttemptHitSpecific lets only every third hit attempt return "Hit", and
 * GotHitSpecific returns false.
 */
using UnityEngine;

/// <summary>
/// AI Script for a Shield character. This character is immune to being knocked out of hands.
/// </summary>
public class EnemyShieldScript : EnemyBaseScript 
{
	public int pConsecutiveHits;

	protected override void InitSpecific()
	{	
		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;
		// This is to prevent weapons knock out of hands.
		rigidbody.mass = 0.1f;
	}

	protected override void UpdateSpecific()
	{
		if(pAnimChar.animation.IsPlaying("HitBackwards") || 
		   pAnimChar.animation.IsPlaying("HitBackwardsCombo1"))
		{
		}
		else if(pAnimChar.animation.IsPlaying("AttackFail"))
		{
		}
	}

	protected override void FixedUpdateSpecific()
	{
		Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;
		
		Vector3 lPlayerUnitVector = new Vector3(0.0f, 0.0f, 0.0f);
		// Squared distance 2 is about 1.41 units; beyond it the attack timer is held at zero.
		if (lPlayerDiff.sqrMagnitude > 2f)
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
		
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, lPlayerUnitVector, 0.1f);
	}

	protected override string AttemptHitSpecific()
	{
		// Trace from 0: the first call returns "NoHit" (1), the second "NoHit" (2), and the third
		// returns "Hit" and resets the count to 0. The cycle then repeats.
		pConsecutiveHits ++;
		if(pConsecutiveHits > 2)
		{
			pConsecutiveHits = 0;
			return "Hit";
		}
		return "NoHit";
	}

	protected override bool? GotHitSpecific()
	{
		return false;
	}
}
