/*
 * Runs the loading scene. Awake chooses a default localization language from Data.branding, sends
 * the game to the StartUp scene when no "StartUp" object exists, and otherwise enables the loader
 * camera. The end of the loading-bar tween leads to the "Game" scene, with an optional splash
 * panel in between. OpenURL resolves localization keys and opens links with branding-specific
 * browser handling.
 */
using System;
using UnityEngine;

public class LoaderScript : MonoBehaviour
{
    public GameObject loaderCamera;
    public GameObject loaderPanel;
    public GameObject splashPanel;
    public Localization localization;
    public UILabel loadingValue;
    public UISlicedSprite loadingBarSliced;
    public float scriptStartedTime;

	// Use this for initialization
	private void Awake ()
	{
        Debug.Log("Languages: Branding is: " + Data.branding);
        // The branding checks below each test a different value, so at most one of them replaces
        // the default.
        localization = GameObject.Find("Localization").GetComponent<Localization>();
        string defaultLanguage = "English (US)";

        if (Data.branding == "Zennodor")
        { 
            //For Zennodor if the platform is not PC, then the language is the Mobile language
            defaultLanguage = "English (US)";
            if (Data.platform != "PC")
                defaultLanguage = "English (US) Mobile";
        }
        //adjust the language based upon a branding language variation from the normal Zennodor version
        if (Data.branding == "BrinoVel")
            defaultLanguage = "English (US) BrinoVel";
        if (Data.branding == "Norronor")
            defaultLanguage = "English (US) Norronor";
        if (Data.branding == "EVTENIX")
            defaultLanguage = "English (US) EVTENIX";
        if (Data.branding == "QuavaBex")
            defaultLanguage = "Portuguese (BR) QuavaBex";
        if (Data.branding == "ObraRex")
            defaultLanguage = "English (US) ObraRex";
        if (Data.branding == "SelriVo")
            defaultLanguage = "English (US) SelriVo";

        // Start may later replace this with a saved PlayerPrefs language.
        localization.currentLanguage = defaultLanguage;

        // Without a "StartUp" object, this object is disabled and the StartUp scene is loaded; the
        // return skips enabling the loader camera.
        if (GameObject.Find("StartUp") == null)
        {
            Debug.LogWarning("Switching to StartUp scene!");
            gameObject.SetActive(false);
            Application.LoadLevel("StartUp");
            return;
        }

        loaderCamera.SetActive(true);
    }

	// Use this for initialization
	private void Start ()
	{
        loaderPanel.SetActive(true);
        // The saved language preference, if any, replaces the branding language chosen in Awake.
        GameObject.Find("Localization").GetComponent<Localization>().currentLanguage = PlayerPrefs.GetString("Language", localization.currentLanguage);

        // Real time since startup, so it is not affected by Time.timeScale.
        scriptStartedTime = Time.realtimeSinceStartup;
	}

    /// <summary>
    /// With Data.splash set, loading continues from SplashTweenDone; otherwise the "Game" scene
    /// loads at once.
    /// </summary>
    public void LoadingBarTweenDone()
    {
        loaderPanel.SetActive(false);
        if (Data.splash)
            splashPanel.SetActive(true);
        else
            Application.LoadLevel("Game");
    }

    public void SplashTweenDone()
    {
        Application.LoadLevel("Game");
    }

	// Update is called once per frame
	private void Update ()
	{
	
	}

    public void OnButton()
    {
        OpenURL("BrandingURL");
    }

    /// <summary>
    /// Text containing a dot is used as the address itself; anything else, such as "BrandingURL",
    /// is treated as a localization key.
    /// </summary>
    public void OpenURL(string url)
    {
        string myURL;
        if (url.Contains("."))
            myURL = url;
        else
            myURL = localization.Get(url);

        // Special code for BrinoVel to use their alternate branding URL
        if (url == "Branding2URL" && (Data.branding == "BrinoVel" || Data.branding == "Zennodor"))
        {
            // For these two brandings, Branding2URL sends the top browser window to the address,
            // and this path runs before the clickLinks check.
            string cmd = "window.top.location.href = '" + EscapeForScript(myURL) + "';";
            Application.ExternalEval(cmd);
            return;
        }

        // When link clicks are off, every address except the Branding2URL case above does nothing.
        if (!Data.clickLinks)
        {
            Debug.Log("InterfaceScript OpenURL called. Globals ClickLinks was false!");
            return;
        }

        // Built before the platform check but only used by the web player branch for the listed
        // brandings.
        string myEval = "window.open(\"" + EscapeForScript(myURL) + "\", \"_blank\")";

        Debug.Log("OpenURL called: myURL: " + url + ",  myEval: " + myEval);
        if (Application.platform == RuntimePlatform.WindowsWebPlayer || Application.platform == RuntimePlatform.OSXWebPlayer)
        {
            // In the web player, these four brandings open a new browser tab through JavaScript,
            // and the others use Application.OpenURL.
            if (Data.branding != "QuavaBex"
                    && Data.branding != "Norronor"
                    && Data.branding != "BrinoVel"
                    && Data.branding != "Zennodor")
            {
                 Application.OpenURL(myURL);
            }
            else
            {
                // Special code for QuavaBex games
                Application.ExternalEval(myEval);
            }
        }
        else
        {
            Application.OpenURL(myURL);
        }
    }

    private static string EscapeForScript(string value)
    {
        if (value == null)
            return string.Empty;
        // Backslashes are doubled first so the escapes added afterwards are not doubled again. For
        // example, it's becomes it\'s, and line breaks become \n.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n");
    }
}
