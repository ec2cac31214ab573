/*
 * Moves a civilian toward moveToObject in bursts: it walks until its timer passes 1 second, stands
 * for just over 3 seconds, then walks again. UpdateSpecific advances the standing phase and
 * FixedUpdateSpecific the walking phase; both share pStateTime and reset it to 0 when the phase
 * flips. A random scared sound plays on spawn and, with 1-in-3 odds, at each stop.
 */
using UnityEngine;

/// <summary>
/// AI script for a scared civilian character. 
/// </summary>
public class EnemyScaredScript : EnemyBaseScript 
{

	enum ScaredState
	{
		WALK,
		IDLE
	}

	/// <summary>
	/// The state starts as WALK, the enum's zero value, so starting at -3 makes the first walk last
	/// about 4 seconds before the first stop.
	/// </summary>
	float pStateTime = -3.0f;

	private ScaredState pScaredState;

	private float pConstAttackDuration;

	protected override void InitSpecific()
	{	
		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;
		pConstAttackDuration = pAnimChar.animation["Attack1"].length;

		// This is to allow easier weapons knock out of hands.
		gameObject.rigidbody.mass = 0.01f;
		
		Scripts.audioManager.PlaySFX("Character/Scared" + Random.Range(1, 4));
	}

	protected override void UpdateSpecific()
	{
		if(pScaredState == ScaredState.IDLE)
		{
			pStateTime += Time.deltaTime;
			if(pStateTime > 3.0f)
			{
				pScaredState = ScaredState.WALK;
				pStateTime = 0.0f;
			}
		}
	}

	protected override void FixedUpdateSpecific()
	{
		Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;
		
		Vector3 lPlayerUnitVector = new Vector3(0.0f, 0.0f, 0.0f);
		// A squared distance over 2 means more than about 1.41 units away. While standing, or once
		// that close, it stops, faces the target and builds the attack timer.
		if (lPlayerDiff.sqrMagnitude > 2f && pScaredState == ScaredState.WALK)
		{
			pStateTime += Time.deltaTime;
			if(pStateTime > 1.0f)
			{
				// Random.Range(1, 4) on ints returns 1, 2 or 3, so the sound plays one time in
				// three.
				if(Random.Range(1, 4) == 2) Scripts.audioManager.PlaySFX("Character/Scared" + Random.Range(1, 4));

				pScaredState = ScaredState.IDLE;
				pStateTime = 0.0f;
			}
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

	/// <summary>
	/// The result is false only when the target is within squared distance 2.
	/// </summary>
	protected override bool OverrideDontAttack()
	{		
		if((moveToObject.transform.position - transform.position).sqrMagnitude < 2f)
		{
			return false;
		}

		return true;
	}
}
