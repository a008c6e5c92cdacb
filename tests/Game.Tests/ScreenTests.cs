/*
 * Each test sets any saved scores or current score first, starts the scene, then taps, types or
 * waits. It checks the printed rows and buttons, the save file and the scene loaded next, with
 * WinLevel1 replaying a winning throw.
 */
using UnityEngine;
using Xunit;

// The level complete screen and the leaderboard, driven through the Player's commands.
public class ScreenTests
{
	// A throw from the first commit's sling that breaks Level1's villain.
	public static readonly string[] WinLevel1 = { "wait 2.5", "drag Launcher -36 0", "wait 7.5" };

	[Fact]
	public void LevelCompleteScreenLeadsToMenuOrReplayAndIgnoresBack()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			s.Run(WinLevel1);
			Assert.NotNull(s.Show("LevelCompleted(Clone)"));
			// Escape and a tap away from the buttons leave the completed screen up. MenuButton
			// leads to Menu, and ReplayButton reloads GamePlay without the screen.
			s.Run("key Escape", "tap LevelText");
			Assert.NotNull(s.Show("LevelCompleted(Clone)"));
			Assert.Contains("scene Menu", s.Run("tap MenuButton"));

			s.Start("GamePlay");
			s.Run(WinLevel1);
			Assert.Contains("scene GamePlay", s.Run("tap ReplayButton"));
			Assert.Null(s.Show("LevelCompleted(Clone)"));
		}
	}

	[Fact]
	public void LeaderboardShowsTheSavedRowsOneByOne()
	{
		using (Session s = new Session())
		{
			// Row 0 shows the saved name and score, and empty rows read Your Name and 0. The last
			// row stays hidden until about 1.2 seconds have passed.
			PreviewLabs.PlayerPrefs.SetString("TGHighScore0Name", "Ann");
			PreviewLabs.PlayerPrefs.SetInt("TGHighScore0Score", 50);
			s.Start("Leaderboard");
			Assert.Equal("Name0 [Untagged] (-2.00, 4.50, 0.00) \"Ann\"", s.Show("Name0"));
			Assert.Equal("Score0 [Untagged] (6.00, 4.50, 0.00) \"50\"", s.Show("Score0"));
			Assert.EndsWith("\"Your Name\" hidden", s.Show("Name9"));
			s.Run("wait 1.2");
			Assert.EndsWith("\"Your Name\"", s.Show("Name9"));
			Assert.EndsWith("\"0\"", s.Show("Score9"));
		}
	}

	[Fact]
	public void ANewScoreIsInsertedAndNamedOnTheKeyboard()
	{
		using (Session s = new Session())
		{
			PreviewLabs.PlayerPrefs.SetString("TGHighScore0Name", "Ann");
			PreviewLabs.PlayerPrefs.SetInt("TGHighScore0Score", 50);
			// A current score of 30 ranks below Ann's 50, so it takes row 1, opens the keyboard
			// and resets CurrentScore to 0. The typed name is saved as TGHighScore1Name, and the
			// empty row moves down to 2.
			PreviewLabs.PlayerPrefs.SetString("CurrentScore", "30");
			Assert.Contains("Keyboard opened: Your Name", s.Start("Leaderboard"));
			Assert.Equal("0", PreviewLabs.PlayerPrefs.GetString("CurrentScore"));

			s.Run("type Bob");
			Assert.Contains("\"Bob\"", s.Show("Name1"));
			Assert.Contains("\"30\"", s.Show("Score1"));
			Assert.Contains("\"Your Name\"", s.Show("Name2"));
			Assert.Contains("\"TGHighScore1Name\":\"Bob\"", Session.Saved());
		}
	}

	[Fact]
	public void ReplayAndMenuAskForAnInterstitialAndLoadTheirScene()
	{
		using (Session s = new Session())
		{
			s.Start("Leaderboard");
			Assert.StartsWith("MenuButton [Button] (2.50,", s.Show("MenuButton"));
			Assert.StartsWith("ReplayButton [Button] (10.00,", s.Show("ReplayButton"));
			// Either button asks for an interstitial before its scene loads.
			string shown = s.Run("tap ReplayButton");
			Assert.Contains("interstitial asked for", shown);
			Assert.Contains("scene GamePlay", shown);

			s.Start("Leaderboard");
			shown = s.Run("tap MenuButton");
			Assert.Contains("interstitial asked for", shown);
			Assert.Contains("scene Menu", shown);
		}
	}

	[Fact]
	public void BackHidesTheTableUnderTheRatingScreenUntilItCloses()
	{
		using (Session s = new Session())
		{
			s.Start("Leaderboard");
			// Escape hides the title and rows under the rating screen and blocks the menu button.
			// Closing it and waiting 0.2 seconds restores both.
			s.Run("wait 1.2", "key Escape");
			Assert.NotNull(s.Show("RatingScreenWithoutAds(Clone)"));
			Assert.EndsWith("hidden", s.Show("Title"));
			Assert.EndsWith("hidden", s.Show("Score0"));
			Assert.DoesNotContain("scene", s.Run("tap MenuButton"));

			s.Run("tap CloseButton", "wait 0.2");
			Assert.Null(s.Show("RatingScreenWithoutAds(Clone)"));
			Assert.EndsWith("\"Leaderboard\"", s.Show("Title"));
			Assert.Contains("scene Menu", s.Run("tap MenuButton"));
		}
	}
}
