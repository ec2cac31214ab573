/*
 * Moves an arrow straight along its forward axis. It hits the player when within one unit on the
 * ground plane, or is removed once outside the arena bounds. In either case its trail stops
 * generating and is destroyed two seconds later.
 */
using UnityEngine;

public class ArrowScript : MonoBehaviour {
	
	#region LOCALS
	private float pSpeed = 1;
	private TrailScript2 pTrail;
	#endregion
	
	#region METHODS
	public void Init( float aSpeed ){
		pSpeed = aSpeed;
		
		GameObject go = new GameObject("TrailPos");
		go.transform.parent = transform;
		go.transform.localPosition = new Vector3(0,0,-0.3f);
		
		pTrail = TrailScript2.AddTrail( go );
		pTrail.trailDecay = 0.015f;
	}
	
	#endregion
	
	#region UPDATE
	
	private void Update(){
		transform.position += transform.forward * pSpeed * Time.deltaTime;
		
		// Height is dropped from both points, so only horizontal distance counts; sqrMagnitude
		// below 1 means closer than 1 unit.
		Vector3 p1 = new Vector3( GameData.player.playerScript.transform.position.x, 0, GameData.player.playerScript.transform.position.z ) ;
		Vector3 p2 = new Vector3( transform.position.x, 0, transform.position.z );
		
		Vector3 vecD = p1 - p2;
		
		if( vecD.sqrMagnitude < 1 )
		{
			GameData.player.playerScript.GotHit( transform.position );
			Scripts.audioManager.PlaySFX( "Effects/AttackBowArrowHit" );
			Destroy( gameObject );
			pTrail.generatingTrail = false;
			Destroy( pTrail, 2 );
		}
		else if ( Mathf.Abs( transform.position.x ) > 22 || Mathf.Abs( transform.position.z ) > 13 )
		{
			Destroy( gameObject );
			pTrail.generatingTrail = false;
			Destroy( pTrail, 2 );
		}
		
	}
	
	#endregion
}
