using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Screen fades and conversions of the shared data's lists. A fade is a full-screen sprite on the
/// interface's overlay panel, named "Fade(Clone)", faded by a TweenAlpha on unscaled time, so it
/// also runs while the game is paused.
/// </summary>
public class GenericFunctionsScript : MonoBehaviour
{
	private const float FADE_DURATION = 1f;

	private string pFadeName;

	/// <summary>
	/// "FromBlackToMenu", "FromBlackToZero" and "FromWhiteToZeroUnpause" clear the screen and remove
	/// the fade. "FromZeroToBlackStartGame", "FromZeroToBlackQuit" and "FromZeroToBlackRetry" go to
	/// black, then start, quit or retry the game.
	/// </summary>
	public static void Fade(string aFadeName)
	{
		Debug.Log("GenericFunctionsScript Fade: " + aFadeName);
		bool tToBlack = aFadeName.StartsWith("FromZeroTo");

		GameObject tFade = Loader.LoadGameObject("Shared", "2D/Fade");
		tFade.transform.parent = Scripts.interfaceScript.overlayPanel.transform;
		tFade.transform.localPosition = Vector3.zero;
		tFade.layer = Scripts.interfaceScript.overlayPanel.layer;

		UISprite tSprite = tFade.AddComponent<UISprite>();
		tSprite.spriteName = "Fade";
		tSprite.color = aFadeName.StartsWith("FromWhite") ? Color.white : Color.black;

		tFade.AddComponent<GenericFunctionsScript>().pFadeName = aFadeName;

		TweenAlpha tTween = tFade.AddComponent<TweenAlpha>();
		tTween.from = tToBlack ? 0 : 1;
		tTween.to = tToBlack ? 1 : 0;
		tTween.duration = FADE_DURATION;
		tTween.eventReceiver = tFade;
		tTween.callWhenFinished = "FadeDone";
		tTween.Reset();
		tTween.Play(true);
	}

	private void FadeDone()
	{
		Debug.Log("GenericFunctionsScript FadeDone: " + pFadeName);
		switch (pFadeName)
		{
			case "FromZeroToBlackStartGame":
				Scripts.interfaceScript.StartGame();
				break;
			case "FromZeroToBlackQuit":
				Scripts.interfaceScript.QuitGame();
				break;
			case "FromZeroToBlackRetry":
				Scripts.interfaceScript.RetryGame();
				break;
		}
		Destroy(gameObject);
	}

	public static Vector3 VectorFromList(List<DicEntry> aList)
	{
		return new Vector3(aList[0].f, aList[1].f, aList[2].f);
	}

	/// <summary>
	/// Red, green, blue from 0 to 1, and alpha when the list has a fourth value.
	/// </summary>
	public static Color ColorFromList(List<DicEntry> aList)
	{
		return new Color(aList[0].f, aList[1].f, aList[2].f, aList.Count > 3 ? aList[3].f : 1f);
	}
}
