/*
 * Static helpers that turn a unit to face a direction by yaw alone. The unsigned angle from +z is
 * negated when x is negative, so (-1,0,0) gives a yaw of -90 degrees.
 */
using UnityEngine;

public class UnitFunctions {
	
	public UnitFunctions() {}
	
	public static void MatchRotationToVelocity(GameObject aUnit){
		
		float angle = Vector3.Angle(Vector3.forward,aUnit.rigidbody.velocity);
		if(aUnit.rigidbody.velocity.x < 0) {angle = -angle;}
		
		aUnit.transform.rotation = Quaternion.Euler(0,angle,0);
		
	}
	
	
	
	public static void MatchRotationToVector (GameObject aUnit,Vector3 aVector){
		
		float angle = Vector3.Angle(Vector3.forward,aVector);
		if(aVector.x < 0) {angle = -angle;}
		
		aUnit.transform.rotation = Quaternion.Euler(0,angle,0);
		
	}
	
	/// <summary>
	/// Blends from the current rotation: 0 keeps it, and 1 snaps to the target.
	/// </summary>
	public static void LerpRotationToVector (GameObject aUnit,Vector3 aVector, float aPercentage){
		
		float angle = Vector3.Angle(Vector3.forward,aVector);
		if(aVector.x < 0) {angle = -angle;}
		
		aUnit.transform.rotation = Quaternion.Lerp(aUnit.transform.rotation,Quaternion.Euler(0,angle,0),aPercentage);
	
		
	}
	
}
