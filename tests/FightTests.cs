/*
 * Drives fights through the Game helper: each test starts a fresh run, reaches play with ToGame,
 * then feeds input lines such as "wait", "key", "send" and "screen" through Run. It checks both
 * the printed output and static game state such as WaveManager.wave, GameData.enemyList and the
 * player's state. Enemies are hit directly with AttemptHit instead of by fighting, and Spawn
 * places a set at a spawn point with its introduction cleared. The private Frames helper steps the
 * host one frame at a time until a condition holds, so durations can be measured in frames, and
 * Game's Dispose fails a test if the engine recorded any exception.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FightTests
{
	[Fact]
	public void WavesSpawnIntroduceClearAndRepeat()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Assert.Equal(1, WaveManager.wave);
			// By 3.2 seconds of play the first wave has spawned, and while its enemy is introduced
			// the camera and the player sit in the introduction states checked below.
			string tSpawn = tGame.Run("wait 3.2", "screen");
			Assert.Contains("Name received:TunicBlue", tSpawn);
			Assert.Contains("label: The Blue Tunic", tSpawn);
			Assert.Equal(CameraScript.State.ENEMYINTRODUCTION, Scripts.cameraScript.state);
			Assert.Equal(PlayerScript.State.OVERRIDE, Scripts.playerScript.state);
			Assert.True(GameObject.Find("ArenaGateB").transform.position.y < 0);
			// Space ends the introduction and hands the camera back to GAME before the crate and
			// the second enemy arrive.
			tGame.Run("key Space");
			Assert.Equal(CameraScript.State.GAME, Scripts.cameraScript.state);
			Assert.Contains("SpawnCrateByType : Wood", tGame.Run("wait 4"));
			Assert.Equal(2, GameData.enemyList.Count);

			// The enemies are hit directly, not through player input; ToList works on a copy so
			// the loop stays valid if a hit removes an enemy from GameData.enemyList.
			foreach (EnemyBaseScript tEnemy in GameData.enemyList.ToList()) tEnemy.AttemptHit(false, 3, 2000);
			string tCleared = tGame.Run("wait 6");
			Assert.Contains("PickUp called: WaveCleared", tCleared);
			Assert.Contains("PickUp called: NewWave", tCleared);
			Assert.Equal(2, WaveManager.wave);
			Assert.Contains("label: The Archer", tGame.Screen());

			// Starting a wave after wave 5 goes down the path where the printed message says the
			// last known wave repeats, yet the counter still advances to 6 and the new wave is not
			// done at once.
			WaveManager.wave = 5;
			Assert.Contains("repeating last known wave", tGame.Run("send WaveManager StartNextWave"));
			Assert.Equal(6, WaveManager.wave);
			Assert.False(Scripts.waveManager.IsWaveDone());
		}
	}

	[Fact]
	public void ThePlayerMovesAttacksChargesShieldsAndGetsHit()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Transform tPlayer = Scripts.playerScript.transform;
			// D moves the player along +x and S along -z; each key is held for half a second, and
			// the player must cover more than one unit.
			float tX = tPlayer.position.x;
			tGame.Run("key D 0.5");
			Assert.True(tPlayer.position.x > tX + 1);
			float tZ = tPlayer.position.z;
			tGame.Run("key S 0.5");
			Assert.True(tPlayer.position.z < tZ - 1);

			EnemyBaseScript tEnemy = tGame.Spawn("Soldiers");
			// The enemy is put 0.8 units along the player's backward direction, opposite
			// transform.forward, before the attack.
			tEnemy.transform.position = tPlayer.position - tPlayer.forward * 0.8f;
			tGame.Run("wait 0.5");
			Assert.Contains("Attack", tGame.Run("key Z"));
			Assert.Equal(PlayerScript.State.ATTACK, Scripts.playerScript.state);
			// A second Z press 0.3 s into the attack follows it up; afterwards the enemy must be
			// below full health.
			tGame.Run("wait 0.3", "key Z", "wait 0.5");
			Assert.True(tEnemy.health < tEnemy.maxHealth);

			tGame.Run("wait 1");
			string tHold = tGame.Run("key Z 1.6");
			Assert.Contains("Hold", tHold);
			Assert.Equal(PlayerScript.State.ATTACKRELEASE, Scripts.playerScript.state);
			tGame.Run("wait 1.5");

			// Clearing the enemies leaves the GotHit calls below as the only hits on the player,
			// so health changes can be compared exactly.
			foreach (EnemyBaseScript tE in GameData.enemyList.ToList()) tE.AttemptHit(false, 3, 2000);
			tGame.Run("wait 1");
			int tHealth = Scripts.playerScript.health;
			// Engine.SetKey keeps X held across the following waits until it is set back to false.
			Engine.SetKey(KeyCode.X, true);
			tGame.Run("wait 0.3");
			Assert.Equal(PlayerScript.State.SHIELD, Scripts.playerScript.state);
			// With the shield up, a hit coming from the side opposite forward reports true and
			// costs no health.
			Assert.True(Scripts.playerScript.GotHit(tPlayer.position - tPlayer.forward));
			Assert.Equal(tHealth, Scripts.playerScript.health);
			tGame.Run("wait 1.2");
			Engine.SetKey(KeyCode.X, false);
			tGame.Run("wait 0.1");
			// Releasing X after about 1.5 s of shield gives SHIELDRELEASE and the ShockwaveEdge
			// clone; 2.5 s later the player is back at y 0 and idle.
			Assert.Equal(PlayerScript.State.SHIELDRELEASE, Scripts.playerScript.state);
			Assert.NotNull(GameObject.Find("ShockwaveEdge(Clone)"));
			tGame.Run("wait 2.5");
			Assert.Equal(0, tPlayer.position.y);
			Assert.Equal(PlayerScript.State.IDLE, Scripts.playerScript.state);

			// A hit from in front while idle reports false, costs one health and puts the player
			// in HIT; a second hit one second later costs nothing more.
			Assert.False(Scripts.playerScript.GotHit(tPlayer.position + tPlayer.forward));
			Assert.Equal(tHealth - 1, Scripts.playerScript.health);
			tGame.Run("wait 0.1");
			Assert.Equal(PlayerScript.State.HIT, Scripts.playerScript.state);
			tGame.Run("wait 1");
			Scripts.playerScript.GotHit(tPlayer.position + tPlayer.forward);
			Assert.Equal(tHealth - 1, Scripts.playerScript.health);
		}
	}

	[Fact]
	public void EachEnemyTypeFightsAndCanBeKilled()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Scripts.playerScript.godMode = true;
			tGame.Spawn("Soldiers", "A");
			string[] tSets = { "Archers", "Throwers", "Kamikazes", "Scared", "Shields", "Trex" };
			// "ABC"[i % 3] spreads the sets over the spawn points: Archers A, Throwers B,
			// Kamikazes C, Scared A, Shields B, Trex C, next to the Soldiers already spawned at A.
			for (int i = 0; i < tSets.Length; i++) GameObject.Find("SpawnPoint" + "ABC"[i % 3]).GetComponent<SpawnerScript>().SpawnSet(tSets[i]);
			tGame.Run("wait 3");
			Assert.Contains(GameData.enemyList, e => e is EnemyStandardScript);
			Assert.Contains(GameData.enemyList, e => e is EnemyArcherScript);
			Assert.Contains(GameData.enemyList, e => e is EnemyThrowerScript);
			Assert.Contains(GameData.enemyList, e => e is EnemyKamikazeScript);
			Assert.Contains(GameData.enemyList, e => e is EnemyScaredScript);
			Assert.Contains(GameData.enemyList, e => e is EnemyShieldScript);
			Assert.Contains(GameData.enemyList, e => e is EnemyTrexScript);
			bool tArrow = false, tJavelin = false;
			// The same 600-frame cap the Frames helper uses; the flags latch once any arrow or
			// javelin clone with an ArrowScript has existed, since a projectile may be gone again
			// by the end.
			for (int i = 0; i < 600; i++)
			{
				Host.HostGame.Frames(1);
				tArrow = tArrow || Engine.Objects().Any(o => o.name == "RangedArrowFly(Clone)" && o.GetComponent<ArrowScript>() != null);
				tJavelin = tJavelin || Engine.Objects().Any(o => o.name == "RangedJavelinHeavyFly(Clone)" && o.GetComponent<ArrowScript>() != null);
			}
			Assert.True(tArrow);
			Assert.True(tJavelin);
			Assert.Contains("GotHit", tGame.Output);

			int tScore = GameData.player.score;
			foreach (EnemyBaseScript tEnemy in GameData.enemyList.ToList()) tEnemy.AttemptHit(true, 0, 2000);
			string tDeaths = tGame.Run("wait 6");
			Assert.Contains("Enemies left", tDeaths);
			Assert.True(GameData.player.score > tScore);
			Assert.True(GameData.player.kills >= 9);
			// Trex deaths must also bring the camera's Trex count back to zero.
			Assert.Equal(0, Scripts.cameraScript.currentTrexAmount);
		}
	}

	[Fact]
	public void TheThrowerAimsThrowsAndTauntsInFullAlsoAfterAHit()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Scripts.playerScript.godMode = true;
			EnemyBaseScript tThrower = tGame.Spawn("Throwers");
			tThrower.transform.position = Scripts.playerScript.transform.position + Vector3.right * 5;
			int tJavelins = Javelins();
			// Frames returns how many frames it waited, so after the first javelin leaves, the
			// wait for IDLE measures how long the taunt lasts.
			Frames(() => Javelins() > tJavelins);
			Assert.True(Frames(() => tThrower.pState == EnemyBaseScript.State.IDLE) > 60, "the taunt lasts its clip");

			// The second cycle is interrupted: 54 frames into SPECIFIC a small hit moves the
			// thrower to HIT; no javelin may have left, and back in SPECIFIC the next throw must
			// again take more than 60 frames.
			Frames(() => tThrower.pState == EnemyBaseScript.State.SPECIFIC);
			tJavelins = Javelins();
			Host.HostGame.Frames(54);
			tThrower.AttemptHit(false, 0, 0.1f);
			Frames(() => tThrower.pState == EnemyBaseScript.State.HIT);
			Frames(() => tThrower.pState == EnemyBaseScript.State.SPECIFIC);
			Assert.Equal(tJavelins, Javelins());
			Assert.True(Frames(() => Javelins() > tJavelins) > 60, "a new throw aims in full");
		}
	}

	/// <summary>
	/// Counts javelin clones by name alone, with or without an ArrowScript.
	/// </summary>
	static int Javelins() { return Engine.Objects().Count(o => o.name == "RangedJavelinHeavyFly(Clone)"); }

	/// <summary>Runs frames until aDone holds (at most 10 s); returns how many it took.</summary>
	static int Frames(System.Func<bool> aDone)
	{
		int tFrames = 0;
		// The condition is tested before each frame, so one that already holds returns 0 without
		// running a frame.
		for (; tFrames < 600 && !aDone(); tFrames++) Host.HostGame.Frames(1);
		return tFrames;
	}
}
