using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Single scene UI controller. Buttons report their GameObject name, and OnButton dispatches on
/// that name, so a renamed button in the scene stops working without any error.
/// </summary>
public class InterfaceScript : MonoBehaviour {
	
	//Declarations
	
	public GameObject aboutPanel;
	public GameObject brandingPanel;
	public GameObject cinematicPanel;
	public GameObject helpPanel;
	public GameObject interfacePanel;
	public GameObject menuPanel;
	public GameObject pausePanel;
	public GameObject resultsPanel;
	public GameObject scoreDynamicPanel;
	public GameObject optionsPanel;
	public GameObject overlayPanel;
	public GameObject screenPanel;
	public GameObject trophiesPanel;
	
	public GameObject scorePrefab;
	
	public GameObject goreButton;
	
	public Localization localization;
	
	public InterfacePanel interfacePanelScript;
	
	//Vars
	private UISprite weaponIcon;
	public UILabel specialChallengerText;
	public UILabel specialChallengerStrokeText;
	
	
	private UISprite shieldIcon;
	
	//Dictionaries
	private static Dictionary<string,int> firstLookup;
	private static Dictionary<string,int> secondLookup;
	
	
	//Base functions
	
	private void Awake() {
		
		// Without a "StartUp" object this whole object is disabled before Scripts.interfaceScript
		// is set, so other scripts that reach the UI through Scripts will find nothing.
		if(GameObject.Find("StartUp")==null) {
			//We haven't started in the Start Up scene at all, error!
			Debug.LogError("Please start in the StartUp scene!");
			gameObject.SetActive(false);
			return;
		}
		
		//This is so the color transition happens smoothly on startup
		overlayPanel.SetActive(true);
		
		localization = GameObject.Find("Localization").GetComponent<Localization>();
		// Registered in Awake so other scripts can reach this instance from their own Start.
		Scripts.interfaceScript = this;
		// FindGameObjectsWithTag only returns active objects, so this has to run while both the
		// "Web" and "Touch" objects are still active. Anything it deactivates cannot be found and
		// re-enabled by a later call.
		UpdateInterfacePlatform();
	}
	
	private void Start () {
		Debug.Log("Scene is : "+Data.scene);
		
		if(Data.scene=="Menu") {
			menuPanel.SetActive(true);
			GenericFunctionsScript.Fade("FromBlackToMenu");
		} else {
			StartGame();
		}
		
		// The flow is set to MENU on both branches, so in the game branch it is set after
		// StartGame has already run.
		GameObject.Find("LevelScript").GetComponent<LevelScript>().flow = LevelScript.pFlowState.MENU;
	}
	
	private void Update () {
		
		// Fetched again every frame for as long as it is null.
		if(localization==null) {
			localization = GameObject.Find("Localization").GetComponent<Localization>();
		}
		
		//Keyboard shortcuts for testing
		
		if(Data.cheats) {
			// Cheat keys: "l" logs in, "k" requests the user, and "u" and "y" set the logged-in
			// flag on and off. Both "u" and "y" force noGore on.
			if (Input.GetKeyUp("l")) { 
				GameData.miniclipManager.LogIn();
			}
		}
		
		if(Data.cheats) {
			if (Input.GetKeyUp("k")) { 
				GameData.miniclipManager.GetUser();
			}
		}
		
		if(Data.cheats) {
			if (Input.GetKeyUp("u")) { 
				Data.noGore=true;
				Data.userLoggedIn=true;
			}
		}
		
		if(Data.cheats) {
			if (Input.GetKeyUp("y")) { 
				Data.userLoggedIn=false;
				Data.noGore=true;
			}
		}
		
		// Escape quits only outside PC, in the Menu scene, and only while the main menu panel
		// itself is showing. Escape on a submenu does nothing.
		if(Data.scene=="Menu" && Input.GetKeyDown(KeyCode.Escape) && Data.platform!="PC") {
			if(menuPanel.activeSelf) { 
				Application.Quit();
			}
		}
	}
	
	//Functions
	
	
	public void UpdateChallengerName(string name) {
		Debug.Log("Name received:"+name);
		// The key is "SpecialChallenger" plus the name received, e.g. "X" gives
		// "SpecialChallengerX". The stroke label copies the text so the outline matches.
		specialChallengerText.text = localization.Get("SpecialChallenger"+name);
		specialChallengerStrokeText.text = specialChallengerText.text;
		cinematicPanel.SetActive(true);
		
		Scripts.audioManager.PlaySFX("Effects/Start");
		Scripts.audioManager.PlaySFX("Interface/SpecialChallenger");
		Scripts.audioManager.PlaySFX("Effects/AudienceCheer");
	}
	
	//This is a function to handle a press on the mobile joystick
	
	public void ReleaseButton(GameObject go) {
		//Take name, because the name is ultimately what matters here, not the go!
		ReleaseButton(go.name);
	}
	
	/// <summary>
	/// Releasing clears the input that OnButton set to 1. Unknown names are ignored.
	/// </summary>
	public void ReleaseButton(string aButtonName) {
		Debug.Log("Interface ReleaseButton received: "+aButtonName);
		switch(aButtonName) {
		case "AttackButton":
			Scripts.playerScript.inputAttack = 0;
			break;
		case "DefendButton":
			Scripts.playerScript.inputShield = 0;
			break;
		}
	}
	
	//This is for handling all the presses of the buttons, either in-game or just for the UI
	
	public void OnButton(GameObject go) {
		//Take name, because the name is ultimately what matters here, not the go!
		OnButton(go.name);
	}
	
	public void OnButton(string aButtonName) {
		
		Debug.Log("Interface Button received: "+aButtonName);
		//Find out what button we're pressing!
		switch(aButtonName) { 
			
		//These buttons set the input to the player:
			
		case "AttackButton":
			Scripts.playerScript.inputAttack = 1;
			break;
			
		case "DefendButton":
			Scripts.playerScript.inputShield = 1;
			break;
			
		//Menu buttons:
			
		case "MenuPlayButton":
			menuPanel.SetActive(false);
			optionsPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/SelectBig");
			Scripts.audioManager.PlaySFX("Interface/StartGame");
			GenericFunctionsScript.Fade("FromZeroToBlackStartGame");
			break;
			
		case "MenuAboutButton":
			menuPanel.SetActive(false);
			optionsPanel.SetActive(false);
			aboutPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "MenuTrophiesButton":
			menuPanel.SetActive(false);
			optionsPanel.SetActive(false);
			trophiesPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "MenuLeaderboardsButton":
			//What he does anyway + disables menu:
			OnButton("LeaderboardsButton");
			break;
			
		case "MenuMoreGamesButton":
			OpenURL("BrandingURL");
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;

		//Submenu back buttons:
			
		case "AboutBackButton":
			aboutPanel.SetActive(false);
			menuPanel.SetActive(true);
			optionsPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "HelpBackButton":
			helpPanel.SetActive(false);
			// Only "Menu" restores the menu panel and only "Level" restores the pause panel.
			if(Data.scene=="Menu") {
				menuPanel.SetActive(true);
			}
			if(Data.scene=="Level") {
				pausePanel.SetActive(true);
			}
			optionsPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "TrophiesBackButton":
			trophiesPanel.SetActive(false);
			menuPanel.SetActive(true);
			optionsPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		//Pause Buttons:
			
		case "PauseQuitButton":
			pausePanel.SetActive(false);
			optionsPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/SelectBig");
			GenericFunctionsScript.Fade("FromZeroToBlackQuit");
			break;
			
		case "PauseResumeButton":
			resultsPanel.SetActive(false);
			pausePanel.SetActive(false);
			interfacePanel.SetActive(true);
			Scripts.playerScript.ActivateEasyJoystick();
			Scripts.levelScript.UnPauseGame();
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "PauseRetryButton":
			pausePanel.SetActive(false);
			optionsPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/SelectBig");
			GenericFunctionsScript.Fade("FromZeroToBlackRetry");
			break;
			
		//Results Menu buttons:
			
		case "ResultsQuitButton":
			resultsPanel.SetActive(false);
			optionsPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			GenericFunctionsScript.Fade("FromZeroToBlackQuit");
			break;
			
		case "ResultsRetryButton":
			resultsPanel.SetActive(false);
			optionsPanel.SetActive(false);
			menuPanel.SetActive(false);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			GenericFunctionsScript.Fade("FromZeroToBlackRetry");
			break;
			
		case "ResultsSubmitButton":
			//Go in world:
			OnButton("SubmitButton");
			break;
			
		//Options Buttons
			
		case "FullScreenButton":
			//No cheats needed for fullscreen, we're not hackers!
				Options.ToggleFullScreen();
				Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
		case "WindowedButton":
			//No cheats needed for fullscreen, we're not hackers!
				Options.ToggleFullScreen();
				Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "HelpButton":
			//It. 3.0: Disable pause panel too to prevent user to click button in the back
			pausePanel.SetActive(false);
			menuPanel.SetActive(false);
			optionsPanel.SetActive(false);
			helpPanel.SetActive(true);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "HighQualityButton":
			Data.highDetails=true;
			Options.SetVisuals();
            UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "LowQualityButton":
			Data.highDetails=false;
			Options.SetVisuals();
            UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "HomeButton":
			if(Data.scene=="Level") {
				OnButton("PauseQuitButton");
			}
			break;
			
		//Leaderboards and Submitscore:
			
		case "SubmitButton":
			//Past scores in Miniclip still validate, so let's submit:
			if (GameData.miniclipManager != null) {
				//We should exit fullscreen before leaving, but for debug, in the editor it can be left alone since it takes forever to get back
				if (Screen.fullScreen) {
					Screen.fullScreen = false;
				}
				screenPanel.SetActive(true);
				
				int myScore = 1000;
				
				// The score always comes from GameData.player.score. Values above 1,000,000 only
				// log a warning and are still submitted.
				myScore = GameData.player.score;
				
				if (myScore > 1000000) {
					Debug.Log("WARNING: SUBMITTING VERY HIGH SCORE!");
				}
				
				//Trying fixed value in this branding:
				uint leaderboardId = 1;
				//Miniclip says the leaderboards depend on the board and language, but since this game UI is only in English, the could also be
				string key = "Highscore";
				Debug.Log("Miniclip submitting: "+myScore+", "+leaderboardId+", "+key);
				GameData.miniclipManager.submitScore(myScore, leaderboardId, key);
				// Hiding the submit button means the score is sent at most once per results
				// screen. The screenPanel cover stays up until "ScreenButton" hides it.
				GameObject.Find("ResultsSubmitButton").SetActive(false);
				
				Scripts.audioManager.PlaySFX("Interface/SelectSmall");
				
			} else {
				Debug.LogError("Clicked subitscore button, but there's no miniclip manager! Ignored button.");
			}
			break;
			
		case "LeaderboardsButton":
			if (GameData.miniclipManager != null) {
				Scripts.audioManager.PlaySFX("Interface/Select");
				if (Screen.fullScreen) {
					//We should exit fullscreen before leaving, but for debug, in the editor it can be left alone since it takes forever to get back
					Screen.fullScreen = false;
				}
				screenPanel.SetActive(true);
				
				//Trying fixed value in this branding:
				uint leaderboardId = 1;
				//Miniclip says the leaderboards depend on the board and language, but since this game UI is only in English, the could also be
				string key = "Highscore";
				GameData.miniclipManager.ToLeaderboards(leaderboardId, key);
				
			} else {
				Debug.LogError("Clicked leaderboards button, but there's no miniclip manager! Ignored button.");
			}
			break;
			
		case "ScreenButton":
			Debug.Log("ScreenButton pressed, deactiving overlay");
			screenPanel.SetActive(false);
			break;
			
		//Remaining In-game buttons:
		
		case "PauseButton":
			pausePanel.SetActive(true);
			optionsPanel.SetActive(true);
			Scripts.playerScript.DeactivateEasyJoystick();
			Scripts.levelScript.PauseGame();
			// Music drops to MusicPauseVolume while paused; unPauseGame sets it back to
			// MusicVolume.
			Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicPauseVolume"].f);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "SoundOffButton":
			// Sound is a single switch: effects and music are always muted or unmuted together,
			// and the choice is saved immediately.
			Data.muteAllSound = true;
			Data.sfx = false;
			Scripts.audioManager.MuteSFX(true);
			Data.muteAllSound = true;
			Data.music = false;
			Scripts.audioManager.MuteMusic(true);
            UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "SoundOnButton":
			Data.muteAllSound = false;
			Data.sfx = true;
			Scripts.audioManager.MuteSFX(false);
			Data.muteAllSound = false;
			Data.music = true;
			Scripts.audioManager.MuteMusic(false);
            UserData.Save();
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "GoreButton":
			// The sounds and the blood manager call follow the new value after the toggle, and the
			// choice is then saved.
			Data.noGore = (!Data.noGore);
			if(!Data.noGore) {
				Scripts.audioManager.PlaySFX("Character/HitFlesh1");		
				Scripts.audioManager.PlaySFX("Effects/AudienceCheer");
				Scripts.arenaBloodManager.ToggleGoreOn();
			} else {
				Scripts.audioManager.PlaySFX("Interface/SelectSmall");
				Scripts.audioManager.PlaySFX("Effects/AudienceBooh");
				Scripts.arenaBloodManager.ToggleGoreOff();
			}
            UserData.Save();
			break;
			
		//"More Games" buttons:
			
		case "MoreGamesButton":
			OpenURL("BrandingURL");
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "BrandingButton":
			OpenURL("BrandingURL");
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
			
		case "Branding2Button":
			OpenURL("Branding2URL");
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
		
		case "SelriVoBrandingButton":
			// These three buttons call window.open directly instead of OpenURL, so neither
			// clickLinks nor the branding rules apply to them.
			string selriVoBrandingURL = GameObject.Find("Localization").GetComponent<Localization>().Get("BrandingURL");
			string selriVoEval = "window.open(\""+selriVoBrandingURL+"\", \"_blank\")";
			Application.ExternalEval(selriVoEval);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
		
		case "SelriVoFacebookButton":
			string selriVoFacebookURL = GameObject.Find("Localization").GetComponent<Localization>().Get("FacebookURL");
			string selriVoFacebookEval = "window.open(\""+selriVoFacebookURL+"\", \"_blank\")";
			Application.ExternalEval(selriVoFacebookEval);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
		
		case "SelriVoTwitterButton":
			string selriVoTwitterURL = GameObject.Find("Localization").GetComponent<Localization>().Get("TwitterURL");
			string selriVoTwitterEval = "window.open(\""+selriVoTwitterURL+"\", \"_blank\")";
			Application.ExternalEval(selriVoTwitterEval);
			Scripts.audioManager.PlaySFX("Interface/SelectSmall");
			break;
		}
	}
	
	//These 3 functions are used in conjunction with the knockback fade messages.
	
	public void UnpauseFade() {
		
		Scripts.levelScript.UnPauseGame();
		
		//Destroy current fade (starting black or white)
		DestroyObject(GameObject.Find("Fade(Clone)"));
		
		//Do the inverse of black when we started, which is going back to nothing
		GenericFunctionsScript.Fade("FromWhiteToZeroUnpause");
	}
	
	public void StartGame(){
		//Start StartGame Flow:
		GameObject.Find("LevelScript").GetComponent<LevelScript>().startButtonPressed = true;
		
		// The fade starts before LevelScript.StartGame, so the level begins under the fade.
		GenericFunctionsScript.Fade("FromBlackToZero");
		//new: calls StartWave on LevelScript, gets back to interface
		GameObject.Find("LevelScript").GetComponent<LevelScript>().StartGame();
		
		Scripts.audioManager.PlayMusic("GladiatorGame/Start", Data.Shared["Misc"].d["MusicVolume"].f);
		
		//Fake audience cheering
		Scripts.audioManager.PlaySFX("Effects/AudienceIdle", 1, -1);
		
		//Reveal black bars here, I want them to go away on gameplay
		overlayPanel.transform.Find("BlackBars").gameObject.SetActive(true);
	}
	
	public void StartWave() {
		Debug.Log("InterfaceScript StartWave called!");
		optionsPanel.SetActive(true);
		interfacePanel.SetActive(true);
		// The panel is enabled before OnInterfacePanel runs on it.
		interfacePanel.GetComponent<InterfacePanel>().OnInterfacePanel();
	}
	
	public void ResumeGame(){
    }
	
	public void QuitGame(){
		Debug.Log("InterfaceScript QuitGame called!");
		// QuitGame and RetryGame both reload through levelScript.RetryGame. Only Data.scene
		// differs, and Start reads it to choose between the menu and a new game.
		Data.scene = "Menu";
		Scripts.levelScript.RetryGame();
	}
	
	public void RetryGame(){
		Debug.Log("InterfaceScript RetryGame called!");
		Data.scene="Game";
		Scripts.levelScript.RetryGame();
	}
	
	public void BackToMenu() {
		Scripts.levelScript.RetryGame();
	}
	
	public void GameOver() {
		DeactivateInterfacePanel();
	}
	
	public void Results() {
		//Hide black bars here, I want them to go away on the results screen transition
		overlayPanel.transform.Find("BlackBars").gameObject.SetActive(false);
		
		//Need this for when we retry
		cinematicPanel.SetActive(false);
		
		resultsPanel.SetActive(true);
	}
	
	//----------------
	
	//The following functions are called by other scripts
	
	public void pauseGame() {
		interfacePanel.SetActive(false);
		pausePanel.SetActive(true);
		optionsPanel.SetActive(true);
		Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicPauseVolume"].f);
		Scripts.playerScript.DeactivateEasyJoystick();
		Scripts.audioManager.PlaySFX("Interface/SelectSmall");
	}
	
	public void unPauseGame() {
		pausePanel.SetActive(false);
		interfacePanel.SetActive(true);
		Scripts.audioManager.SetMusicVolume(Data.Shared["Misc"].d["MusicVolume"].f);
		Scripts.playerScript.ActivateEasyJoystick();
		Scripts.audioManager.PlaySFX("Interface/SelectSmall");
	}
	
	//------------------------

	//PickUp and trigger interface transitions:

	public void UpdateAddedHealth() {
		Debug.Log("InterfaceScript UpdateAddedHealth called.");
		Scripts.audioManager.PlaySFX("PickUps/PickUpHealth");
	}
	
	private void UpdateHealthBar() {
		Debug.Log("InterfaceScript UpdateHealthBar called.");
	}
	
	public void UpdateLostHealth() {
		Debug.Log("InterfaceScript UpdateLostHealth called with health: "+Scripts.playerScript.health);
		// At exactly 1 health the health unit blinks instead of the "Hit" overlay; both paths play
		// the heart sound.
		if(Scripts.playerScript.health == 1) {
			Heart();
		} else {
			Overlay("Hit");
			Scripts.audioManager.PlaySFX("Interface/Heart");
		}
	}
	
	public void Heart(){
		
		Scripts.audioManager.PlaySFX("Interface/Heart");
		//Do something in the interface:
		interfacePanelScript.healthUnitBlink.SetActive(true);
		// Reset before Play so the blink restarts from the beginning on repeated hits instead of
		// continuing a running tween.
		interfacePanelScript.healthUnitBlink.GetComponent<TweenAlpha>().Reset();
		interfacePanelScript.healthUnitBlink.GetComponent<TweenAlpha>().Play(true);
	}
	
	public void UpdateAddedMaxHealth() {
		Debug.Log("InterfaceScript UpdateAddedMaxHealth called. Updating Armor: "+Scripts.playerScript.armor);
		
		interfacePanelScript.PickUp(Scripts.playerScript.armor);
	}
	
	public void UpdateWeapons() {
		Debug.Log("InterfaceScript UpdateWeapons called. Updating Weapon.");
		interfacePanelScript.PickUp(GameData.rightHandEquip);
	}
	
	public void UpdateShields() {
		Debug.Log("InterfaceScript UpdateShields called. Updating Shield.");
		interfacePanelScript.PickUp(GameData.leftHandEquip);
	}
	
	public void UpdateMedalComplete(int aMedal) {
		
		//-------
		//Find trophy name string:
		string myTrophyName = localization.Get("Trophy"+aMedal+"HeaderText");
		
		Debug.LogWarning("InterfaceScript UpdateMedalComplete. Showing Achieved Medal: "+myTrophyName);
		
		
		// ----- This is where medals are given!
		
		int awardId = aMedal;

		if (GameData.miniclipManager != null) {
			// The award id is the medal number offset by 5163. For example, medal 2 sends 5165.
			GameData.miniclipManager.giveSilentAward((uint)(awardId + 5163));
			Debug.Log("Miniclip silent award send with awardId: "+(awardId + 5163));
		} else {
			Debug.LogError("Trying to send a Miniclip silent award, but there's no miniclip manager!");
		}
		
		
	}
	
	public void UpdateWaveDone() {
		//Flash in game that wave has been completed
		interfacePanelScript.PickUp("WaveCleared");
	}
	
	public void UpdateNewWave() {
		// No "NewWave" banner is shown for the first wave.
		if(WaveManager.wave!=1) {
			interfacePanelScript.PickUp("NewWave");
		}
	}
	
	public void AddScore(int aScore, Vector3 aPoint) {
		
		//The actual function is on the interface panel:
		interfacePanelScript.AddScore(aScore, aPoint);
		
	}
	
	//------------------------
	
	//Check for overlays:
	
	public void Overlay(string overlayType) {
		//Have to check this by name, to avoid problems with scaling?
		overlayPanel.transform.Find(overlayType).gameObject.SetActive(true);
		// The overlay is looked up by child name. A name that matches no child of overlayPanel
		// makes Find return null and throws here.
		overlayPanel.transform.Find(overlayType).gameObject.GetComponent<TweenAlpha>().Reset();
		overlayPanel.transform.Find(overlayType).gameObject.GetComponent<TweenAlpha>().Play(true);
	}
	
	//-----------------------------
	
	//Check interface platform
	
	public void UpdateInterfacePlatform() {
		Debug.Log("Platform is: "+Data.platform);
		GameObject[] myObjectsWeb = GameObject.FindGameObjectsWithTag("Web");
		GameObject[] myObjectsTouch = GameObject.FindGameObjectsWithTag("Touch");
		
		if(Data.platform=="PC") {
			//Activate web objects, deactivate touch objects:
			foreach(GameObject g in myObjectsWeb) { 
				g.SetActive(true);
			}
			foreach(GameObject g in myObjectsTouch) { 
				g.SetActive(false);
			}
		} else {
			//Deactivate web objects, activate touch objects:
			foreach(GameObject g in myObjectsWeb) { 
				g.SetActive(false);
			}
			foreach(GameObject g in myObjectsTouch) { 
				g.SetActive(true);
			}
		}
	}
	
	public void ActivateInterfacePanel() {
		
		//Need to reveal the interface a beat later
		overlayPanel.transform.Find("BlackBars").gameObject.SetActive(false);
		
		interfacePanel.SetActive(true);
		optionsPanel.SetActive(true);
		
		//Hide cinematic on skip
		cinematicPanel.transform.Find("TopAnchor").gameObject.SetActive(false);
		cinematicPanel.SetActive(false);
	}
	
	public void DeactivateInterfacePanel() {
		// Mirrors ActivateInterfacePanel: black bars are shown whenever the in-game panels are
		// hidden.
		overlayPanel.transform.Find("BlackBars").gameObject.SetActive(true);
		interfacePanel.SetActive(false);
		optionsPanel.SetActive(false);
	}
	
	//----------------------
	//Start things from anim events
	public void StartYell() {
		//Wait for his animation to have time to rest on open arms pose
		Invoke("Yell", 1.5f);
	}
	
	public void Yell() {
		
		//Make Lucius yell and the audience go wild
		Scripts.audioManager.PlaySFX("Character/Lucius/LuciusYell");
		Scripts.audioManager.PlaySFX("Effects/AudienceCheer");
	}
	
	//----------------------
	
	//Open URL with all restrictions, calls extended call within Web class
	public void OpenURL(string url){
		
		string myURL;
		//Check before the call whether we have an actual address or a string for the localization
		if(url.Contains(".")) {
			//It's an address
			myURL = url;	
		} else {
			//Request address in Data
			myURL = localization.Get(url);
		}
		
		// For the two listed brandings, Branding2URL replaces the top window and returns before
		// the clickLinks check, so it opens even when clickLinks is false.
		if(url=="Branding2URL") {
			if(Data.branding=="GamesBrigade" || Data.branding=="Xform") {
				Application.ExternalEval("window.top.location.href = '"+myURL+"';");
				return;
			}
		}
		
		// Every other link stops here when clickLinks is false.
		if(!Data.clickLinks){
			Debug.Log("InterfaceScript OpenURL called. Globals ClickLinks was false!");
			return;
		}
		
		string eval;
		
		//This should only be a problem in the web player, don't test it though since Miniclip doesn't allow fullscreen anyway!
		eval = "window.open(\""+myURL+"\", \"_blank\")";
		
		Debug.Log("OpenURL called: myURL: "+url+",  myEval: "+eval);
		
		if (Data.branding == "Miniclip") {
			//Kill fullscreen in SdfA, its service will show anyway after closing the "help" tab.
			if (Screen.fullScreen)
				Screen.fullScreen = false;
		}
		
		
		//Always pass adresses to Web where platform is set to web already, except for QuavaBex and Miniclip, which need to use the Eval.
		if(Application.platform == RuntimePlatform.OSXWebPlayer || Application.platform == RuntimePlatform.WindowsWebPlayer){
			if(Data.branding!="QuavaBex" && Data.branding!="Miniclip" && Data.branding!="GamesBrigade" && Data.branding!="Xform") {
				Application.OpenURL(myURL);
			}else {
				Application.ExternalEval(eval);
			}
		} else {
			Application.OpenURL(myURL);
		}
	}
}
