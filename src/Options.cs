/*
 * Switches the engine between a high and a low quality preset with matching anti-aliasing, and
 * flips full-screen mode, logging each new setting.
 */
using UnityEngine;

/// <summary>
/// Visual and window options.
/// </summary>
public static class Options
{
	private const int HIGH_QUALITY_LEVEL = 5;
	private const int LOW_QUALITY_LEVEL = 1;

	/// <summary>
	/// Quality level and anti-aliasing follow Data.highDetails.
	/// </summary>
	public static void SetVisuals()
	{
		if (Data.highDetails)
		{
			QualitySettings.SetQualityLevel(HIGH_QUALITY_LEVEL);
			// Anti-aliasing is set after the quality level because switching levels applies that
			// level's own anti-aliasing, which this line then overrides.
			QualitySettings.antiAliasing = 4;
		}
		else
		{
			QualitySettings.SetQualityLevel(LOW_QUALITY_LEVEL);
			QualitySettings.antiAliasing = 0;
		}
		Debug.Log("Options SetVisuals: highDetails = " + Data.highDetails);
	}

	public static void ToggleFullScreen()
	{
		Screen.fullScreen = !Screen.fullScreen;
		Debug.Log("Options ToggleFullScreen: fullScreen = " + Screen.fullScreen);
	}
}
