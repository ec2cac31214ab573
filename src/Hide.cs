/*
 * Offers HideMe, which switches its own GameObject off.
 */
using UnityEngine;

public class Hide : MonoBehaviour {
	
	
	private void HideMe() {
		gameObject.SetActive(false);
	}
}
