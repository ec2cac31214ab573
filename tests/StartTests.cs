/*
 * Runs the full launch. Eight seconds of loading end on the menu with its buttons and tagline.
 * Play, Space and a few more seconds then start wave 1 with the player, health units and arena on
 * screen.
 */
using Xunit;

public class StartTests
{
	[Fact]
	public void TheGameStartsThroughLoadingToTheMenuAndIntoAGame()
	{
		using (Game tGame = new Game())
		{
			string tMenu = tGame.Run("wait 8", "screen");
			Assert.Contains("UserData loaded.", tMenu);
			Assert.Contains("Scene is : Menu", tMenu);
			Assert.Contains("sprite: MenuPlayButton", tMenu);
			Assert.Contains("sprite: MenuAboutButton", tMenu);
			Assert.Contains("label: Fight for the crowd", tMenu);

			string tStarted = tGame.Run("click MenuPlayButton", "wait 3", "key Space", "wait 5", "screen");
			Assert.Contains("Flow - StartGame", tStarted);
			Assert.Contains("PickUp called: StartFight", tStarted);
			// Checks only the last screen dump, so the menu's earlier dump cannot satisfy these
			// asserts.
			string tScreen = tStarted.Substring(tStarted.LastIndexOf("--- screen ---"));
			Assert.Contains("label: WAVE", tScreen);
			Assert.Contains("label: 1", tScreen);
			Assert.Contains("sprite: HealthUnit", tScreen);
			Assert.Contains("object: Player1", tScreen);
			Assert.Contains("object: Arena_Prefab(Clone)", tScreen);
		}
	}
}
