/*
 * Each test opens a Session, sets saved preferences through PreviewLabs.PlayerPrefs before Start
 * so the scene reads them, then advances time with wait commands and checks the printed object
 * lines, found components and the save file. Levels come from Pack1/LevelN.txt resources. Tests
 * that need their own layout write one with WriteResource, which the Session deletes on Dispose.
 * Timings are checked by bracketing: one wait just before the expected change and one just after
 * it.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

// The game scene and the level editor, driven through the Player's commands, then the rules that the
// game rests on.
public class GameTests
{
	/// <summary>
	/// A level whose single villain sits at x 30, y 30. In the editor test, a level starting 3::4.5
	/// loads three hammers and a launcher m_timeToDie of 4.5, so the two leading fields here give
	/// one hammer and 1.
	/// </summary>
	const string c_oneHammerLevel = "1::1::Villain%30%30%0%0";

	/// <summary>
	/// Camera.main's position, which the intro, swipes, pinches and a thrown hammer all move.
	/// </summary>
	static Vector3 CameraAt()
	{
		return Camera.main.transform.position;
	}

	[Fact]
	public void LevelLoadPlacesTheElementsAndShowsTheLevel()
	{
		using (Session s = new Session())
		{
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 2);
			s.Start("GamePlay");
			string shown = s.Run("show");
			Assert.Contains("LevelText [Untagged] (32.00, 10.00, -15.00) \"Level:2\"", shown);
			Assert.Contains("\"Delhi\"", s.Show("CountryText"));
			Assert.Contains("Rock(Clone) [Rock] (2.00, 1.00, 0.00) texture Rock", shown);
			Assert.Contains("Glass(Clone) [Glass] (8.00, 3.00, 0.00) texture Glass", shown);
			Assert.Contains("Villain(Clone) [Villain] (16.00, 1.00, 0.00) texture Villain", shown);
			// Level 2 lays out four hammers, counted as the indented Hammer(Clone) lines that show
			// prints.
			Assert.Equal(4, shown.Split('\n').Count(line => line.StartsWith("  Hammer(Clone)")));

			GameController game = Session.Find<GameController>("GameController");
			// Level 2 holds two villains: after one removal no completed screen comes within 5.5
			// seconds, and after the second removal it does.
			game.RemoveElement("Villain");
			s.Run("wait 5.5");
			Assert.Null(s.Show("LevelCompleted(Clone)"));
			game.RemoveElement("Villain");
			s.Run("wait 5.5");
			Assert.NotNull(s.Show("LevelCompleted(Clone)"));
		}
	}

	[Fact]
	public void AMissingLevelOrAnElementWithoutFiveFieldsIsLoggedAndSkipped()
	{
		using (Session s = new Session())
		{
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 99);
			// A missing level file is logged, yet the level label still shows the requested
			// number.
			Assert.Contains("Pack1/Level99.txt not found or not readable", s.Start("GamePlay"));
			Assert.Contains("\"Level:99\"", s.Show("LevelText"));

			// Wood has only four %-separated fields, so it is logged and left out, while the
			// five-field Villain after it still loads.
			s.WriteResource("Pack1/Level98.txt", "2::4::Wood%1%1%0::Villain%6%1%0%0");
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 98);
			Assert.Contains("Some thing wrong in the creation of this level", s.Start("GamePlay"));
			Assert.Null(s.Show("Wood(Clone)"));
			Assert.NotNull(s.Show("Villain(Clone)"));
		}
	}

	[Fact]
	public void TheIntroPansFromTheFarEndBackToTheRestPosition()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			// The camera starts at the far end, x 40, and holds there for at least 0.9 seconds. It
			// is moving by 1.2 seconds and rests at (-20, 5, -25) by 2.7.
			Assert.Equal(40.0f, CameraAt().x);
			s.Run("wait 0.9");
			Assert.Equal(40.0f, CameraAt().x);
			s.Run("wait 0.3");
			Assert.InRange(CameraAt().x, -20.0f, 39.0f);
			s.Run("wait 1.5");
			Assert.Equal(new Vector3(-20, 5, -25), CameraAt());
		}
	}

	[Fact]
	public void SwipePansWithinTheEndPointsAndPinchZoomsWithinItsLimits()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			// After the 2.5 second intro, a 100 pixel swipe moves the camera 0.5 units left of its
			// rest x of -20. A 3000 pixel swipe the other way is stopped at the far end, checked
			// as just past x 40.
			s.Run("wait 2.5", "swipe 100");
			Assert.Equal(-20.5f, CameraAt().x);
			s.Run("swipe -3000");
			Assert.InRange(CameraAt().x, 40.01f, 40.5f);

			// Pinch moves the camera along z. The first 100 brings it from -25 to about -17
			// (checked to 3 decimals), the second is held at -15, and a -1000 pinch is held at
			// -35.
			s.Run("pinch 100");
			Assert.Equal(-17.0f, CameraAt().z, 3);
			s.Run("pinch 100");
			Assert.Equal(-15.0f, CameraAt().z);
			s.Run("pinch -1000");
			Assert.Equal(-35.0f, CameraAt().z);
		}
	}

	[Fact]
	public void TheSlingBendsThrowsWithItsForceAndReloadsAfterTheTimeToDie()
	{
		using (Session s = new Session())
		{
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 2);
			s.Start("GamePlay");
			// 7.2111 is the square root of 52, and the hand's bend comes to 7.2111 * 12 - 10,
			// about 76.5 degrees.
			string dragged = s.Run("wait 2.5", "drag Launcher -36 0");
			Assert.Contains("dragDist: 7.2111", dragged);
			// Bent 12 degrees a unit, and one swing step back already.
			Assert.Equal(7.2111f * 12 - 10, Session.Find<Transform>("Hand").rotation.eulerAngles.z, 1);

			s.Run("wait 0.6");
			// Swung back in steps of 10 degrees until no more than 70.
			Assert.InRange(Session.Find<Transform>("Hand").rotation.eulerAngles.z, 60.0f, 70.0f);
			// The thrown hammer is the one live body that is no longer kinematic. Its x speed
			// works out as 6 * 7.2111 * 46 / 2 * 0.02, about 19.90.
			Rigidbody hammer = Engine.Live().Select(g => g.rigidbody).First(body => body != null && !body.isKinematic);
			// (tie1 - launcher) * distance * 46, over one step of mass 2
			Assert.Equal(6 * 7.2111f * 46 / 2 * 0.02f, hammer.velocity.x, 2);
			s.Run("wait 0.8");
			// 0.8 seconds after the throw, the camera has followed the hammer's x.
			Assert.Equal(hammer.transform.position.x, CameraAt().x);

			// By 4.1 seconds after the drag, the launcher is back at (-29, 4, 0), an untagged
			// Hammer(Clone) lies at (-40, 3, 0), and two other hammer lines end at z -15.
			s.Run("wait 2.7");
			Assert.Equal("Launcher [HammerDragger] (-29.00, 4.00, 0.00) texture Launcher", s.Show("Launcher"));
			string shown = s.Run("show");
			Assert.Contains("Hammer(Clone) [Untagged] (-40.00, 3.00, 0.00)", shown);
			Assert.Equal(2, shown.Split('\n').Count(line => line.StartsWith("  Hammer(Clone)") && line.Contains(", -15.00)")));
		}
	}

	[Fact]
	public void AHitBreaksTheElementAndTheLastVillainCompletesTheLevel()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			// CurrentLevel is unset here, so this is level 1, whose stars key is
			// LevelsCompletedInPack1_1_Stars. The throw breaks the villain within 2.3 seconds,
			// plays HammerHit as a one-shot sound at (0, 0, -25) and scores 500 points.
			string played = s.Run("wait 2.5", "drag Launcher -36 0", "wait 2.3");
			Assert.Contains("element killed : Villain", played);
			Assert.Contains("One shot audio [Untagged] (0.00, 0.00, -25.00) audio HammerHit playing", s.Run("show"));
			Assert.Null(s.Show("Villain(Clone)"));
			Assert.Equal(500.0f, Session.Find<GameController>("GameController").m_points);

			// The completed screen comes between 7.2 and 7.4 seconds after the drag. Three stars
			// go both to CurrentStars and to the level's key in the save file.
			s.Run("wait 4.9");
			Assert.Null(s.Show("LevelCompleted(Clone)"));
			s.Run("wait 0.2");
			Assert.NotNull(s.Show("LevelCompleted(Clone)"));
			Assert.Equal(3, PreviewLabs.PlayerPrefs.GetInt("CurrentStars"));
			Assert.Contains("\"LevelsCompletedInPack1_1_Stars\":3", Session.Saved());
		}
	}

	[Fact]
	public void WithNoHammersLeftTheFailedScreenComes()
	{
		using (Session s = new Session())
		{
			s.WriteResource("Pack1/Level96.txt", c_oneHammerLevel);
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 96);
			s.Start("GamePlay");
			// With its one hammer thrown, the failed screen comes between 3.5 and 4.5 seconds
			// after the drag, and the game music stops.
			s.Run("wait 2.5", "drag Launcher -36 0", "wait 3.5");
			Assert.Null(s.Show("LevelFailed(Clone)"));
			s.Run("wait 1");
			Assert.NotNull(s.Show("LevelFailed(Clone)"));
			Assert.EndsWith("audio GameMusic stopped", s.Show("GameController"));
		}
	}

	[Fact]
	public void PauseScreenContinuesTogglesSoundAndLeavesForTheMenu()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			// While paused, a swipe leaves the camera at its rest x of -20.
			s.Run("wait 2.5", "tap PauseButton", "swipe -100");
			Assert.NotNull(s.Show("PauseScreen(Clone)"));
			Assert.Equal(-20.0f, CameraAt().x);
			// When off, the sound button shows SoundButton-1 and the music stops; a second tap
			// starts the music again.
			s.Run("tap SoundButton");
			Assert.EndsWith("texture SoundButton-1", s.Show("SoundButton"));
			Assert.EndsWith("audio GameMusic stopped", s.Show("GameController"));
			s.Run("tap SoundButton");
			Assert.EndsWith("audio GameMusic playing", s.Show("GameController"));

			// After Continue and 0.2 seconds, a swipe moves the camera again.
			s.Run("tap ContinueButton", "wait 0.2", "swipe -100");
			Assert.Null(s.Show("PauseScreen(Clone)"));
			Assert.True(CameraAt().x > -20.0f);

			// Escape closes the pause screen, and the pause screen's menu button loads the Menu
			// scene.
			s.Run("tap PauseButton", "key Escape");
			Assert.Null(s.Show("PauseScreen(Clone)"));
			s.Run("tap PauseButton");
			Assert.Contains("scene Menu", s.Run("tap MenuButton"));
		}
	}

	[Fact]
	public void BackInTheGameShowsTheRatingScreenAndPausesUntilItCloses()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			// Escape during play opens the rating screen without ads, which blocks swipes until it
			// is closed and 0.2 seconds have passed.
			s.Run("wait 2.5", "key Escape", "swipe -100");
			Assert.NotNull(s.Show("RatingScreenWithoutAds(Clone)"));
			Assert.Equal(-20.0f, CameraAt().x);

			s.Run("tap CloseButton", "wait 0.2", "swipe -100");
			Assert.Null(s.Show("RatingScreenWithoutAds(Clone)"));
			Assert.True(CameraAt().x > -20.0f);
		}
	}

	[Fact]
	public void TheLevelEditorExportsALayoutThatLoadsBack()
	{
		using (Session s = new Session())
		{
			// The editor opens at level 0 with five hammers on screen. Its layout is exported as
			// the last printed line: 3, then 4.5, then each element as name%x%y%0%0.
			s.Start("LevelEditor");
			string shown = s.Run("show");
			Assert.Contains("\"Level:0\"", s.Show("LevelText"));
			Assert.Equal(5, shown.Split('\n').Count(line => line.StartsWith("  Hammer(Clone)")));
			string exported = s.Run("export").Trim().Split('\n').Last();
			Assert.Equal("3::4.5::Wood%0%1%0%0::Rock%4%1%0%0::Villain%4%4%0%0", exported);

			// Written back as level 95, the export loads each element at its x and y with z 0,
			// three hammers and a launcher m_timeToDie of 4.5.
			s.WriteResource("Pack1/Level95.txt", exported);
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 95);
			s.Start("GamePlay");
			shown = s.Run("show");
			Assert.Contains("Wood(Clone) [Wood] (0.00, 1.00, 0.00)", shown);
			Assert.Contains("Rock(Clone) [Rock] (4.00, 1.00, 0.00)", shown);
			Assert.Contains("Villain(Clone) [Villain] (4.00, 4.00, 0.00)", shown);
			Assert.Equal(3, shown.Split('\n').Count(line => line.StartsWith("  Hammer(Clone)")));
			Assert.Equal(4.5f, Session.Find<HammerDragger>("Launcher").m_timeToDie);
		}
	}

	[Fact]
	public void LevelTextsAreReadAndWrittenWithADecimalPointUnderACommaLocale()
	{
		// de-DE writes decimals with a comma, yet level files and the export must still use a
		// point. The old culture is restored in finally because the tests share the process, run
		// one at a time.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			using (Session s = new Session())
			{
				s.Start("GamePlay");
				// Level 1's villain loads at y 5.2, and the editor export still starts 3::4.5::.
				Assert.Contains("Villain(Clone) [Villain] (4.00, 5.20, 0.00)", s.Run("show"));
				s.Start("LevelEditor");
				Assert.StartsWith("3::4.5::", s.Run("export").Trim().Split('\n').Last());
			}
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	/// <summary>
	/// Level 1 totals 700 points, so these cases are 71, 60, 50 and 30 percent before the
	/// unused-hammer bonus.
	/// </summary>
	[Theory]
	[InlineData(497, 3)]
	[InlineData(420, 2)]
	[InlineData(350, 1)]
	[InlineData(210, 0)]
	public void StarsCountThePercentageOfPointsPlusTenPerUnusedHammer(int points, int stars)
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			GameController game = Session.Find<GameController>("GameController");
			// RemoveElement adds no points: the printed m_points equals the value passed to
			// AddPoints.
			game.AddPoints(points);
			game.RemoveElement("Villain");
			s.Run("wait 4.9");
			// The waits of 4.9 and then 0.2 seconds bracket the completion, which prints the
			// totals checked here.
			Assert.Contains("m_totalPoints = 700    m_points = " + points, s.Run("wait 0.2"));
			Assert.Equal(stars, PreviewLabs.PlayerPrefs.GetInt("CurrentStars"));
		}
	}

	[Fact]
	public void ProgressAndStarsAreOnlyEverRaised()
	{
		using (Session s = new Session())
		{
			// Level 2 was already won with three stars. Winning it again with zero stars keeps the
			// three, while progress rises to 2. CurrentStars is read with a default of -1, so a
			// stored 0 can be told apart from no value.
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 2);
			PreviewLabs.PlayerPrefs.SetInt("LevelsCompletedInPack1_2_Stars", 3);
			s.Start("GamePlay");
			GameController game = Session.Find<GameController>("GameController");
			game.RemoveElement("Villain");
			game.RemoveElement("Villain");
			s.Run("wait 5.1");
			Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack1"));
			Assert.Equal(3, PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack1_2_Stars"));
			Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("CurrentStars", -1));

			// Winning level 1 afterwards leaves progress at 2.
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 1);
			s.Start("GamePlay");
			Session.Find<GameController>("GameController").RemoveElement("Villain");
			s.Run("wait 5.1");
			Assert.Equal(2, PreviewLabs.PlayerPrefs.GetInt("LevelsCompletedInPack1"));
		}
	}

	[Fact]
	public void AWinBeforeTheFailedTimerKeepsTheCompletedScreen()
	{
		using (Session s = new Session())
		{
			s.WriteResource("Pack1/Level96.txt", c_oneHammerLevel);
			PreviewLabs.PlayerPrefs.SetInt("CurrentLevel", 96);
			s.Start("GamePlay");
			// The villain is removed 1.5 seconds after the throw, before the failed timer runs
			// out. After 6 more seconds, only the completed screen is shown.
			s.Run("wait 2.5", "drag Launcher -36 0", "wait 1.5");
			Session.Find<GameController>("GameController").RemoveElement("Villain");
			s.Run("wait 6");
			Assert.NotNull(s.Show("LevelCompleted(Clone)"));
			Assert.Null(s.Show("LevelFailed(Clone)"));
		}
	}

	[Fact]
	public void TheLauncherIsHeldWithinItsRadiusOfTheFirstTiePoint()
	{
		using (Session s = new Session())
		{
			s.Start("GamePlay");
			// A drag to -60, 4 is held at a pull of about 30, which leaves the launcher at (-42,
			// 4, 0).
			Assert.Contains("dragDist: 29.99", s.Run("wait 2.5", "drag Launcher -60 4"));
			Assert.StartsWith("Launcher [HammerDragger] (-42.00, 4.00, 0.00)", s.Show("Launcher"));
		}
	}
}
