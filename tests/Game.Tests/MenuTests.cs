/*
 * Most tests start the Menu or LevelSelection scene, tap named buttons, and check the scene loaded
 * next, the screen clones present and the keys written to PlayerPrefs.json. MenuController's ad
 * methods and the ad singletons are called directly where no tap reaches them.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

// The menu, the character choice and the level selection, driven through the Player's commands.
public class MenuTests
{
	[Fact]
	public void SoundButtonTurnsSoundAndMusicOffAndOnAndSavesTheSetting()
	{
		using (Session s = new Session())
		{
			// Sound starts on, shown by SoundButton-2 with the menu music playing.
			s.Start("Menu");
			Assert.EndsWith("texture SoundButton-2", s.Show("SoundButton"));
			Assert.EndsWith("audio MenuMusic playing", s.Show("MenuController"));

			s.Run("tap SoundButton");
			Assert.EndsWith("texture SoundButton-1", s.Show("SoundButton"));
			Assert.EndsWith("audio MenuMusic stopped", s.Show("MenuController"));
			// Turning sound off saves SoundEnabled as 0, and a restarted menu reads it back with
			// the music stopped.
			Assert.Contains("\"SoundEnabled\":0", Session.Saved());

			s.Start("Menu");
			Assert.EndsWith("audio MenuMusic stopped", s.Show("MenuController"));
			s.Run("tap SoundButton");
			Assert.EndsWith("audio MenuMusic playing", s.Show("MenuController"));
		}
	}

	[Fact]
	public void HelpPausesTheMenuUntilCloseOrBack()
	{
		using (Session s = new Session())
		{
			s.Start("Menu");
			s.Run("tap HelpButton");
			Assert.NotNull(s.Show("HelpScreen(Clone)"));
			// While help is open, Play shows no loading screen.
			s.Run("tap PlayButton", "wait 0.3");
			Assert.Null(s.Show("LoadingScreen(Clone)"));

			s.Run("tap CloseButton", "wait 0.2");
			Assert.Null(s.Show("HelpScreen(Clone)"));

			// Escape closes help without opening the rating screen. Play then reaches level
			// selection within 0.3 seconds.
			s.Run("tap HelpButton", "key Escape");
			Assert.Null(s.Show("HelpScreen(Clone)"));
			Assert.Null(s.Show("RatingScreenWithoutAds(Clone)"));
			Assert.Contains("scene LevelSelection", s.Run("tap PlayButton", "wait 0.3"));
		}
	}

	[Fact]
	public void BackShowsTheRatingScreenWithAdsOnlyWhenThereAreApps()
	{
		using (Session s = new Session())
		{
			s.Start("Menu");
			// With no apps, the rating screen has no ads, and a leaderboard tap under it loads no
			// scene. The Session clears SeldeZo's app list, so adding one here makes the Menu key
			// show the full RatingScreen.
			s.Run("key Escape");
			Assert.NotNull(s.Show("RatingScreenWithoutAds(Clone)"));
			Assert.DoesNotContain("scene", s.Run("tap LeaderboardButton"));
			s.Run("tap CloseButton", "wait 0.2");

			SeldeZo.SharedSeldeZo().m_apps.Add("an app");
			s.Run("key Menu");
			Assert.NotNull(s.Show("RatingScreen(Clone)"));
		}
	}

	[Fact]
	public void LeaderboardButtonSavesShowReplayAndOpensTheLeaderboard()
	{
		using (Session s = new Session())
		{
			s.Start("Menu");
			// The tap saves ShowReplay as 0 before loading the leaderboard.
			Assert.Contains("scene Leaderboard", s.Run("tap LeaderboardButton"));
			Assert.Contains("\"ShowReplay\":0", Session.Saved());
		}
	}

	[Fact]
	public void MoreFreeAppsButtonOpensTheMoreAppsLink()
	{
		using (Session s = new Session())
		{
			s.Start("Menu");
			Assert.Contains("more apps link opened", s.Run("tap MoreFreeAppsButton"));
		}
	}

	[Fact]
	public void PlayButtonShowsTheLoadingScreenThenLevelSelection()
	{
		using (Session s = new Session())
		{
			s.Start("Menu");
			// Play first shows the loading screen, and level selection loads within 0.2 seconds.
			Assert.DoesNotContain("scene", s.Run("tap PlayButton"));
			Assert.NotNull(s.Show("LoadingScreen(Clone)"));
			Assert.Contains("scene LevelSelection", s.Run("wait 0.2"));
		}
	}

	[Fact]
	public void AdsHooksAndSessionLog()
	{
		using (Session s = new Session())
		{
			Assert.Contains("session log started", s.Start("Menu"));
			// The ad bar app is absent until ActivateAdsBar. ShowAdsBar(false) moves the bar to x
			// -100, and ShowAdsBar(true) brings it back to 0.
			Assert.Null(s.Show("AdsBarApp"));
			MenuController menu = Session.Find<MenuController>("MenuController");

			menu.ActivateAdsBar();
			Assert.Contains("SeldeZoBarController: tapped AdsBarApp", s.Run("tap AdsBarApp"));
			menu.ShowAdsBar(false);
			Assert.Equal(-100.0f, Session.Find<Transform>("AdsBar").position.x);
			menu.ShowAdsBar(true);
			Assert.Equal(0.0f, Session.Find<Transform>("AdsBar").position.x);

			// While a full screen ad is marked as displaying, Play shows no loading screen.
			Session.Find<FullScreenAdController>("FullScreenAd").m_bAdsDisplaying = true;
			s.Run("tap PlayButton");
			Assert.Null(s.Show("LoadingScreen(Clone)"));
			Assert.Contains("session log ended", s.Run("quit"));
		}
	}

	[Fact]
	public void CharacterChoicePicksTheVillainsTextureAndTheLineColour()
	{
		using (Session s = new Session())
		{
			s.Start("Menu");
			// ModiButton saves selectedmode 1, which gives the villain RahulTexture and the sling
			// line the colour (1, 0.3, 0). RahulButton saves 2, which gives ModiTexture and a
			// white line.
			Assert.Contains("scene LevelSelection", s.Run("tap ModiButton", "wait 0.2"));
			Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("selectedmode"));
			s.Run("tap LevelButton1");
			Assert.EndsWith("texture RahulTexture", s.Show("Villain(Clone)"));
			Assert.Equal(new Color(1.0f, 0.3f, 0.0f), SlingLine().color);

			s.Start("Menu");
			s.Run("tap RahulButton", "wait 0.2", "tap LevelButton1");
			Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("selectedmode"));
			Assert.EndsWith("texture ModiTexture", s.Show("Villain(Clone)"));
			Assert.Equal(Color.white, SlingLine().color);
		}
	}

	/// <summary>
	/// Reads the private m_line of the launcher's HammerDragger by reflection.
	/// </summary>
	static VectorLine SlingLine()
	{
		FieldInfo line = typeof(HammerDragger).GetField("m_line", BindingFlags.Instance | BindingFlags.NonPublic);
		return (VectorLine)line.GetValue(Session.Find<HammerDragger>("Launcher"));
	}

	[Fact]
	public void LevelButtonsAreNumberedAndATapPlaysThatLevel()
	{
		using (Session s = new Session())
		{
			s.Start("LevelSelection");
			// The second button's label reads 2 at (3, 0, -0.2). Its tap saves CurrentLevel 2
			// before GamePlay loads that level.
			Assert.Equal("Label [Untagged] (3.00, 0.00, -0.20) \"2\"", s.Show("Label"));
			Assert.Equal("2", Session.Find<LevelButton>("LevelButton2").GetText());

			Assert.Contains("scene GamePlay", s.Run("tap LevelButton2"));
			Assert.Contains("\"CurrentLevel\":2", Session.Saved());
			Assert.Contains("\"Level:2\"", s.Show("LevelText"));
		}
	}
}
