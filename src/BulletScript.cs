/*
 * Moves a bullet forward and ray-casts against the enemy layer, calling AttemptHit on the first
 * enemy struck and then destroying itself. Init runs the same check once, so a target at
 * point-blank range is hit at once. Without an enemy hit, each frame tests crates at the bullet's
 * position and removes the bullet once it leaves the arena bounds.
 */
using UnityEngine;

public class BulletScript : MonoBehaviour {
	
	#region LOCALS
	private float pSpeed = 5;
	private TrailScript2 pTrail;
	#endregion
	
	#region METHODS
	public void Init( float aSpeed ){
		pSpeed = aSpeed;
		
		GameObject go = new GameObject("TrailPos");
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0,0,-0.3f);
		
		pTrail = TrailScript2.AddTrail( go );
		pTrail.trailDecay = 0.15f;
		
		RaycastHit hit;
		
		if ( Physics.Raycast( transform.position, transform.forward, out hit, pSpeed, 1<<	GameData.enemyLayer ) )
		{
			Transform hitRef = hit.transform;
			hitRef.GetComponent<EnemyBaseScript>().AttemptHit(false, 0, 0.3f);
			Destroy( gameObject );
			pTrail.generatingTrail = false;
			Destroy( pTrail, 2 );
		}
	}
	
	#endregion
	
	#region UPDATE
	
	private void Update(){
		transform.position += transform.forward * pSpeed * Time.deltaTime;
		RaycastHit hit;
		
		// Subtracting (0,-0.3,0) starts the ray 0.3 above the bullet, and its length equals
		// pSpeed, one second of travel.
		if ( Physics.Raycast( transform.position - new Vector3(0,-0.3f,0), transform.forward, out hit, pSpeed, 1<<	GameData.enemyLayer ) )
		{
			Transform hitRef = hit.transform;
			hitRef.GetComponent<EnemyBaseScript>().AttemptHit(false, 0, 0.3f);
			Destroy( gameObject );
			pTrail.generatingTrail = false;
			Destroy( pTrail, 2 );
		}
		else
		{
			Scripts.crateManager.CheckHitCrates ( transform.position );
			
			if ( Mathf.Abs( transform.position.x ) > 22 || Mathf.Abs( transform.position.z ) > 13 )
			{
				Destroy( gameObject );
				pTrail.generatingTrail = false;
				Destroy( pTrail, 2 );
			}
		}
	}
	
	#endregion
}
