/*
 * Drives the arena's rising-blood effect. RaiseBlood and LowerBlood move a target level, and
 * Update eases the shown level toward it each frame. That level feeds the floor shader's _Height,
 * the fog colour and density, the blood plane's height and whether the streams and canal show.
 * Start finds the scene objects by name and adds effects to the arena prefab's direct children.
 * The gore toggle flips Data.noGore and passes the change to the player and each listed enemy;
 * while it is set, Update hides the blood and holds the fog at base values.
 */
using UnityEngine;

public class ArenaBloodManager : MonoBehaviour {
	
	#region LOCALS
	private GameObject pArenaFloor, pBloodPlane, pBloodStream, pBloodStreamPS, pBloodCanal;
	private GameObject pArena;
	
	/// <summary>
	/// Shown blood level, 0 at start; it trails pTargetBloodLevel and acts as a 0..1 blend for fog,
	/// while values above 1 lift the plane above y 0 and show the streams.
	/// </summary>
	public float pBloodLevel;
	private float pTargetBloodLevel;
	private float pCoolDown;
	
	private Color pFogColor, pBloodFogColor;
	#endregion
	
	#region INIT
	public void Awake(){
		Scripts.arenaBloodManager = this;
	}
	public void Start(){
		pFogColor = GenericFunctionsScript.ColorFromList(Data.Shared["AmbientStyle"].d["Level1"].d["FC"].l);
		pBloodFogColor = GenericFunctionsScript.ColorFromList(Data.Shared["AmbientStyle"].d["Level1"].d["BFC"].l);
		
		pArenaFloor = GameObject.Find("ArenaFloor");
		pBloodPlane = GameObject.Find( "ArenaBloodPlane" );
		pBloodStream = GameObject.Find( "ArenaBloodStream" );
		pBloodStreamPS = GameObject.Find( "ArenaBloodStreamsFX(Clone)" );
		pBloodCanal = GameObject.Find( "ArenaBloodCanal" );
		
		pArena = GameObject.Find( "Arena_Prefab(Clone)" );
		/*
		New animated elements
		*/
		for ( int i=0; i<pArena.transform.GetChildCount(); i++)
		{
			GameObject go = pArena.transform.GetChild(i).gameObject;
			
			// Fire effects are added to BowlFire and TorchFire children only with high details on
			// PC; crowd and stream scrolling are added on every setting.
			if ( Data.highDetails && Data.platform == "PC")
			{
				if ( go.name.Contains("BowlFire") ){
	        		GameObject fire =  Loader.LoadGameObject("Shared", "Effects/BowlFire");
	        		fire.transform.parent = go.transform;
	        		fire.transform.localPosition = new Vector3(0,0,0);
	        		fire.transform.localRotation = Quaternion.identity;
				}
		        if ( go.name.Contains("TorchFire") ){
					GameObject fire = Loader.LoadGameObject("Shared", "Effects/TorchFire"); 
	        		fire.transform.parent = go.transform;
	        		fire.transform.localPosition = new Vector3(0,0,0);
	        		fire.transform.localRotation = Quaternion.identity;
				}
			}
	        if ( go.name.Contains("Crowd")){
	        	go.AddComponent<CrowdScrollScript>();
	        }
	        
	        if ( go.name.Contains("ArenaBloodStream") ){
	        	TextureScrollScript blood = go.AddComponent<TextureScrollScript>();
	        	blood.ScrollVector = new Vector2 (0,1);
	        }
		}
		if ( Data.noGore ){
			pBloodPlane.SetActive(false);
			pBloodStream.SetActive(false);
			pBloodStreamPS.SetActive(false);
			pBloodCanal.SetActive(false);
			pBloodPlane.SetActive(false);
		}
	}
	
	#endregion
	
	
	#region UPDATE	
	public void Update(){
		 
		//THIS CODE IS UP HERE BECAUSE IT CONTROLS THE COOLDOWN TIMER
		if ( pCoolDown > 0f ){
			pCoolDown -= Time.deltaTime;
		}
		
		// Closes 10% of the remaining gap per frame, so from 0 toward a target of 1 the level
		// reads 0.1, then 0.19, then 0.271.
		pBloodLevel = Mathf.Lerp( pBloodLevel, pTargetBloodLevel , 0.1f );
		
		if ( !Data.noGore ){
			
			pArenaFloor.renderer.material.SetFloat("_Height", pBloodLevel);

			RenderSettings.fogColor = Color.Lerp(pFogColor, pBloodFogColor, pBloodLevel );
			// Lerp clamps t at 1, so density peaks at 0.035 once the level reaches about 1.33; at
			// level 1 it is 0.02 + 0.015 × 0.75 = 0.03125.
			RenderSettings.fogDensity = Mathf.Lerp(0.02f,0.035f, pBloodLevel * 0.75f);
			pBloodPlane.SetActive(true);
			pBloodStream.SetActive(true);
			pBloodStreamPS.SetActive(true);
			pBloodCanal.SetActive(true);
			pBloodPlane.SetActive(true);
			// During these camera states the plane is held at y 0.15 once the level exceeds 1.15;
			// below that its last position is kept.
			if ( Scripts.cameraScript.state == CameraScript.State.ENEMYINTRODUCTION || Scripts.cameraScript.state == CameraScript.State.WEAPONEQUIP ){
				
				if ( (pBloodLevel - 1f) > 0.15f ){
					pBloodPlane.transform.position = new Vector3 (0,0.15f,0);
				}
			}else{
				pBloodPlane.transform.position = new Vector3 (0,pBloodLevel-1,0);
			}
			
			if ( pBloodLevel <= 1 ){
				pBloodStream.SetActive( false );
				pBloodStreamPS.SetActive( false );
				pBloodCanal.SetActive( false );
			}else{
				pBloodStream.SetActive( true );
				pBloodStreamPS.SetActive( true );
				pBloodCanal.SetActive( true );
			}
			
		 }else{  //IF NO GORE IS ON
			pArenaFloor.renderer.material.SetFloat("_Height", 0f);
			RenderSettings.fogColor = pFogColor;
			RenderSettings.fogDensity = 0.02f; 
			pBloodPlane.SetActive(false);
			pBloodStream.SetActive(false);
			pBloodStreamPS.SetActive(false);
			pBloodCanal.SetActive(false);
			pBloodPlane.SetActive(false);
		}
		
		// This comes after the gore branches, so on the results screen it overrides the values set
		// above with the base colour and zero density.
		if ( Scripts.levelScript.flow == LevelScript.pFlowState.RESULTS ){
			RenderSettings.fogColor = pFogColor;
			RenderSettings.fogDensity = 0;
		}
	}
	#endregion
	
	#region Managers
	
	public void RaiseBlood( float fAmount ){
		// The cap is checked before adding, so the target can pass 1.5 by one amount: 1.4 + 0.3
		// gives 1.7.
		if ( pTargetBloodLevel < 1.5f )
		{	pTargetBloodLevel += fAmount;
			pCoolDown = 5f;
		}
	}
	
	public void LowerBlood( float fAmount ){
		// Lowering happens only when the target exceeds the amount, so it stays above zero; a
		// target of 0.2 ignores a request of 0.3.
		if ( pTargetBloodLevel > fAmount )
		{	pTargetBloodLevel -= fAmount;
			pCoolDown = 5f;
		}
	}
	
	public void ToggleGore(){
		if (Data.noGore)
		{
			ToggleGoreOn();
		}else{
			ToggleGoreOff();
		}
	}
	
	public void ToggleGoreOn(){
		Data.noGore = false;
		
		Scripts.playerScript.GoreOn();
		
		for (int i=0; i<GameData.enemyList.Count; i++){
			GameData.enemyList[i].GoreOn();
		}
	}
	
	public void ToggleGoreOff(){
		Data.noGore = true;
		
		Scripts.playerScript.GoreOff();
		
		for (int i=0; i<GameData.enemyList.Count; i++){
			GameData.enemyList[i].GoreOff();
		}
	}
	#endregion
}
