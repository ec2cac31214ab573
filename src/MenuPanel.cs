/*
 * Plays the main-menu intro. Awake shows the normal overlay, then a coroutine started in Start
 * begins the menu music. The logo appears after 1 s, the banner plays at 2.5 s, and the buttons,
 * branding and options panel appear at 6 s.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuPanel : MonoBehaviour
{
	public InterfaceScript interfaceScript;
	public GameObject logoParent;

	public GameObject menuPlayButton;
	public GameObject menuButtons;
	public GameObject menuSmallPrint;
	public GameObject branding;
	public GameObject branding2;
	public GameObject awardGame;

	void Awake ()
	{	
		interfaceScript.overlayPanel.transform.Find("Normal").gameObject.SetActive(true);			
	}

	void OnEnable ()
	{	
	}

	void Start()
	{
		StartCoroutine(MenuPanelSequence());
	}

	IEnumerator MenuPanelSequence ()
	{
		Debug.Log("MenuPanelSequence started...");
		Scripts.audioManager.PlayMusic("GladiatorGame/Menu", Data.Shared["Misc"].d["MusicVolume"].f, -1);		

		yield return new WaitForSeconds(1);
		logoParent.SetActive(true);
		Scripts.audioManager.PlaySFX("Interface/LogoAppear");

		Scripts.audioManager.PlaySFX("Interface/Title_GladiatorTrueStory");
		yield return new WaitForSeconds(1.5f);

		Scripts.audioManager.PlaySFX("Interface/Banner");

		// The interstitial shows only on non-PC platforms, and only after more than one play.
		if(Data.platform != "PC" && GameData.numPlays > 1){ ChartBoostScript.ShowInterstitial("StartUp"); }

		yield return new WaitForSeconds(3.5f);

		menuPlayButton.SetActive(true);
		menuButtons.SetActive(true);
		menuSmallPrint.SetActive(true);
		branding.SetActive(true);

		// Branding values switch on extra branding; this one also swaps the small print for the
		// award panel.
		if(Data.branding == "Norronor"){
			awardGame.SetActive(true);
			branding2.SetActive(true);
			menuSmallPrint.SetActive(false);
		}

		if(Data.branding == "Zennodor" || Data.branding == "BrinoVel"){
			branding2.SetActive(true);
		}
		interfaceScript.optionsPanel.SetActive(true);

		Debug.Log("MenuPanelSequence ended.");
	}
}
