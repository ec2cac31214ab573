/*
 * Drives the running game through the Game harness to check pick-ups. One test breaks a spawned
 * crate with two hits and walks the player onto the gold it drops. The other uses Collect to place
 * each kind of pick-up at the player's feet and asserts its effect. Collect rewrites the shared
 * PickupByType table so that a crate type yields only the named pick-up, which makes each outcome
 * fixed. Both tests call ToGame first, so the Scripts managers and GameData.player exist before
 * they are used.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PickUpTests
{
	[Fact]
	public void ACrateBreaksAfterItsHitsIntoAPickUpThatThePlayerCollects()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			// Removes entries 1 to 3 of the wood crate's pick-up list, so the break drops the
			// entry at index 0, which is asserted below as gold.
			Data.Shared["PickupByType"].d["CrateWood"].l.RemoveRange(1, 3);
			Scripts.crateManager.SpawnCrateByType("Wood");
			tGame.Run("wait 2");
			Assert.Contains("SpawnCrateByType : Wood", tGame.Output);
			GameObject tCrate = Scripts.crateManager.crates[0].crate;
			Assert.Equal(0, tCrate.transform.position.y, 1);
			// The crate spawns on the floor inside the arena, less than 22 units from the centre
			// along x and less than 13 along z.
			Assert.True(Mathf.Abs(tCrate.transform.position.x) < 22 && Mathf.Abs(tCrate.transform.position.z) < 13);
			Vector3 tAt = tCrate.transform.position;
			// Hits the crate twice at its own position. After the first hit the crate is still
			// listed. The second hit breaks it and leaves a pick-up.
			Scripts.crateManager.CheckHitCrates(tAt);
			Assert.Single(Scripts.crateManager.crates);
			Scripts.crateManager.CheckHitCrates(tAt);
			Assert.Empty(Scripts.crateManager.crates);
			Assert.Equal("PickUp_Gold", Scripts.pickUpManager.pickUps[0].name);
			Assert.Equal(1, Scripts.medalsManager.IsMedalObtained(10) ? 30 : GameData.medalProgression["Medal10"].i);

			int tScore = GameData.player.score;
			// Moves the player onto the pick-up at floor height, so the next 0.1 s of frames
			// collects it and adds 2000 points.
			Scripts.playerScript.transform.position = new Vector3(tAt.x, 0, tAt.z);
			Assert.Contains("PickUp called: Gold", tGame.Run("wait 0.1"));
			Assert.Equal(tScore + 2000, GameData.player.score);
			Assert.Empty(Scripts.pickUpManager.pickUps);
		}
	}

	[Fact]
	public void EachPickUpHasItsEffect()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			Scripts.cameraScript.enemyIntroduction.Clear();
			PlayerScript tPlayer = Scripts.playerScript;
			Collect(tGame, "Wood", "Health");
			// At full health a health pick-up leaves health at 3. From 1 it adds one.
			Assert.Equal(3, tPlayer.health);
			tPlayer.health = 1;
			Collect(tGame, "Wood", "Health");
			Assert.Equal(2, tPlayer.health);
			Collect(tGame, "Wood", "Diamond");
			Assert.Equal(1, GameData.medalProgression["Medal5"].i);
			Collect(tGame, "Wood", "Ruby");
			Assert.Equal(30000, GameData.player.score);

			Collect(tGame, "Magic", "Heal");
			tGame.Run("wait 0.1");
			Assert.Equal(PlayerScript.State.HEALTHMODE, tPlayer.state);
			Assert.Equal(3, tPlayer.health);
			tGame.UntilPlayerIdle();
			tGame.Run("key Z");
			// tSwing counts the frames that one melee swing stays in ATTACK. The second swing runs
			// one frame short of that, so InToHealthMode is called while the player is still
			// attacking, and the next frame must still end in HEALTHMODE.
			int tSwing = 0;
			for (; tPlayer.state == PlayerScript.State.ATTACK; tSwing++) Host.HostGame.Frames(1);
			tGame.UntilPlayerIdle();
			tGame.Run("key Z");
			Host.HostGame.Frames(tSwing - 1);
			tPlayer.InToHealthMode();
			Host.HostGame.Frames(1);
			Assert.Equal(PlayerScript.State.HEALTHMODE, tPlayer.state);
			tGame.UntilPlayerIdle();
			Collect(tGame, "Magic", "Rage");
			tGame.Run("wait 1.2");
			Assert.True(tPlayer.InRageMode());
			tGame.UntilPlayerIdle();
			Collect(tGame, "Magic", "Fury");
			tGame.Run("wait 1.2");
			Assert.True(tPlayer.InFuryMode());
			tGame.UntilPlayerIdle();
			Collect(tGame, "Magic", "Bomb");
			Assert.Equal(0.5f, Time.timeScale);
			Assert.NotNull(GameObject.Find("Shockwave(Clone)").GetComponent<ShockwaveScript>());
			Assert.Equal(1, GameData.medalProgression["Medal6"].i);

			Collect(tGame, "Weapon", "MeleeSwordLong");
			tGame.Run("wait 0.1");
			Assert.Equal("MeleeSwordLong", GameData.rightHandEquip);
			Assert.Equal(PlayerScript.State.EQUIPWEAPON, tPlayer.state);
			tGame.UntilPlayerIdle();
			Collect(tGame, "Shield", "ShieldDeluxe");
			tGame.Run("wait 0.1");
			Assert.Equal("ShieldDeluxe", GameData.leftHandEquip);
			tGame.UntilPlayerIdle();
			Collect(tGame, "HiddenPackage", "HiddenPackage");
			Assert.Equal(1, GameData.medalProgression["Medal8"].i);
			// An armor pick-up only logs that it takes the old path.
			Assert.Contains("Using old functionality", Collect(tGame, "Armor", "PlayerCharacterTunicBeige"));

			Collect(tGame, "Weapon", "Shotgun");
			tGame.UntilPlayerIdle();
			Assert.Equal("Shotgun", GameData.rightHandEquip);
			EnemyBaseScript tEnemy = tGame.Spawn("Soldiers", "A");
			// Puts the enemy 3 units behind the player. The shotgun shot must still lower its
			// health within 0.5 s.
			tEnemy.transform.position = tPlayer.transform.position - tPlayer.transform.forward * 3;
			tGame.Run("key Z");
			Assert.Equal(PlayerScript.State.ATTACKSHOTGUN, tPlayer.state);
			Assert.Contains(Engine.Objects(), o => o.GetComponent<BulletScript>() != null);
			tGame.Run("wait 0.5");
			Assert.True(tEnemy.health < tEnemy.maxHealth);
			// God mode keeps the player alive through five more shots. After the first shot and
			// these five, the shotgun is used up: ShotgunDestroy appears, the enemy 6 units ahead
			// is in OVERRIDE, and the basic sword is equipped again.
			tPlayer.godMode = true;
			EnemyBaseScript tAhead = tGame.Spawn("Soldiers", "A");
			tAhead.transform.position = tPlayer.transform.position + tPlayer.transform.forward * 6;
			for (int i = 1; i < 6; i++)
			{
				tGame.UntilPlayerIdle();
				tGame.Run("key Z");
			}
			tGame.UntilPlayerIdle();
			tGame.Run("wait 0.1");
			Assert.NotNull(GameObject.Find("ShotgunDestroy(Clone)"));
			Assert.Equal(EnemyBaseScript.State.OVERRIDE, tAhead.pState);
			Assert.Equal("MeleeSwordBasic", GameData.rightHandEquip);
		}
	}

	/// <summary>A crate of the type breaks at the player's feet into the pick-up, which the player then collects.</summary>
	static string Collect(Game aGame, string aCrateType, string aPickUp)
	{
		// SpawnPickUpFromType gets a bare object named Crate_ plus the type, placed at the
		// player's position, so the pick-up appears where the player stands.
		GameObject tCrate = new GameObject("Crate_" + aCrateType);
		tCrate.transform.position = Scripts.playerScript.transform.position;
		Data.Shared["PickupByType"].d["Crate" + aCrateType].l[0].s = aPickUp;
		// Trims the list to its first entry, which was just set to aPickUp, so that pick-up is the
		// only one that can drop.
		Data.Shared["PickupByType"].d["Crate" + aCrateType].l.RemoveRange(1, Data.Shared["PickupByType"].d["Crate" + aCrateType].l.Count - 1);
		Scripts.pickUpManager.SpawnPickUpFromType(tCrate);
		Object.Destroy(tCrate);
		// Returns the log of the next 0.05 s, during which the player collects the pick-up.
		return aGame.Run("wait 0.05");
	}
}
