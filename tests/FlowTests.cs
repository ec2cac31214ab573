/*
 * Follows the game's flow between scenes through the Game helper: the intro after pressing play,
 * skipping it with Space, pausing and the pause buttons, and death leading to the results screen.
 * Each test starts a fresh run, reaches the menu or play with ToMenu or ToGame, and checks printed
 * lines, the screen dump and static state such as Data.scene, Time.timeScale and LevelScript's
 * flow state.
 */
using UnityEngine;
using Xunit;

public class FlowTests
{
	[Fact]
	public void WithoutInputTheIntroPlaysItsThreeShotsAndThePlayerGreets()
	{
		using (Game tGame = new Game())
		{
			tGame.ToMenu();
			// The intro's shots are timed: shot 2 has printed within two seconds of clicking play,
			// shot 3 only within the next 2.5, by which point the flow is GAME.
			string tIntro = tGame.Run("click MenuPlayButton", "wait 2");
			Assert.Contains("Camera shot 2", tIntro);
			Assert.True(GameObject.Find("ArenaGateB").transform.position.y < 0);
			Assert.Equal(LevelScript.pFlowState.INTRO, Scripts.levelScript.flow);
			string tRest = tGame.Run("wait 2.5");
			Assert.Contains("Camera shot 3", tRest);
			Assert.True(Scripts.audioManager.GetSound("LuciusYell").isPlaying);
			Assert.Equal(LevelScript.pFlowState.GAME, Scripts.levelScript.flow);
			Assert.Equal(PlayerScript.State.IDLE, Scripts.playerScript.state);
			Assert.Contains("PickUp called: StartFight", tGame.Run("wait 3"));
		}
	}

	[Fact]
	public void SpaceSkipsTheIntro()
	{
		using (Game tGame = new Game())
		{
			tGame.ToMenu();
			// Space pressed 1.2 s in, before shot 3, moves both the level flow and the camera
			// straight to GAME.
			tGame.Run("click MenuPlayButton", "wait 1.2");
			string tSkipped = tGame.Run("key Space");
			Assert.DoesNotContain("Camera shot 3", tSkipped);
			Assert.Equal(LevelScript.pFlowState.GAME, Scripts.levelScript.flow);
			Assert.Equal(CameraScript.State.GAME, Scripts.cameraScript.state);
		}
	}

	[Fact]
	public void PauseFreezesTheGameAndResumeRetryAndQuitWork()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			tGame.Run("click PauseButton");
			// With timeScale at 0 the held "key D 1" below leaves the player where it was, and the
			// pause screen stays up.
			Assert.Equal(0, Time.timeScale);
			Assert.True(Data.pause);
			// The Race sound is turned down to 0.3, compared to three decimals, and the yell is
			// muted while paused; resuming restores timeScale 1 and unmutes it.
			Assert.Equal(0.3f, Scripts.audioManager.GetSound("Race").volume, 3);
			Assert.True(Scripts.audioManager.GetSound("LuciusYell").mute);
			Vector3 tPosition = Scripts.playerScript.transform.position;
			Assert.Contains("sprite: PauseResumeButton", tGame.Run("key D 1", "screen"));
			Assert.Equal(tPosition, Scripts.playerScript.transform.position);
			tGame.Run("click PauseResumeButton");
			Assert.Equal(1, Time.timeScale);
			Assert.False(Scripts.audioManager.GetSound("LuciusYell").mute);
			Assert.False(Data.pause);

			tGame.Run("click PauseButton", "click PauseRetryButton", "wait 1.5");
			Assert.Equal("Level", Data.scene);
			Assert.Equal(LevelScript.pFlowState.INTRO, Scripts.levelScript.flow);

			// HomeButton is reached by sending OnButton to Interface directly, not by a click; a
			// second play then checks the pause panel's quit button, and both paths end in the
			// Menu scene.
			tGame.Run("key Space", "wait 1", "send Interface OnButton HomeButton", "wait 1.5");
			Assert.Equal("Menu", Data.scene);
			tGame.Run("click MenuPlayButton", "wait 1.5", "key Space", "wait 1", "click PauseButton", "click PauseQuitButton", "wait 1.5");
			Assert.Equal("Menu", Data.scene);
			Assert.True(Scripts.interfaceScript.menuPanel.activeSelf);
		}
	}

	[Fact]
	public void DeathLeadsToResultsWhereRetryAndQuitWork()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			// Kills and score are set before the fatal hit so the results screen shows known
			// numbers; since Game deletes the saved prefs, 700 is also a new high score.
			GameData.player.kills = 3;
			GameData.player.score = 700;
			Scripts.playerScript.health = 1;
			Scripts.playerScript.GotHit(Scripts.playerScript.transform.position + Vector3.forward);
			tGame.Run("wait 3.5");
			Assert.Equal(PlayerScript.State.DEAD, Scripts.playerScript.state);
			string tResults = tGame.Run("wait 8", "screen");
			Assert.Contains("label: You fell in the first wave.", tResults);
			Assert.Contains("label: NEW HIGH SCORE", tResults);
			Assert.Contains("label: 700", tResults);
			Assert.Contains("label: 3", tResults);
			Assert.Contains("sprite: ResultsRetryButton", tResults);
			Assert.True(Scripts.levelScript.gameOverSkullTower.transform.localPosition.y > 0);
			Assert.Equal(700, Data.highscore);

			// Retry reloads Level with the score back at 0 and the intro playing again; the second
			// death gets 12 s before quitting from the results.
			tGame.Run("click ResultsRetryButton", "wait 1.5");
			Assert.Equal(0, GameData.player.score);
			Assert.Equal(LevelScript.pFlowState.INTRO, Scripts.levelScript.flow);
			tGame.Run("key Space", "wait 1");
			Scripts.playerScript.health = 1;
			Scripts.playerScript.GotHit(Scripts.playerScript.transform.position + Vector3.forward);
			tGame.Run("wait 12", "click ResultsQuitButton", "wait 1.5");
			Assert.Equal("Menu", Data.scene);
		}
	}
}
