/*
 * Handles clicks on the SelriVo branding, Facebook and Twitter buttons: it picks a localized
 * address key from the GameObject's name, opens that address in a new browser tab through
 * JavaScript, and plays a select sound.
 */
using UnityEngine;

public class SelriVoFallbackButton : MonoBehaviour
{
    private void OnClick()
    {
        // The button is identified by its GameObject name; any name other than the three cases
        // does nothing.
        string btnName = gameObject.name;
        switch (btnName)
        {
            case "SelriVoBrandingButton":
                string brandUrl = GameObject.Find("Localization").GetComponent<Localization>().Get("BrandingURL");
                // The localized address is put between double quotes as the first argument to
                // window.open.
                string brandEval = "window.open(\"" + brandUrl + "\", \"_blank\")";
                Application.ExternalEval(brandEval);
                Scripts.audioManager.PlaySFX("Interface/SelectSmall");
                break;

            case "SelriVoFacebookButton":
                string faceUrl = GameObject.Find("Localization").GetComponent<Localization>().Get("FacebookURL");
                string faceEval = "window.open(\"" + faceUrl + "\", \"_blank\")";
                Application.ExternalEval(faceEval);
                Scripts.audioManager.PlaySFX("Interface/SelectSmall");
                break;

            case "SelriVoTwitterButton":
                string twitUrl = GameObject.Find("Localization").GetComponent<Localization>().Get("TwitterURL");
                string twitEval = "window.open(\"" + twitUrl + "\", \"_blank\")";
                Application.ExternalEval(twitEval);
                Scripts.audioManager.PlaySFX("Interface/SelectSmall");
                break;
        }
    }
}
