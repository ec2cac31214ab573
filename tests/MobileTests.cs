/*
 * Runs the game as Android by setting Data.platform after start-up and checks the touch path. The
 * start-up interstitial shows only in a run that keeps saved prefs, Help shows joystick text, and
 * on-screen attack and defend buttons drive the player. Interstitials also show on resume and
 * after death, and Escape after the results lead back to the menu requests quit.
 */
using UnityEngine;
using Xunit;

public class MobileTests
{
	[Fact]
	public void TouchControlsJoystickAndAdsOffPC()
	{
		using (Game tGame = new Game())
		{
			Data.platform = "Android";
			Assert.DoesNotContain("ChartBoost: show interstitial at StartUp", tGame.Run("wait 8"));
		}
		using (Game tGame = new Game(true))
		{
			Data.platform = "Android";
			Assert.Contains("ChartBoost: show interstitial at StartUp", tGame.Run("wait 8"));
			string tHelp = tGame.Run("click HelpButton", "screen", "click HelpBackButton");
			Assert.Contains("label: Joystick: move.", tHelp);
			Assert.DoesNotContain("label: Arrows or WASD", tHelp);

			tGame.Run("click MenuPlayButton", "wait 1.5", "key Space", "wait 4");
			Scripts.cameraScript.enemyIntroduction.Clear();
			string tScreen = tGame.Screen();
			Assert.Contains("sprite: AttackButton", tScreen);
			Assert.Contains("sprite: DefendButton", tScreen);
			Assert.DoesNotContain("sprite: BrandingButton", tScreen);

			Vector3 tStart = Scripts.playerScript.transform.position;
			// A full right joystick for half a second moves the player more than one unit along
			// +x, as key D does on a PC.
			tGame.Run("joystick 1 0", "wait 0.5", "joystick 0 0");
			Assert.True(Scripts.playerScript.transform.position.x > tStart.x + 1);

			tGame.Run("press AttackButton");
			Assert.Equal(PlayerScript.State.ATTACK, Scripts.playerScript.state);
			tGame.Run("release AttackButton");
			Assert.Equal(0, Scripts.playerScript.inputAttack);
			tGame.UntilPlayerIdle();
			tGame.Run("press DefendButton", "wait 0.1");
			Assert.Equal(PlayerScript.State.SHIELD, Scripts.playerScript.state);
			tGame.Run("release DefendButton", "wait 0.1");
			Assert.Equal(PlayerScript.State.IDLE, Scripts.playerScript.state);

			// Pausing and resuming the app shows an interstitial at StartFromDock.
			string tBack = tGame.Run("apppause on", "apppause off");
			Assert.Contains("ChartBoost: show interstitial at StartFromDock", tBack);

			Scripts.playerScript.health = 1;
			Scripts.playerScript.GotHit(Scripts.playerScript.transform.position + Scripts.playerScript.transform.forward);
			Assert.Contains("ChartBoost: show interstitial at MissionCompleted", tGame.Run("wait 8"));
			tGame.Run("wait 6", "click ResultsQuitButton", "wait 1.5", "key Escape");
			Assert.True(Engine.quitRequested);
		}
	}
}
