/*
 * Pins this object at a fixed offset from another object each LateUpdate, after Update movement;
 * Initialize must set the target first.
 */
using UnityEngine;

public class FollowPositionScript : MonoBehaviour {
	
	private GameObject pFollowObject;
	private Vector3 pRelativePosition;
	
	public void Initialize(GameObject aFollowObject, Vector3 aRelativePosition) {
		this.pFollowObject = aFollowObject;
		this.pRelativePosition = aRelativePosition;
	}

	void LateUpdate () {
		this.transform.position = this.pFollowObject.transform.position + this.pRelativePosition;
	}
}
