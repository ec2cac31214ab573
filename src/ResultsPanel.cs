/*
 * Runs the end-of-level results screen. Start fills the labels from the wave and player data, then
 * starts a timed coroutine that reveals the panel's parts one after another with sound effects.
 * The coroutine counts the kills up on screen and requests an interstitial on non-PC platforms. It
 * shows a high-score banner when there is one and enables the quit, retry and submit buttons last.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultsPanel : MonoBehaviour 
{
    public GameObject branding;
    public GameObject branding2;
    public GameObject resultsPerformance;

    public UILabel resultsFailLabel;

    public GameObject resultsSubmitButton;
    public GameObject resultsQuitButton;
    public GameObject resultsRetryButton;
    public GameObject resultsHeaderParent;
    public GameObject resultsHiScoreParent;
    public GameObject resultsScoreParent;
    public UILabel scoreLabel;
    public GameObject killsParent;
    public UILabel killsLabel;
    public GameObject waveParent;
    public UILabel waveLabel;

	// Use this for initialization
	void Start () 
    {
        Scripts.audioManager.StopSound("AudienceIdle");
        Scripts.audioManager.PlaySFX("Effects/Ambient", -1f);

        string tempWaveString;
        // The fail text key caps the wave at 10, so wave 12 reads Fail10Text while the wave label
        // still shows 12.
        if (WaveManager.wave > 10)
        {
            tempWaveString = "10";
        }
        else
        {
            tempWaveString = WaveManager.wave.ToString();
        }

        resultsFailLabel.text = Scripts.interfaceScript.localization.Get("Fail" + tempWaveString + "Text");
        // Left blank so the count-up in the coroutine starts from an empty label.
        killsLabel.text = string.Empty;
        scoreLabel.text = GameData.player.score.ToString();
        waveLabel.text = WaveManager.wave.ToString();

        StartCoroutine(ResultsPanelSequence());
	}

    private IEnumerator ResultsPanelSequence()
    {
        Debug.Log("ResultsPanelSequence started...");

        Scripts.interfaceScript.overlayPanel.transform.Find("Results").gameObject.SetActive(true);

        GenericFunctionsScript.Fade("FromBlackToZero");
        yield return new WaitForSeconds(0.5f);
        resultsHeaderParent.SetActive(true);        
        Scripts.audioManager.PlaySFX("Character/Splatter2");
        yield return new WaitForSeconds(0.5f);

        killsParent.SetActive(true);
        waveParent.SetActive(true);
        Scripts.audioManager.PlaySFX("Effects/SkullPileRiseStart");
        yield return new WaitForSeconds(0.25f);
        Scripts.audioManager.PlaySFX("Effects/SkullPileRiseLoop", -1f);
        // The counter advances before each display, showing 1 through kills at 0.05 s apiece, so
        // 40 kills take 2 s. The line after the loop also sets the final value when kills is zero
        // and the loop never runs.
        for (int i = 0; i < GameData.player.kills; )
        {
            i++;
            killsLabel.text = i.ToString();
            Scripts.audioManager.PlaySFX("Interface/KillStreakCounter");
            yield return new WaitForSeconds(0.05f);
        }
        killsLabel.text = GameData.player.kills.ToString();
        Scripts.audioManager.PlaySFX("Effects/Crows");
        yield return new WaitForSeconds(0.5f);

        resultsScoreParent.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        if (Data.platform != "PC")
        {
            ChartBoostScript.ShowInterstitial("MissionCompleted");
        }
              
        if (Scripts.levelScript.newHighscore == true)
        {
            resultsHiScoreParent.SetActive(true);
            yield return new WaitForSeconds(2.0f);
        }

        // Wave 5 or lower plays the first whoosh, waves 6 to 9 the second, and 10 and above the
        // third.
        if (WaveManager.wave <= 5)
        {
            Scripts.audioManager.PlaySFX("Effects/SpecialWeaponWhoosh1");
        }

        else if (WaveManager.wave > 5 && WaveManager.wave < 10)
        {
            Scripts.audioManager.PlaySFX("Effects/SpecialWeaponWhoosh2");
        }

        else
        {
            Scripts.audioManager.PlaySFX("Effects/SpecialWeaponWhoosh3");
        }
        resultsPerformance.SetActive(true);

        // Without a new high score and with 40 kills, the buttons appear 6.25 s after the fade
        // starts.
        yield return new WaitForSeconds(2.0f);
        resultsQuitButton.SetActive(true);
        resultsRetryButton.SetActive(true);
        if (Data.branding == "Norronor") { resultsSubmitButton.SetActive(true); }
        branding.SetActive(true);
        if (Data.branding == "Norronor") { branding2.SetActive(true); }

        Debug.Log("ResultsPanelSequence ended.");
    }
	
}
