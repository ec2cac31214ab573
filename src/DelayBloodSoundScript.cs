/*
 * Plays a splatter sound when the object is destroyed, half a second after it spawns.
 */
using UnityEngine;

public class DelayBloodSoundScript : MonoBehaviour 
{
	void Start () 
	{
		Destroy (this.gameObject, 0.5f);	
	}

	void OnDestroy ()
	{
		Scripts.audioManager.PlaySFX("Character/Splatter"+UnityEngine.Random.Range(1,3));
	}

}
