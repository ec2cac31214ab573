/*
 * Animates three arena gates that sink when opened and rise back after a pause. OpenGate plays the
 * open sound, zeroes that gate's timer and sets its opening flag. Update then lowers the gate 3
 * units per second until it passes y -2, clears the flag and plays the close sound. With the flag
 * clear, the timer climbs for about a second. It is then clamped to 1 while the gate rises 1.2
 * units per second and snaps to y 0.
 */
using UnityEngine;

public class ArenaGateManager : MonoBehaviour {
	
	#region LOCALS
	private GameObject
	pGateA,
	pGateB,
	pGateC;
	
	private float
	pGateTimeA,
	pGateTimeB,
	pGateTimeC;
	
	private bool
	pGateAOpening, 
	pGateBOpening, 
	pGateCOpening;
	#endregion
	
	#region INIT
	// Use this for initialization
	public void Awake(){
		Scripts.arenaGateManager = this;
	}
	public void Start () {
		pGateA = GameObject.Find("ArenaGateA");
		pGateB = GameObject.Find("ArenaGateB");
		pGateC = GameObject.Find("ArenaGateC");
		// Starting above 1 makes each gate begin closing on the first frame rather than waiting a
		// second.
		pGateTimeA = 4f;
		pGateTimeB = 4f;
		pGateTimeC = 4f;
		pGateAOpening = false; 
		pGateBOpening = false; 
		pGateCOpening = false;
	}
	#endregion
	
	#region UPDATE
	// Update is called once per frame
	public void Update () {
		if (!pGateAOpening){
			if ( pGateTimeA > 1 ){ //Cierra la puerta de Spawn
				pGateTimeA = 1;
				// Rising from -2 takes about 1.7 seconds at 1.2 units per second; the else branch
				// pins the gate at exactly 0 once it reaches or overshoots it.
				if ( pGateA.transform.position.y < 0 ){
					pGateA.transform.position = new Vector3( pGateA.transform.position.x, pGateA.transform.position.y+Time.deltaTime*1.2f, pGateA.transform.position.z );
				}else{
					pGateA.transform.position = new Vector3( pGateA.transform.position.x, 0, pGateA.transform.position.z );
				}
			}else{
				pGateTimeA += Time.deltaTime;
			}
		}else{	//ABRE LA PUERTA
			if ( pGateA.transform.position.y >= -2 ){
				pGateA.transform.position = new Vector3( pGateA.transform.position.x, pGateA.transform.position.y-Time.deltaTime*3, pGateA.transform.position.z );
			}else{
				// The timer was left at 0 while opening, so the gate now stays down until the
				// timer counts past 1.
				pGateAOpening= false;
				Scripts.audioManager.PlaySFX("Effects/CloseGate");
			}
		}
		
		if (!pGateBOpening){
			if ( pGateTimeB > 1 ){ //Cierra la puerta de Spawn
				pGateTimeB = 1;
				if ( pGateB.transform.position.y < 0 ){
					pGateB.transform.position = new Vector3( pGateB.transform.position.x, pGateB.transform.position.y+Time.deltaTime*1.2f, pGateB.transform.position.z );
				}else{
					pGateB.transform.position = new Vector3( pGateB.transform.position.x, 0, pGateB.transform.position.z );
				}
			}else{
				pGateTimeB += Time.deltaTime;
			}
		}else{	//ABRE LA PUERTA
			if ( pGateB.transform.position.y >= -2 ){
				pGateB.transform.position = new Vector3( pGateB.transform.position.x, pGateB.transform.position.y-Time.deltaTime*3, pGateB.transform.position.z );
			}else{
				pGateBOpening= false;
				Scripts.audioManager.PlaySFX("Effects/CloseGate");
			}
		}
		
		if (!pGateCOpening){
			if ( pGateTimeC > 1 ){ //Cierra la puerta de Spawn
				pGateTimeC = 1;
				if ( pGateC.transform.position.y < 0 ){
					pGateC.transform.position = new Vector3( pGateC.transform.position.x, pGateC.transform.position.y+Time.deltaTime*1.2f, pGateC.transform.position.z );
				}else{
					pGateC.transform.position = new Vector3( pGateC.transform.position.x, 0, pGateC.transform.position.z );
				}
			}else{
				pGateTimeC += Time.deltaTime;
			}
		}else{	//ABRE LA PUERTA
			if ( pGateC.transform.position.y >= -2 ){
				pGateC.transform.position = new Vector3( pGateC.transform.position.x, pGateC.transform.position.y-Time.deltaTime*3, pGateC.transform.position.z );
			}else{
				pGateCOpening= false;
				Scripts.audioManager.PlaySFX("Effects/CloseGate");
			}
		}
	}
	#endregion
	
	public void OpenGate( string aGate ){
		Scripts.audioManager.PlaySFX("Effects/OpenGate");
		// Names other than "A", "B" or "C" still play the open sound but move no gate.
		switch ( aGate )
		{
			case "A":
			pGateTimeA = 0f;
			pGateAOpening = true;
			break;
			
			case "B":
			pGateTimeB = 0f;
			pGateBOpening = true;
			break;
			
			case "C":
			pGateTimeC = 0f;
			pGateCOpening = true;
			break;
		}
	}
}
