using UnityEngine;

/// <summary>
/// AI script for the kamikaze character. 
/// It runs straight towards the player.
/// </summary>
public class EnemyKamikazeScript : EnemyBaseScript 
{
	enum KamikazeState
	{
		NONE,
		ATTACK
	}

	/// <summary>
	/// pKamikazeState and pConstAttackDuration are set or declared here but nothing reads them.
	/// </summary>
	private KamikazeState pKamikazeState;
	private float pConstAttackDuration;

	protected override void InitSpecific()
	{
		pIdleAnim = Data.Shared["Enemies"].d[pType].d["Idle"].s;
		pRunAnim = Data.Shared["Enemies"].d[pType].d["Run"].s;
		pAttackAnim = Data.Shared["Enemies"].d[pType].d["Attack"].s;
		pConstAttackDuration = pAnimChar.animation["Attack1"].length;

		Scripts.audioManager.PlaySFX("Character/Flavius/FlaviusKamikaze" + Random.Range(1, 4));

		// This is to allow easier weapons knock out of hands.
		gameObject.rigidbody.mass = 0.01f;
	}

	protected override void UpdateSpecific()
	{
	}

	protected override void FixedUpdateSpecific()
	{
		Vector3 lPlayerDiff = moveToObject.transform.position - transform.position;
		
		Vector3 lPlayerUnitVector = new Vector3(0.0f, 0.0f, 0.0f);
		// Squared distance, so 2 means about 1.41 units. Outside it the enemy runs and the attack
		// timer resets; inside it stops and the timer builds.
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
		
		// Each physics step moves velocity 10% of the way to the target, so speed ramps in and out
		// rather than snapping.
		rigidbody.velocity = Vector3.Lerp(rigidbody.velocity, lPlayerUnitVector, 0.1f);
	}

	protected override bool OverridePreAttack()
	{
		return true;
	}
}
