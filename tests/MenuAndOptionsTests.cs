/*
 * Checks the main menu and the options through the Game helper: the logo shown before the buttons,
 * panel scaling when the window is resized, the About, Trophies and Help subpanels, and the
 * more-games link. Sound, quality, gore and fullscreen choices must take effect and come back in a
 * second run that keeps the saved prefs.
 */
using UnityEngine;
using Xunit;

public class MenuAndOptionsTests
{
	[Fact]
	public void MenuSubpanelsOpenAndReturnAndLinksOpen()
	{
		using (Game tGame = new Game())
		{
			// Four seconds in only the logo shows; the buttons appear by the eighth second.
			string tEarly = tGame.Run("wait 4", "screen");
			Assert.DoesNotContain("sprite: MenuPlayButton", tEarly);
			Assert.Contains("sprite: Logo", tEarly);
			tGame.Run("wait 4");
			Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), Scripts.interfaceScript.optionsPanel.transform.localScale);
			// The default 1280x720 screen gives panels scaled 0.5; a resize reports a new panel
			// size, 0.75 at 1920x1080 and 0.35 at 800x600.
			Assert.Contains("SetPanelSize called with size: 0.75", tGame.Run("resize 1920 1080", "wait 0.1"));
			Assert.Contains("SetPanelSize called with size: 0.35", tGame.Run("resize 800 600", "wait 0.1"));

			Assert.Contains("label: About: an arena fighting game", tGame.Run("click MenuAboutButton", "screen"));
			Assert.False(Scripts.interfaceScript.menuPanel.activeSelf);
			tGame.Run("click AboutBackButton");
			Assert.True(Scripts.interfaceScript.menuPanel.activeSelf);

			Assert.Contains("label: Trophies", tGame.Run("click MenuTrophiesButton", "screen"));
			tGame.Run("click TrophiesBackButton");
			string tHelp = tGame.Run("click HelpButton", "screen");
			Assert.Contains("label: Arrows or WASD", tHelp);
			Assert.DoesNotContain("Joystick: move", tHelp);
			tGame.Run("click HelpBackButton");
			Assert.True(Scripts.interfaceScript.menuPanel.activeSelf);

			Assert.Contains("OpenURL: https://example.com/more-games", tGame.Run("click MenuMoreGamesButton"));
			Data.clickLinks = false;
			Assert.DoesNotContain("OpenURL:", tGame.Run("click MenuMoreGamesButton"));
		}
	}

	[Fact]
	public void OptionsAreAppliedAndSavedForTheNextRun()
	{
		using (Game tGame = new Game())
		{
			tGame.ToMenu();
			tGame.Run("click SoundOffButton");
			Assert.True(Scripts.audioManager.GetSound("Menu").mute);
			tGame.Run("click LowQualityButton", "click GoreButton", "key F");
			Assert.Equal(0, QualitySettings.antiAliasing);
			Assert.True(Data.noGore);
			Assert.True(UnityEngine.Screen.fullScreen);
			Assert.Equal("IconGoreOff", Scripts.interfaceScript.goreButton.transform.Find("ButtonIcon").GetComponent<UISprite>().spriteName);
		}
		// new Game(true) keeps PlayerPrefs.txt, so this run starts from what the first one saved:
		// sound off, gore off, low quality.
		using (Game tGame = new Game(true))
		{
			tGame.ToMenu();
			Assert.False(Data.sfx);
			Assert.True(Data.noGore);
			Assert.False(Data.highDetails);
			Assert.True(Scripts.audioManager.GetSound("Menu").mute);
			tGame.Run("click SoundOnButton", "click HighQualityButton", "click GoreButton", "click WindowedButton");
			Assert.True(UnityEngine.Screen.fullScreen);
			Assert.False(Scripts.audioManager.GetSound("Menu").mute);
			Assert.Equal(4, QualitySettings.antiAliasing);
			Assert.False(Data.noGore);
		}
	}

	[Fact]
	public void TheOptionsBarShowsOnlyPauseDuringPlay()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			string tScreen = tGame.Screen();
			Assert.Contains("sprite: PauseButton", tScreen);
			Assert.DoesNotContain("sprite: SoundOffButton", tScreen);
			Assert.DoesNotContain("sprite: GoreButton", tScreen);
		}
	}
}
