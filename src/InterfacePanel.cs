/*
 * Drives the in-game HUD. Each frame it copies the equipment sprites, health units, score and wave
 * from global game state into the widgets. It also spawns timed popups for pickups, kill streaks,
 * waves and upgrades. PickUp is the hub: InterfacePanelSequence, InitiateWaveDone and
 * KillStreakDone all route through it, and it also adds pickup score and pulses the score label.
 * AddScore and KillStreakUp share killStreakAmount with KillStreakDone, which turns the count into
 * a streak popup and resets it. Start must run before Update, because Update indexes
 * healthUnitsList, which is built there.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class InterfacePanel : MonoBehaviour
{
	public InterfaceScript interfaceScript;
	public GameObject interfacePanel;

	public GameObject ScorePanel;
	public GameObject WavePanel;
	public GameObject StatusPanel;

	public UISprite weaponIcon;
	public UISprite shieldIcon;
	public UISprite weaponIconTouch;
	public UISprite shieldIconTouch;
	public UISprite characterIcon;

	public GameObject healthUnitsParent;
	public GameObject healthUnitBlink;

	public UILabel scoreLabel;
	public UILabel waveLabel;
	
	public GameObject scoreParent;
	public GameObject scorePrefab;	

	public GameObject pickUps;
	public GameObject pickUpPrefab;
	public GameObject statusPrefab;
	public GameObject upgradePrefab;
	/// <summary>
	/// Kills in the current streak. KillStreakUp increments it, KillStreakDone reads it and resets
	/// it to 0, and the end of the start sequence also resets it.
	/// </summary>
	private int killStreakAmount = 1;
	public GameObject killStreak;
	public GameObject branding;

	public Localization localization;
	/// <summary>
	/// Holds the direct children of healthUnitsParent in hierarchy order. Update indexes the first
	/// ten of them, so the parent needs at least ten children.
	/// </summary>
	private List<Transform> healthUnitsList;

	void Awake () {
		// Runs in Awake, so the score panel is on before any Start runs.
		interfaceScript.scoreDynamicPanel.SetActive(true);
	}
	// Use this for initialization
	void Start () 
	{
		GameObject.Find("Main Camera").GetComponent<CameraScript>().state = CameraScript.State.GAME;
		healthUnitsList = new List<Transform>();
		// Iterating a Transform yields only its direct children in sibling order, so health unit i
		// is the i-th child.
		foreach (Transform _t in healthUnitsParent.transform) 
		{
			healthUnitsList.Add(_t);
		}
		Scripts.interfaceScript.UpdateInterfacePlatform();
		localization = GameObject.Find("Localization").GetComponent<Localization>();
	}  

	void OnEnable () 
	{					
		if(Data.platform == "PC")
		{
			branding.SetActive(true);
		}
		else
		{
			branding.SetActive(false);
		}		
	}

	// Update is called once per frame
	void Update () 
	{
		weaponIcon.spriteName = GameData.rightHandEquip;
		weaponIconTouch.spriteName = GameData.rightHandEquip;		
		shieldIcon.spriteName = GameData.leftHandEquip;
		shieldIconTouch.spriteName = GameData.leftHandEquip;
		characterIcon.spriteName = Scripts.playerScript.armor;

		// Unit i is shown when i < maxHealth and drawn full when i < health. For example,
		// maxHealth 6 and health 4 give units 0–3 full, 4–5 empty and 6–9 hidden.
		for(int _i = 0; _i < 10; _i++)		
		{
			healthUnitsList[_i].gameObject.SetActive(_i <= Scripts.playerScript.maxHealth-1);

			if(_i <= Scripts.playerScript.health-1)
			{
				healthUnitsList[_i].GetComponent<UISprite>().spriteName = "HealthUnit";
			}
			else
			{
				healthUnitsList[_i].GetComponent<UISprite>().spriteName = "HealthUnitEmpty";
			}				
		}

		// Only switches the low-health blink off; this method never turns it on.
		if(Scripts.playerScript.health != 1) { healthUnitBlink.SetActive(false); }

		scoreLabel.text = GameData.player.score.ToString();
		waveLabel.text = WaveManager.wave.ToString();		
	}

	public void OnInterfacePanel()
	{		
		StartCoroutine(InterfacePanelSequence());	
	}

	/// <summary>
	/// Hides the black bars and enables input after 1 s. After a further 1.5 s it shows the
	/// StartFight popup and clears the streak, so the next kill counts as 1.
	/// </summary>
	public IEnumerator InterfacePanelSequence()
	{
		Debug.Log("InterfacePanelSequence started for scene:"+ Data.scene);

		interfaceScript.overlayPanel.transform.Find("BlackBars").gameObject.SetActive(false);

		// Yielding a nested coroutine suspends this sequence until that wait has fully finished.
		yield return StartCoroutine(WaitForSecondsSkippable(1f));
		Scripts.levelScript.AcceptUserInput();
			
		yield return StartCoroutine(WaitForSecondsSkippable(1.5f));
		PickUp("StartFight");
		killStreakAmount = 0;

		Debug.Log("InterfacePanelSequence ended!");
	}	

	public void InitiateWaveDone()
	{	
		Scripts.audioManager.PlaySFX("Interface/Ready");
		Scripts.audioManager.PlaySFX("Effects/AudienceCheer");		
		PickUp("WaveCleared");

	}		

	public void DestroyDynamics()
	{
		DestroyPanelDynamic();
		DestroyMultiplierDynamic();
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so the tagged objects still exist for the rest
	/// of this frame.
	/// </summary>
	public void DestroyPanelDynamic()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("PanelDynamic");
		foreach (GameObject go in gos)
		{
			Destroy(go);			
		}
	}

	public void DestroyMultiplierDynamic()
	{
		GameObject[] gos = GameObject.FindGameObjectsWithTag("MultiplierDynamic");
		foreach (GameObject go in gos)
		{
			Destroy(go);			
		}
	}

	public void PickUp(string pickUp)
	{
		PickUp(pickUp, 0);
	}

	/// <summary>
	/// Builds and shows one popup for pickUpName. It works in this order: localized texts, then
	/// per-name colours, sounds, prefab and score from the switch, then overrides based on
	/// substrings of the name, then score and sounds, and finally the popup itself. A nonzero score
	/// skips the localized description, leaving the placeholder string unless a case writes its
	/// own.
	/// </summary>
	public void PickUp(string pickUpName, int score)
	{
		Debug.Log("PickUp called: " + pickUpName + ", score: " + score);

		GameObject pref = pickUpPrefab;
		string tag = "PickUpDynamic";
		bool initGo = true;
		// Lifetime in seconds, handed to the popup's AutoDestruct below.
		float duration = 5f;
		string header = "HeaderText";
		string description = "DescriptionText";

		header = localization.Get(pickUpName+"HeaderText");
		if(score == 0) description = localization.Get(pickUpName+"DescriptionText");
		// If localization returns the key itself there is no entry, so an EMPTY marker is shown
		// instead of the raw key.
		if(header == pickUpName+"HeaderText") header = "EMPTYHEADER";
		if(description == pickUpName+"DescriptionText") description = "EMPTYDESCRIPTION";

		Vector3 iconScale = new Vector3(0, 0, 0);
		Vector3 iconRotation = new Vector3(0, 0, 0);

		string sound = "None";
		string sound2 = "None";

		GameObject _pu;
		Transform _t;

		Color headerColor = new Color(1f, 1f, 1f, 1f);
		Color headerStrokeColor = new Color(1f, 1f, 1f, 0f);

		Color bodyColor = new Color(1f, 1f, 1f, 1f);
		Color bodyStrokeColor = new Color(1f, 1f, 1f, 0f);

		Color overlordColor =  new Color(0.992156862745098f, 0.32156862745098f, 0.0823529411764706f, 1f);
		Color sepheroColor =  new Color(0.0f, 0.772549019607843f, 0.333333333333333f, 1f);
		Color mercenaryColor = new Color(0.0784313725490196f, 0.705882352941176f, 0.784313725490196f, 1f);
		Color headhunterColor = new Color(1f, 0.823529411764706f, 0.329411764705882f, 1f);
		Color gladiatorColor = new Color(0.737254901960784f, 0.109803921568627f, 0.109803921568627f, 1f);


		Color doubleKillColor = new Color(1f, 0.333333333333333f, 0.835294117647059f, 1f);
		Color tripleKillColor = new Color(0.694117647058824f, 0.137254901960784f, 0.674509803921569f, 1f);

		Color waveColor = new Color(0.949019607843137f, 0.741176470588235f, 0.305882352941176f, 1f);

		float iconScaleFactor = 1f;

		// The gem cases replace score, so PickUp("Ruby") adds 10000 and shows "+10000" whatever
		// score was passed.
		switch(pickUpName)
		{	
			case "Gold":
				headerColor = Color.white;
				headerStrokeColor = Color.black;
				score = 1000;
				description = "+"+score;
				sound = "PickUps/PickUpGold";
				break;
			case "Diamond":
				headerColor = Color.white;
				headerStrokeColor = Color.black;
				score = 5000;
				description = "+"+score;
				sound = "PickUps/PickUpDiamond";
				break;
			case "Ruby":
				headerColor = Color.white;
				headerStrokeColor = Color.black;
				score = 10000;
				description = "+"+score;
				sound = "PickUps/PickUpRuby";
				break;
			case "StartFight":
				pref = statusPrefab;
				iconScaleFactor = 1f;
				sound = "Effects/Start";
				sound2 = "PickUps/PickUpGetReady";
				break;
			case "WaveCleared":
				pref = statusPrefab;
				iconScaleFactor = 0.75f;
				sound = "Interface/Ready";
				sound2 = "Effects/AudienceCheer";
				break;
			case "NewWave":
				pref = statusPrefab;
				iconScaleFactor = 0.75f;
				sound = "Effects/Start";
				sound2 = "Effects/AudienceCheer";
				// The header is rebuilt from the localized WaveText and the current wave, giving
				// the text followed by " 3" on wave 3.
				header = localization.Get("WaveText") +" "+ WaveManager.wave;
				break;
			case "BonusSpeed":
				pref = pickUpPrefab;
				break;
			case "Detonator":
				headerColor = gladiatorColor;
				headerStrokeColor = Color.black;
				break;
			case "FlameBurst":
				headerColor =  headhunterColor;
				headerStrokeColor = overlordColor;
				sound = "PickUps/PickUpFlameBurst";
				break;
			case "Nitro":
				headerColor = mercenaryColor;
				headerStrokeColor = Color.blue;
				sound = "PickUps/PickUpNitro";
				break;
			case "Repair":
				headerColor = sepheroColor;
				headerStrokeColor = Color.green;
				sound = "PickUps/PickUpRepair";
				break;
			case "HiddenPackage":
				description = localization.Get("HiddenPackageDescriptionText")+" "+(GameData.medalProgression["Medal"+8].i+1)+" / 10";
				headerColor = headhunterColor;
				headerStrokeColor = tripleKillColor;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;
				sound = "PickUps/PickUpItem";
				break;
			case "Rage":
				headerColor = gladiatorColor;
				headerStrokeColor = Color.black;
				sound = "PickUps/PickUpRage";
				break;
			case "Fury":
				headerColor = mercenaryColor;
				headerStrokeColor = Color.white;
				sound = "PickUps/PickUpFury";
				break;
			case "Heal":
				headerColor = sepheroColor;
				headerStrokeColor = headhunterColor;
				sound = "PowerUps/PowerUpHeal";
				break;
			// The streak cases show the bonus that KillStreakDone passes in as score, e.g. "+200".
			case "DoubleKill":
				description = "+"+score;
				headerColor = headhunterColor;
				headerStrokeColor = Color.black;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;
				sound = "PickUps/PickupDoubleKill";
				sound2 = "PickUps/PickUpBonus";
				break;	
			case "TripleKill":
				description = "+"+score;
				headerColor = overlordColor;
				headerStrokeColor = Color.black;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;
				sound = "PickUps/PickupTripleKill";
				sound2 = "PickUps/PickUpBonus";
				break;	
			case "MultiKill":
				description = "+"+score;
				headerColor = gladiatorColor;
				headerStrokeColor = Color.black;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;
				sound = "PickUps/PickupMultiKill";
				sound2 = "PickUps/PickUpBonus";
				break;
			case "UltraKill":
				description = "+"+score;
				headerColor = doubleKillColor;
				headerStrokeColor = Color.black;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;
				sound = "PickUps/PickupUltraKill";
				sound2 = "PickUps/PickUpBonus";
				break;
			case "GodLikeKill":
				description = "+"+score;
				headerColor = tripleKillColor;
				headerStrokeColor = Color.black;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;
				sound = "PickUps/PickupGodLikeKill";
				sound2 = "PickUps/PickUpBonus";
				break;
			default:
				headerColor = Color.white;
				headerStrokeColor = Color.black;
				bodyColor = Color.white;
				bodyStrokeColor = Color.black;				
				break;
		}

		// Runs after the switch, so it overrides the switch's colours. StartFight, WaveCleared and
		// NewWave all match and get the wave header colour.
		if(pickUpName.Contains("Wave") || pickUpName.Contains("Start"))
		{
			headerColor = waveColor;
			headerStrokeColor = Color.black;
			bodyColor = Color.white;
			bodyStrokeColor = Color.black;
		}

		// These substring checks are independent. A name that matches several takes the icon
		// scale, rotation and sound of the last match.
		if(pickUpName.Contains("PlayerCharacter")){
			pref = upgradePrefab;				
			iconScale = new Vector3(395.2f, 603.2f, 1f);
			sound = "Interface/LevelUp";
			sound2 = "Effects/AudienceCheer";
		}
		if(pickUpName.Contains("Melee")){
			pref = upgradePrefab;				
			iconScale = new Vector3(270f, 645f, 1f);
			iconRotation = new Vector3(0f, 0f, -35f);	
			sound = "Effects/AudienceCheer";				
		}
		if(pickUpName.Contains("Shield")){
			pref = upgradePrefab;				
			iconScale = new Vector3(395.2f, 603.2f, 1f);
			iconRotation = new Vector3(0f, 0f, -20f);
			sound = "Effects/AudienceCheer";
		}

		// Basic items without Deluxe or Long still grant score and sound, but show no popup.
		if(pickUpName.Contains("Basic") && !pickUpName.Contains("Deluxe") && !pickUpName.Contains("Long"))
		{
			initGo = false;
		}

		// Adds to the total that Update displays and pulses the score label; gems reach here with
		// their fixed value.
		if(score != 0)
		{
			GameData.player.score += score;
			ScoreUp();			
		}

		if(sound != "None")
		{
			Scripts.audioManager.PlaySFX(sound);
		}
		if(sound2 != "None")
		{
			Scripts.audioManager.PlaySFX(sound2);
		}
  
		// Skipped when the pickUps container is inactive, but the score and sounds above have
		// already been applied.
		if(initGo && pickUps.gameObject.activeSelf)		
		{			
			// Removes every object tagged PickUpDynamic, so a new popup replaces the one on
			// screen.
			GameObject[] gos = GameObject.FindGameObjectsWithTag(tag);
			foreach (GameObject go in gos)
			{
				Destroy(go);			
			}

			_pu = Instantiate(pref, transform.position, transform.rotation) as GameObject;
			_t = _pu.GetComponent<Transform>();
			_t.parent = pickUps.transform;
			// Zeroing the local position after parenting centres the popup on the container.
			_pu.transform.localPosition = new Vector3(0, 0, 0);
			_pu.transform.localScale = new Vector3(iconScaleFactor, iconScaleFactor, iconScaleFactor);

			_pu.GetComponent<AutoDestruct>().time = duration;

			// Each text has a stroke twin that shows the same string in its own colour.
			UILabel Header = _pu.transform.Find("Header").GetComponent<UILabel>();
			UILabel HeaderStroke = _pu.transform.Find("HeaderStroke").GetComponent<UILabel>();
			Header.text = header;
			Header.color = headerColor;
			HeaderStroke.text = header;
			HeaderStroke.color = headerStrokeColor;

			UILabel Description = _pu.transform.Find("Description").GetComponent<UILabel>();
			UILabel DescriptionStroke = _pu.transform.Find("DescriptionStroke").GetComponent<UILabel>();
			Description.text = description;
			Description.color = bodyColor;
			DescriptionStroke.text = description;
			DescriptionStroke.color = bodyStrokeColor;

			// The icon sprite is looked up by the pickup name itself, so the atlas needs a sprite
			// for each name used.
			_pu.transform.Find("Icon").GetComponent<UISprite>().spriteName = pickUpName;

			// A zero x leaves the prefab's own icon scale.
			if(iconScale.x > 0){
				_pu.transform.Find("Icon").localScale = iconScale;
			}
			if(iconScale.x < 0){
				_pu.transform.Find("Icon").GetComponent<UISprite>().MakePixelPerfect();
			}
			if(iconRotation.z != 0){
				_pu.transform.Find("Icon").localEulerAngles = iconRotation;
			}
		}
	}

	/// <summary>
	/// Counts a kill for the streak, plays the score sound, pulses the total and spawns a floating
	/// label showing aScore at the hit point. It does not change GameData.player.score itself.
	/// </summary>
	public void AddScore(int aScore, Vector3 aPoint)
	{			
		KillStreakUp();

		float _panelSize = interfaceScript.gameObject.GetComponent<ResizePanels>().panelSize;

		Scripts.audioManager.PlaySFX("Interface/Score");
		ScoreUp();

		GameObject g;
		Vector3 v;
		v = new Vector3();
		g = Instantiate(scorePrefab) as GameObject;
		g.name = "scorePrefab";
		g.layer = scoreParent.layer;

		Transform _t = g.GetComponent<Transform>();
		_t.parent = scoreParent.transform;

		// 114 units scaled by panelSize, so a panelSize of 0.5 gives a 57 by 57 label.
		_t.localScale = new Vector3(114 * _panelSize, 114 * _panelSize , 1);

		v.x = aPoint.x;
		// Y is flipped and lifted by 15 units, so aPoint (200, 100) becomes local (200, -85, 0).
		v.y = -aPoint.y + 15f;
		_t.localPosition = v;
		g.GetComponent<UILabel>().text = aScore.ToString(); 
	}

	public void ScoreUp()
	{
		// Reset before Play restarts the pulse from the beginning, even if the tween is midway.
		scoreLabel.GetComponent<TweenScale>().Reset();
		scoreLabel.GetComponent<TweenScale>().Play(true);
	}

	public void WaveUp()
	{
		waveLabel.GetComponent<TweenScale>().Reset();
		waveLabel.GetComponent<TweenScale>().Play(true);
	}

	public void KillStreakUp()
	{	
		killStreakAmount++;
		Debug.Log("KillStreakUp received and is now: "+killStreakAmount);
		killStreak.SetActive(true);
		killStreak.GetComponent<TweenScale>().Reset();
		killStreak.GetComponent<TweenScale>().Play(true);

		GameObject killStreakValue = killStreak.transform.Find("ValueLabel").gameObject;
		UILabel killStreakValueLabel = killStreakValue.GetComponent<UILabel>();
		killStreakValueLabel.text = killStreakAmount.ToString();
		killStreakValue.GetComponent<TweenScale>().Reset();
		killStreakValue.GetComponent<TweenScale>().Play(true);

		// The first kill of a streak places the counter at x -160 with no sound. From the second
		// kill on, it moves to +160 and plays the counter sound.
		if(killStreakAmount > 1){
			killStreak.transform.localPosition = new Vector3( 160f, 0 , 0);	
			Scripts.audioManager.PlaySFX("Interface/KillStreakCounter");		
		}else{
			killStreak.transform.localPosition = new Vector3( -160f, 0 , 0);
		}
	}	

	/// <summary>
	/// Maps the finished streak to a popup and bonus: 2 gives DoubleKill 200, 3 gives TripleKill
	/// 300, 4–5 give MultiKill 500, 6–10 give UltraKill 1000, and more than 10 gives GodLikeKill
	/// 5000; 0 or 1 gives nothing. It then resets the count and hides the counter.
	/// </summary>
	public void KillStreakDone()
	{
		Debug.Log("InterfacePanelScript KillStreakDone received: "+killStreakAmount);
		if(killStreakAmount == 2)
		{
			PickUp("DoubleKill", 200);
		}

		if(killStreakAmount == 3)
		{
			PickUp("TripleKill", 300);
		}

		if(killStreakAmount > 3 && killStreakAmount <= 5)
		{
			PickUp("MultiKill", 500);
		}

		if(killStreakAmount > 5 && killStreakAmount <= 10)
		{
			PickUp("UltraKill", 1000);
		}

		if(killStreakAmount > 10)
		{
			PickUp("GodLikeKill", 5000);
		}
		killStreakAmount = 0;
		killStreak.SetActive(false);
	}

	/// <summary>
	/// Waits for the given number of seconds.
	/// </summary>
	/// <param name="aDelaySeconds">A delay seconds.</param>

	IEnumerator WaitForSecondsSkippable(float aDelaySeconds)
	{
		// Polls Time.time once per frame until the deadline. Because Time.time is scaled time, the
		// wait stalls while Time.timeScale is 0.
		float _tTimer = Time.time + aDelaySeconds;               
		while (Time.time < _tTimer){
			yield return null;
		}
	}
}
