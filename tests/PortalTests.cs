/*
 * Checks behaviour per branding. Setting Data.branding before the menu loads selects which
 * manager, buttons, link handling, language, and score or medal reporting the game uses. The tests
 * assert on the log lines those paths print. The last test starts a local server to check that
 * achievements go out over HTTP with the user token URL-encoded. It also checks that one failed
 * send logs its error three times.
 */
using System;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

public class PortalTests
{
	[Fact]
	public void MiniclipGetsItsManagerLeaderboardsAndAwards()
	{
		using (Game tGame = new Game())
		{
			Data.branding = "Miniclip";
			tGame.ToMenu();
			Assert.NotNull(GameData.miniclipManager);
			Assert.NotNull(GameObject.Find("MiniclipAPI"));
			// This branding opens leaderboard 1 from the menu button. ScreenButton closes the
			// screen panel again.
			Assert.Contains("MiniclipManager: show leaderboard 1 (Highscore)", tGame.Run("click MenuLeaderboardsButton"));
			Assert.Contains("sprite: ScreenButton", tGame.Screen());
			tGame.Run("click ScreenButton");
			Assert.False(Scripts.interfaceScript.screenPanel.activeSelf);
			tGame.Run("click MenuPlayButton", "wait 1.5", "key Space", "wait 1");
			// Completing medal 3 makes the manager print a silent award with that branding's id
			// for the medal.
			Scripts.medalsManager.UpdateMedal(3, 1);
			Assert.Contains("MiniclipManager: silent award 5166", tGame.Output);
		}
	}

	[Fact]
	public void NorronorShowsItsButtonsOpensLeaderboardsAndSubmitsTheScore()
	{
		using (Game tGame = new Game())
		{
			Data.branding = "Norronor";
			string tMenu = tGame.Run("wait 8", "screen");
			Assert.Contains("sprite: AwardGame", tMenu);
			Assert.Contains("sprite: Branding2Button", tMenu);
			Assert.Contains("sprite: LeaderboardsButton", tMenu);
			// This branding hides the tagline. The gore button shows only once Data.userLoggedIn
			// is set.
			Assert.DoesNotContain("label: Fight for the crowd", tMenu);
			Assert.DoesNotContain("sprite: GoreButton", tMenu);
			Data.userLoggedIn = true;
			Assert.Contains("sprite: GoreButton", tGame.Run("wait 0.1", "screen"));
			Assert.Contains("OpenURL: https://example.com/partner", tGame.Run("click Branding2Button"));
			Assert.Contains("MiniclipManager: show leaderboard 1 (Highscore)", tGame.Run("click LeaderboardsButton"));
			tGame.Run("click ScreenButton");

			tGame.Run("click MenuPlayButton", "wait 1.5", "key Space", "wait 1");
			GameData.player.score = 300;
			Scripts.playerScript.health = 1;
			// With one health left, a single hit kills the player. After 14 s the results screen
			// offers to submit the score of 300.
			Scripts.playerScript.GotHit(Scripts.playerScript.transform.position + Scripts.playerScript.transform.forward);
			Assert.Contains("sprite: ResultsSubmitButton", tGame.Run("wait 14", "screen"));
			Assert.Contains("MiniclipManager: submit score 300 to leaderboard 1 (Highscore)", tGame.Run("click ResultsSubmitButton"));
		}
	}

	[Fact]
	public void BrandingLinksFollowTheirRules()
	{
		using (Game tGame = new Game())
		{
			Data.branding = "BrinoVel";
			// One frame is enough for this branding to switch the localization to its own language
			// variant. Clicking the branding link does not change it.
			Host.HostGame.Frames(1);
			Assert.Equal("English (US) BrinoVel", GameObject.Find("Localization").GetComponent<Localization>().currentLanguage);
			Assert.Contains("OpenURL: https://example.com/more-games", tGame.Run("wait 0.2", "click BrandingButton"));
			Assert.Equal("English (US) BrinoVel", GameObject.Find("Localization").GetComponent<Localization>().currentLanguage);
			PlayerPrefs.SetString("Language", "English (US)");
			tGame.Run("wait 8");
			// With clickLinks off, neither branding button prints an OpenURL. Switching the
			// branding then makes the second button set the top window's location through
			// ExternalEval.
			Data.clickLinks = false;
			Assert.DoesNotContain("OpenURL: ", tGame.Run("click BrandingButton"));
			Assert.DoesNotContain("window.top", tGame.Run("click Branding2Button"));
			Data.branding = "Xform";
			Assert.Contains("ExternalEval: window.top.location.href = 'https://example.com/partner';", tGame.Run("click Branding2Button"));
		}
		// A second launch with Game(true), the form other tests use to check kept data, shows that
		// this branding uses the plain language name.
		using (Game tGame = new Game(true))
		{
			Data.branding = "QuavaBex";
			Host.HostGame.Frames(2);
			Assert.Equal("English (US)", GameObject.Find("Localization").GetComponent<Localization>().currentLanguage);
		}
	}

	[Fact]
	public void QuavaBexSubmitsMedals()
	{
		using (Game tGame = new Game())
		{
			Data.branding = "QuavaBex";
			tGame.ToGame();
			Assert.Contains("CJAPI: initialize game YOUR_GAME_KEY", tGame.Output);
			Scripts.medalsManager.UpdateMedal(4, 20);
			Assert.Contains("CJAPI: stats.submit Medal4 = 1", tGame.Output);
		}
	}

	[Fact]
	public void SelriVoSendsAchievementsOverHttpAndRetriesFailures()
	{
		// Starting on port 0 lets the system pick a free port. Stopping the server at once leaves
		// that port closed, so the first achievement send fails.
		TcpListener tServer = SelriVoServer.Server.Start(0);
		int tPort = ((System.Net.IPEndPoint)tServer.LocalEndpoint).Port;
		tServer.Stop();
		using (Game tGame = new Game())
		{
			Data.branding = "SelriVo";
			Data.Shared["Settings"].d["SelriVoServer"].s = "http://127.0.0.1:" + tPort;
			string tMenu = tGame.Run("wait 8", "screen");
			Assert.Contains("ExternalCall: SendUnityStartInfo()", tMenu);
			Assert.Contains("sprite: SelriVoTwitterButton", tMenu);
			Assert.Contains("ExternalEval: window.open(\"https://example.com/twitter\", \"_blank\")", tGame.Run("click SelriVoTwitterButton"));

			// Passes the user id, a token containing +, / and =, and the development flag as web
			// calls. The expected request below shows the token percent-encoded as a%2Bb%2Fc%3D.
			tGame.Run("send SelriVoHandler WebCall_user_id 42", "send SelriVoHandler WebCall_user_token a+b/c=", "send SelriVoHandler WebCall_is_development 0");
			tGame.Run("click MenuPlayButton", "wait 1.5", "key Space", "wait 1");
			SelriVoScript.SendAchievement(5);
			tGame.WaitFor(() => Count(tGame.Output, "Error in sending achievement") >= 3);
			// Exactly three error lines for one failed achievement: the loop above waits for at
			// least three, and this checks there are no more.
			Assert.Equal(3, Count(tGame.Output, "Error in sending achievement"));

			tServer = SelriVoServer.Server.Start(tPort);
			try
			{
				Scripts.medalsManager.UpdateMedal(3, 1);
				tGame.WaitFor(() => tGame.Output.Contains("SelriVo server:"));
				// WaitFor with a condition that is always false just runs 0.5 s more, so a
				// duplicate request would show up before the count of one is checked.
				tGame.WaitFor(() => false, 0.5f);
				Assert.Contains("SelriVo server: /lechuck/server/stat/unlock_achievement_3/put/?api_key=YOUR_PRODUCTION_API_KEY&user_token=a%2Bb%2Fc%3D&user_id=42&value=1 -> success true", tGame.Output);
				Assert.Equal(1, Count(tGame.Output, "unlock_achievement_3"));
			}
			finally { tServer.Stop(); }
		}
	}

	/// <summary>
	/// Counts matches of aPart. Each search restarts one character after the previous match, so
	/// overlaps count too: Count("aaa", "aa") is 2.
	/// </summary>
	static int Count(string aText, string aPart)
	{
		int tCount = 0;
		for (int i = aText.IndexOf(aPart); i >= 0; i = aText.IndexOf(aPart, i + 1)) tCount++;
		return tCount;
	}
}
