/*
 * Checks rules that hold for any branding. It covers how medal progress is merged, how a medal
 * completes once and is kept for the next launch, that a wave list rejects an unknown entry, and
 * that fades finish their action even while the game is paused.
 */
using UnityEngine;
using Xunit;

public class RulesTests
{
	[Fact]
	public void MedalsKeepTheHighestOrAddUpAndCompleteOnce()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			// Medal 9 keeps the highest value, 500 over 200. Medal 2 adds up, 1 + 1 = 2, and is
			// still not obtained at 2.
			Scripts.medalsManager.UpdateMedal(9, 500);
			Scripts.medalsManager.UpdateMedal(9, 200);
			Assert.Equal(500, GameData.medalProgression["Medal9"].i);
			Scripts.medalsManager.UpdateMedal(2, 1);
			Scripts.medalsManager.UpdateMedal(2, 1);
			Assert.Equal(2, GameData.medalProgression["Medal2"].i);
			Assert.False(Scripts.medalsManager.IsMedalObtained(2));

			// Medal 3 completes at 1 and stays at 1. Its completion line is logged once, since its
			// first and last index agree.
			Scripts.medalsManager.UpdateMedal(3, 1);
			Scripts.medalsManager.UpdateMedal(3, 1);
			Assert.Equal(1, GameData.medalProgression["Medal3"].i);
			string tOutput = tGame.Output;
			Assert.Equal(tOutput.IndexOf("MedalsManager: Medal3 complete"), tOutput.LastIndexOf("MedalsManager: Medal3 complete"));
			Assert.Contains("Showing Achieved Medal: Beast Slayer", tOutput);
		}
		using (Game tGame = new Game(true))
		{
			tGame.ToMenu();
			Assert.Equal(1, GameData.medalProgression["Medal3"].i);
			Assert.Equal(2, GameData.numPlays);
		}
	}

	[Fact]
	public void AWaveListRefusesEntriesThatAreNeitherWaitsNorSets()
	{
		using (Game tGame = new Game())
		{
			// A DicEntry(true) at the front of Wave 1 is neither a wait nor a set. The exception
			// it raises is then cleared from Engine.exceptions.
			Data.Shared["Waves"].d["Wave1"].l.Insert(0, new DicEntry(true));
			tGame.ToGame();
			Assert.Contains(Engine.exceptions, e => e.StartsWith("UnityException: Unknown entry in list Wave 1"));
			Engine.exceptions.Clear();
		}
	}

	[Fact]
	public void FadesEndInTheirActionEvenWhilePaused()
	{
		using (Game tGame = new Game())
		{
			tGame.ToGame();
			tGame.Run("click PauseButton");
			Assert.Equal(0, Time.timeScale);
			// Even with timeScale at 0 from the pause, the fade starts fully white and opaque and
			// is gone within 1.1 s.
			GenericFunctionsScript.Fade("FromWhiteToZeroUnpause");
			GameObject tFade = GameObject.Find("Fade(Clone)");
			Assert.Equal(Color.white.r, tFade.GetComponent<UISprite>().color.r);
			Assert.Equal(1, tFade.GetComponent<UISprite>().alpha);
			tGame.Run("wait 1.1");
			Assert.Null(GameObject.Find("Fade(Clone)"));

			tGame.Run("click PauseQuitButton", "wait 0.5");
			// Quitting starts a fade. At 0.5 s its alpha is about 0.5 and the scene is still
			// Level. The quit runs once the fade ends.
			Assert.Equal(0.5f, GameObject.Find("Fade(Clone)").GetComponent<UISprite>().alpha, 1);
			Assert.Equal("Level", Data.scene);
			Assert.Contains("InterfaceScript QuitGame called!", tGame.Run("wait 0.6"));
			Assert.Equal("Menu", Data.scene);
		}
	}
}
