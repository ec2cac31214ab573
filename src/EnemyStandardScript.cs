/*
 * Reads the idle, run and attack animation names for this enemy type from shared enemy data. Each
 * physics step it then steers toward moveToObject.
 */
using UnityEngine;

/// <summary>
/// Base AI script for a standard enemy.
/// </summary>
public class EnemyStandardScript : EnemyBaseScript 
{
	protected override void InitSpecific()
	{
		Debug.Log("Building enemy with name: '" + pType + "' ");

		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;
		
	}

	protected override void FixedUpdateSpecific()
	{
		Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;

		Vector3 lPlayerUnitVector = new Vector3(0.0f, 0.0f, 0.0f);
		// Beyond about 1.41 units it heads at moveSpeed with the attack timer held at 0. Closer
		// in, the target velocity is zero while it faces the target and the timer grows.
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
		
		// Blending 10% per physics step eases the velocity toward the target velocity.
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, lPlayerUnitVector, 0.1f);
	}
}
