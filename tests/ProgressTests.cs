/*
 * Checks that progress behaves during a run and persists. The first test covers kills, the
 * double-kill bonus, level-ups and medals, then relaunches with Game(true), and that launch must
 * still see the highscore, level, medals and kill progress. The other tests cover the rising blood
 * and the gore toggle, the crowd texture scroll and arena fires, and the cheat keys enabled by
 * Data.cheats. One test reads a material's private pOffsets field through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ProgressTests
{
	[Fact]
	public void KillsScoreStreaksLevelUpsAndProgressKeptByTheNextLaunch()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			EnemyBaseScript tFirst = tGame.Spawn("Soldiers", "A");
			tGame.Run("wait 1.6");
			// Squad A yields two enemies after 1.6 s, so one pass of hits is a double kill.
			Assert.Equal(2, GameData.enemyList.Count);
			// With killsProgress at 4, the two kills raise the player to level 2 with a max health
			// of 4.
			GameData.killsProgress = 4;
			foreach (EnemyBaseScript tEnemy in GameData.enemyList.ToList()) tEnemy.AttemptHit(false, 0, 10);
			string tKills = tGame.Run("wait 0.2");
			// During the double kill, time runs at 0.3.
			Assert.Equal(0.3f, Time.timeScale);
			tKills += tGame.Run("wait 3");
			Assert.Contains("PickUp called: DoubleKill, score: 200", tKills);
			Assert.Equal(400, GameData.player.score);
			Assert.Equal(2, GameData.playerLevel);
			Assert.Equal(4, Scripts.playerScript.maxHealth);
			Assert.Equal("PlayerCharacterNaked", Scripts.playerScript.armor);
			Assert.Equal(2, GameData.medalProgression["Medal2"].i);
			Assert.Equal(2, GameData.medalProgression["Medal7"].i);

			Scripts.playerScript.health = 1;
			Scripts.playerScript.GotHit(Scripts.playerScript.transform.position + Scripts.playerScript.transform.forward);
			// After death, Retry starts a fresh run. Killing that wave's enemies one by one
			// reaches wave 2 with 200 points, below the highscore of 400 that the relaunch must
			// keep.
			tGame.Run("wait 14", "click ResultsRetryButton", "wait 1.5", "key Space", "wait 12");
			foreach (EnemyBaseScript tEnemy in GameData.enemyList.ToList())
			{
				tEnemy.AttemptHit(false, 3, 2000);
				tGame.Run("wait 2");
			}
			tGame.Run("wait 3");
			Assert.Equal(2, WaveManager.wave);
			Assert.Equal(200, GameData.player.score);
		}
		using (Game tGame = new Game(true))
		{
			tGame.ToMenu();
			Assert.Equal(400, Data.highscore);
			Assert.Equal(2, GameData.playerLevel);
			Assert.Equal(2, GameData.medalProgression["Medal7"].i);
			Assert.Equal(4, GameData.medalProgression["Medal2"].i);
			Assert.Equal(3, GameData.killsProgress);
		}
	}

	[Fact]
	public void BloodRisesWithHitsAndGoreOffHidesIt()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Scripts.arenaBloodManager.RaiseBlood(1.3f);
			tGame.Run("wait 1");
			// RaiseBlood(1.3) lifts the level past 1.2 within a second. The blood plane sits one
			// unit below the level, and the floor shader's _Height matches the level.
			Assert.True(Scripts.arenaBloodManager.pBloodLevel > 1.2f);
			GameObject tPlane = GameObject.Find("ArenaBloodPlane");
			Assert.Equal(Scripts.arenaBloodManager.pBloodLevel - 1, tPlane.transform.position.y, 2);
			Assert.True(GameObject.Find("ArenaBloodStream").activeSelf);
			Assert.Equal(Scripts.arenaBloodManager.pBloodLevel, GameObject.Find("ArenaFloor").renderer.material.GetFloat("_Height"), 2);
			Assert.True(RenderSettings.fogDensity > 0.03f);

			tGame.Run("click PauseButton", "click GoreButton", "click PauseResumeButton");
			Assert.True(Data.noGore);
			Assert.False(tPlane.activeSelf);
			Assert.Equal(0.02f, RenderSettings.fogDensity);
			Assert.Equal(0, GameObject.Find("ArenaFloor").renderer.material.GetFloat("_Height"));
		}
	}

	[Fact]
	public void TheArenasCrowdScrollsAndItsFiresBurn()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Assert.Contains("object: Crowd (0.0, 6.0, 16.0)", tGame.Screen());
			Assert.Equal("BowlFire(Clone)", GameObject.Find("BowlFire").transform.GetChild(0).name);
			Assert.Equal("TorchFire(Clone)", GameObject.Find("TorchFire").transform.GetChild(0).name);
			Material tCrowd = GameObject.Find("Crowd").renderer.material;
			// The crowd's texture offsets are private to the material, so reflection reads the
			// live dictionary that the scroll updates.
			Dictionary<string, Vector2> tOffsets = (Dictionary<string, Vector2>)typeof(Material).GetField("pOffsets", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tCrowd);
			for (int i = 0; i < 5; i++)
			{
				float tBefore = tOffsets["_MainTex"].y;
				tGame.Run("wait 0.26");
				// Every 0.26 s the offset wraps its previous value below 1 and adds 0.25. For
				// example, 0.75 becomes 0.75 % 1 + 0.25 = 1.0, then 1.0 % 1 + 0.25 = 0.25.
				Assert.Equal(tBefore % 1 + 0.25f, tOffsets["_MainTex"].y);
			}
		}
	}

	[Fact]
	public void CheatKeysWorkWhenTheSettingsEnableThem()
	{
		using (Game tGame = new Game())
		{
			// Cheats are switched on before the game starts. This branding makes K and L print the
			// manager's calls.
			Data.cheats = true;
			Data.branding = "Miniclip";
			tGame.ToGame();
			Scripts.cameraScript.enemyIntroduction.Clear();
			tGame.Run("key G");
			Assert.True(Scripts.playerScript.godMode);
			Scripts.playerScript.GotHit(Scripts.playerScript.transform.position + Scripts.playerScript.transform.forward);
			Assert.Equal(3, Scripts.playerScript.health);
			tGame.Run("key H", "wait 0.1");
			Assert.Equal(PlayerScript.State.HEALTHMODE, Scripts.playerScript.state);
			tGame.UntilPlayerIdle();
			tGame.Run("key R", "wait 1.2");
			Assert.True(Scripts.playerScript.InRageMode());
			tGame.UntilPlayerIdle();
			tGame.Spawn("Soldiers", "C");
			Assert.Contains("MiniclipManager: get user", tGame.Run("key K", "wait 0.5"));
			Assert.All(GameData.enemyList, e => Assert.True(e.health <= 0));
			// Keys 1 to 9 and then 0 grant medals 1 to 10.
			string tMedals = tGame.Run("key Alpha1", "key Alpha2", "key Alpha3", "key Alpha4", "key Alpha5", "key Alpha6", "key Alpha7", "key Alpha8", "key Alpha9", "key Alpha0");
			for (int i = 1; i <= 10; i++) Assert.True(Scripts.medalsManager.IsMedalObtained(i));
			Assert.Contains("Showing Achieved Medal: Crate Breaker", tMedals);
			Assert.Contains("MiniclipManager: silent award 5164", tMedals);
			tGame.Run("key T");
			Assert.True(Data.noGore);
			// Y toggles time between 0.1 and 1.
			tGame.Run("key Y");
			Assert.Equal(0.1f, Time.timeScale);
			tGame.Run("key Y");
			Assert.Equal(1, Time.timeScale);
			Assert.Contains("MiniclipManager: log in", tGame.Run("key L"));
			tGame.Run("key U");
			Assert.True(Data.userLoggedIn);
		}
	}
}
