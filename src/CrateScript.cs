/*
 * Gives a crate buoyancy in the arena blood and a short shader flash when it is hit.
 */
using UnityEngine;

public class CrateScript : MonoBehaviour 
{
	private bool pSkipFirstHit = false;
	private float pShaderHitTime = 0;

	// Use this for initialization
	void Start () 
	{
		renderer.sharedMaterial.SetFloat("_Hit",0);
	}
	
	void FixedUpdate () 
	{
		float tBloodHeight = Scripts.arenaBloodManager.pBloodLevel;

		float tGotHeight = rigidbody.transform.position.y;

		// Below the blood level, pushes up against gravity in proportion to depth, times 1.1,
		// unless gore is off.
		if(tGotHeight < tBloodHeight && !Data.noGore)
		{
			rigidbody.AddForce((tBloodHeight - tGotHeight) * -UnityEngine.Physics.gravity * 1.1f);
		}
		// Hit sets 0.25; the value drops by frame time into _Hit until it passes -0.05.
		if(pShaderHitTime >= -0.05f)
		{
			pShaderHitTime -= Time.deltaTime;
			renderer.sharedMaterial.SetFloat("_Hit",pShaderHitTime);
		}

	}

	public void Hit()
	{
		pShaderHitTime = 0.25f;
	}

	void OnCollisionEnter(Collision collision)
	{
		// The first contact is silent; later impacts above 25 units per second play a sound.
		if(!pSkipFirstHit)
		{
			pSkipFirstHit = true;
			return;
		}
		if (collision.relativeVelocity.magnitude > 25) 
		{
			Scripts.audioManager.PlaySFX("Effects/CrateHitGround" + UnityEngine.Random.Range(1,4));
		}
	}
}
