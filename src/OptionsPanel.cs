/*
 * Rebuilds the options bar every frame from shared game state. It first picks which buttons are
 * active for the current scene, pause and results state, platform and branding. It then places
 * three toggle pairs, and last sets the gore button's visibility and icon. Nothing is cached, so a
 * change in Data, Screen or the interface panels shows up on the next frame. The button references
 * must all be assigned, since each step uses them without null checks.
 */
using UnityEngine;

public class OptionsPanel : MonoBehaviour 
{
    public GameObject fullScreenButton;
    public GameObject helpButton;
    public GameObject highQualityButton;
    public GameObject homeButton;
    public GameObject leaderboardsButton;
    public GameObject lowQualityButton;
    public GameObject pauseButton;
    public GameObject soundOffButton;
    public GameObject soundOnButton;
    public GameObject windowedButton;
    public GameObject goreButton;
	
	// Use this for initialization
	void Start () 
    {
		
	}
	
	// Update is called once per frame
	void Update () 
    {
        DisplayOptionsButtons();

        SoundSet();
        QualitySet();
        FullScreenSet();
        // Must run after DisplayOptionsButtons: that turns the gore button on in menus and pauses,
        // and SetGore hides it again for logged-out Norronor users in the same frame.
        SetGore();
	}


    /// <summary>
    /// Only the scenes named "Menu" and "Level" change activation; in any other scene the buttons
    /// keep whatever state they last had. Full-screen, windowed and both quality buttons appear
    /// only on the "PC" platform, and the leaderboards button only for one branding value.
    /// </summary>
    private void DisplayOptionsButtons()
    {
        if (Data.scene == "Menu")
        {
            fullScreenButton.SetActive(Data.platform == "PC");
            helpButton.SetActive(true);
            highQualityButton.SetActive(Data.platform == "PC");
            // Home is shown only while the menu panel is inactive.
            homeButton.SetActive(!Scripts.interfaceScript.menuPanel.activeSelf);
            leaderboardsButton.SetActive(Data.branding == "Norronor");
            lowQualityButton.SetActive(Data.platform == "PC");
            pauseButton.SetActive(false);
            soundOffButton.SetActive(true);
            soundOnButton.SetActive(true);
            windowedButton.SetActive(Data.platform == "PC");
            goreButton.SetActive(true);
        }

        if (Data.scene == "Level")
        {
            // A paused level or an open results panel gets the menu set minus Home; normal play
            // hides everything except the pause button.
            if ((Data.pause == true || Scripts.interfaceScript.resultsPanel.activeSelf == true))
            {
                fullScreenButton.SetActive(Data.platform == "PC");
                helpButton.SetActive(true);
                highQualityButton.SetActive(Data.platform == "PC");
                homeButton.SetActive(false);
                leaderboardsButton.SetActive(Data.branding == "Norronor");
                lowQualityButton.SetActive(Data.platform == "PC");
                pauseButton.SetActive(false);
                soundOffButton.SetActive(true);
                soundOnButton.SetActive(true);
                windowedButton.SetActive(Data.platform == "PC");
                goreButton.SetActive(true);
            }
            else
            {
                fullScreenButton.SetActive(false);
                helpButton.SetActive(false);
                highQualityButton.SetActive(false);
                homeButton.SetActive(false);
                leaderboardsButton.SetActive(false);
                lowQualityButton.SetActive(false);
                pauseButton.SetActive(true);
                soundOffButton.SetActive(false);
                soundOnButton.SetActive(false);
                windowedButton.SetActive(false);
                goreButton.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each toggle pair shares one x column (sound -100, quality -200, screen mode -300), and its
    /// two buttons swap between local y 0 and y 300, so exactly one of them sits at the base slot.
    /// Sound counts as on only when effects are enabled and global mute is off; if either check
    /// fails, the on button goes to y 0.
    /// </summary>
    private void SoundSet()
    {
        if (Data.sfx == true && (Data.muteAllSound == false))
        {
            soundOnButton.transform.localPosition = new Vector3(-100.0f, 300.0f, 0.0f);
            soundOffButton.transform.localPosition = new Vector3(-100.0f, 0.0f, 0.0f);
        }
        else
        {
            soundOnButton.transform.localPosition = new Vector3(-100.0f, 0.0f, 0.0f);
            soundOffButton.transform.localPosition = new Vector3(-100.0f, 300.0f, 0.0f);
        }
    }

    private void QualitySet()
    {
        if (Data.highDetails == true)
        {
            highQualityButton.transform.localPosition = new Vector3(-200.0f, 300.0f, 0.0f);
            lowQualityButton.transform.localPosition = new Vector3(-200.0f, 0.0f, 0.0f);
        }
        else
        {
            highQualityButton.transform.localPosition = new Vector3(-200.0f, 0.0f, 0.0f);
            lowQualityButton.transform.localPosition = new Vector3(-200.0f, 300.0f, 0.0f);
        }
    }

    /// <summary>
    /// Reads Screen.fullScreen directly, so a mode change made elsewhere is reflected on the next
    /// frame.
    /// </summary>
    private void FullScreenSet()
    {
        if (Screen.fullScreen == true)
        {
            fullScreenButton.transform.localPosition = new Vector3(-300.0f, 300.0f, 0.0f);
            windowedButton.transform.localPosition = new Vector3(-300.0f, 0.0f, 0.0f);
        }
        else
        {
            fullScreenButton.transform.localPosition = new Vector3(-300.0f, 0.0f, 0.0f);
            windowedButton.transform.localPosition = new Vector3(-300.0f, 300.0f, 0.0f);
        }
    }

    private void SetGore()
    {
        if (Data.branding == "Norronor" && Data.userLoggedIn == false)
        {
            goreButton.SetActive(false);
            return;
        }

        // Expects a child named ButtonIcon carrying a UISprite; the icon name is rewritten every
        // frame from noGore.
        if (Data.noGore == true)
        {
            goreButton.transform.Find("ButtonIcon").GetComponent<UISprite>().spriteName = "IconGoreOff";
        }
        else if (Data.noGore == false)
        {
            goreButton.transform.Find("ButtonIcon").GetComponent<UISprite>().spriteName = "IconGoreOn";
        }
    }    
}
