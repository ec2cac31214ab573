/*
 * Each time the panel is enabled, it shows the web controls and their background on PC, and
 * otherwise shows the mobile controls without the background.
 */
using UnityEngine;

public class HelpPanel : MonoBehaviour
{
	public GameObject controlsWeb;
	public GameObject controlsMobile;
	public GameObject controlsPanelBackground;

	void OnEnable ()
	{				
		if(Data.platform == "PC")
		{
			controlsWeb.SetActive(true);
			controlsMobile.SetActive(false);
			controlsPanelBackground.SetActive(true);
		}
		else
		{
			controlsWeb.SetActive(false);
			controlsMobile.SetActive(true);
			controlsPanelBackground.SetActive(false);
		}			
	} 
}
