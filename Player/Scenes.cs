// The scenes and prefabs that Unity would load from the project's editor files (not part of this
// project), built in code as a designer would lay them out: the objects that the scripts look up, with
// the names and tags they spell, their inspector fields set, and blank named placeholders for the art
// and sound.
using UnityEngine;

public static class Scenes
{
	const int c_shippedLevels = 2;

	public static void Register()
	{
		Engine.RegisterScene("Menu", Menu);
		Engine.RegisterScene("LevelSelection", LevelSelection);
		Engine.RegisterScene("GamePlay", () => GamePlay(false));
		Engine.RegisterScene("Leaderboard", Leaderboard);
		Engine.RegisterScene("LevelEditor", () => GamePlay(true));
		// The character choice sits in the menu and releases every button on a touch up, so it comes
		// after the overlays that open over the menu and read their own button's press.
		Engine.SetExecutionOrder(typeof(ModeController), 100);
	}

	static void Menu()
	{
		MainCamera(V(0, 0, -10));
		GameObject menu = Make("MenuController", "MenuController", V(0, 0, 0));
		Music(menu, "MenuMusic");
		MenuController controller = menu.AddComponent<MenuController>();
		controller.m_buttonAudioClip = Clip("ButtonClick");
		Button("PlayButton", V(0, 1, 0));
		Button("HelpButton", V(-6, -3, 0));
		Button("LeaderboardButton", V(-2, -3, 0));
		controller.m_soundButton = Button("SoundButton", V(2, -3, 0), null, true);
		Button("MoreFreeAppsButton", V(6, -3, 0));

		controller.m_adsBar = Make("AdsBar", "Untagged", V(0, -5, 0));
		controller.m_adsBarController = controller.m_adsBar.AddComponent<SeldeZoBarController>();
		Button("AdsBarApp", V(0, -5, 0), controller.m_adsBar);
		controller.m_adsBar.SetActive(false);
		controller.m_fullScreenAdsController = Make("FullScreenAd", "Untagged", V(0, 0, 0)).AddComponent<FullScreenAdController>();

		controller.m_loadingScreenPrefab = Engine.MakePrefab(Art(Make("LoadingScreen", "Untagged", V(0, 0, -5)), "LoadingScreen"));
		controller.m_ModeSelectionScreen = Make("ModeSelection", "Untagged", V(0, 3.5f, 0));
		controller.m_ModeSelectionScreen.AddComponent<ModeController>().m_loadingScreenPrefab = controller.m_loadingScreenPrefab;
		Button("ModiButton", V(-3, 3.5f, 0), controller.m_ModeSelectionScreen);
		Button("RahulButton", V(3, 3.5f, 0), controller.m_ModeSelectionScreen);

		controller.m_helpScreenPrefab = Overlay("HelpScreen", V(0, 0, -5), V(3.5f, 2, -5.1f));
		controller.m_ratingScreenPrefab = Overlay("RatingScreen", V(0, 0, -5), V(3.5f, 2, -5.1f));
		controller.m_ratingScreenWithoutAdsPrefab = Overlay("RatingScreenWithoutAds", V(0, 0, -5), V(3.5f, 2, -5.1f));
	}

	static void LevelSelection()
	{
		MainCamera(V(0, 0, -10));
		LevelSelectionController controller = Make("LevelSelectionController", "Untagged", V(0, 0, 0)).AddComponent<LevelSelectionController>();
		controller.m_levelButtons = new LevelButton[c_shippedLevels];
		for (int i = 0; i < c_shippedLevels; i++)
		{
			Vector3 position = V(-3 + 6 * i, 0, 0);
			GameObject button = Button("LevelButton" + (i + 1), position);
			LevelButton levelButton = button.AddComponent<LevelButton>();
			levelButton.m_label1 = Label("Label", position + V(0, 0, -0.2f), button);
			levelButton.m_label2 = Label("LabelShadow", position + V(0.05f, -0.05f, -0.1f), button);
			controller.m_levelButtons[i] = levelButton;
		}
	}

	static void GamePlay(bool createLevel)
	{
		Vector3 eye = V(-20, 5, -25);
		GameObject camera = MainCamera(eye);
		Button("PauseButton", eye + V(8, 4.5f, 10), camera);
		TextMesh levelText = Label("LevelText", eye + V(-8, 5, 10), camera);
		TextMesh countryText = Label("CountryText", eye + V(-8, 4, 10), camera);

		Sling sling = Make("Sling", "Untagged", V(-40, 0, 0)).AddComponent<Sling>();
		sling.m_hand = Art(Make("Hand", "Untagged", V(-40, 0, 0), sling.gameObject), "Hand");
		sling.m_speedHammerReturn = 500.0f;
		sling.m_HammerLaunchedClip = Clip("HammerLaunched");

		GameObject tie1 = Make("SlingTie1", "Untagged", V(-30, 4, 0));
		GameObject tie2 = Make("SlingTie2", "Untagged", V(-28, 4, 0));
		GameObject launcher = Art(Make("Launcher", "HammerDragger", V(-29, 4, 0)), "Launcher");
		HammerDragger dragger = launcher.AddComponent<HammerDragger>();
		dragger.m_sphereCollider = launcher.AddComponent<SphereCollider>();
		dragger.m_sphereCollider.radius = 1.5f;
		dragger.m_slingTiePoint1 = tie1;
		dragger.m_slingTiePoint2 = tie2;
		dragger.m_sling = sling;

		GameObject game = Make("GameController", "GameController", V(0, 0, 0));
		Music(game, "GameMusic");
		GameController controller = game.AddComponent<GameController>();
		controller.m_bCreateLevel = createLevel;
		controller.m_hammerDragger = dragger;
		controller.m_sling = sling;
		controller.m_slingTie1 = tie1;
		controller.m_slingTie2 = tie2;
		controller.m_buttonAudioClip = Clip("ButtonClick");
		controller.m_ratingScreenPrefab = Overlay("RatingScreen", V(0, 0, 0), V(0, -1, 9.5f));
		controller.m_ratingScreenWithoutAdsPrefab = Overlay("RatingScreenWithoutAds", V(0, 0, 0), V(0, -1, 9.5f));
		controller.m_pauseScreenPrefab = PauseScreen();
		controller.m_levelCompletedPrefab = ResultScreen("LevelCompleted");
		controller.m_levelFailedPrefab = ResultScreen("LevelFailed");
		controller.m_endPoint1 = Make("EndPoint1", "Untagged", V(-20, 0, 0));
		controller.m_endPoint2 = Make("EndPoint2", "Untagged", V(40, 0, 0));
		controller.m_horizontalCameraSpeed = 0.05f;
		controller.m_slingBallPrefab = Hammer();
		controller.m_startSlingPointForCreation = V(-40, 3, 0);
		controller.m_startSlingPointForDisplay = eye + V(-8, -4.5f, 10);
		GameObject villain = ElementPrefab("Villain", 500);
		controller.m_elementsPrefabs = new GameObject[] { ElementPrefab("Wood", 100), ElementPrefab("Glass", 50), ElementPrefab("Rock", 200), villain };
		controller.m_villainPrefabs = new GameObject[] { villain };
		controller.m_levelElementsContainer = Make("LevelElements", "Untagged", V(0, 0, 0));
		controller.m_levelTextMesh = levelText;
		controller.m_CountryTextMesh = countryText;
		controller.m_Moditexture = Texture("ModiTexture");
		controller.m_Rahultexture = Texture("RahulTexture");
		controller.m_GlassBreakClip = Clip("GlassBreak");
		controller.m_WoodHitClip = Clip("WoodHit");
		controller.m_RockHitClip = Clip("RockHit");
		controller.m_LevelCompleteClip = Clip("LevelComplete");
		controller.m_LevelFailedClip = Clip("LevelFailed");
		controller.m_YelloMinionHitClip = Clip("HammerHit");
		controller.m_numberOfSlingBallsToSave = 3;
		if (createLevel)
		{
			controller.m_timeToDie = 4.5f;
			Place(controller, 0, V(0, 1, 0));
			Place(controller, 2, V(4, 1, 0));
			Place(controller, 3, V(4, 4, 0));
		}
		Make("FingerGestures", "Untagged", V(0, 0, 0)).AddComponent<FingerGestures>();
	}

	static void Leaderboard()
	{
		MainCamera(V(2.5f, 0, -12));
		GameObject board = Make("LeaderboardController", "LeaderboardController", V(0, 0, 0));
		LeaderboardController controller = board.AddComponent<LeaderboardController>();
		controller.m_title = Label("Title", V(2.5f, 6, 0), board);
		controller.m_title.text = "Leaderboard";
		for (int i = 0; i < 10; i++)
		{
			controller.m_names[i] = Label("Name" + i, V(-2, 4.5f - 0.9f * i, 0), board);
			controller.m_scores[i] = Label("Score" + i, V(6, 4.5f - 0.9f * i, 0), board);
		}
		controller.m_buttonAudioClip = Clip("ButtonClick");
		controller.m_gameOverSoundAudioClip = Clip("GameOver");
		Button("MenuButton", V(-3, -5.5f, 0));
		Button("ReplayButton", V(8, -5.5f, 0));
		controller.m_ratingScreenPrefab = Overlay("RatingScreen", V(2.5f, 0, -6), V(5.5f, 2, -6.1f));
		controller.m_ratingScreenWithoutAdsPrefab = Overlay("RatingScreenWithoutAds", V(2.5f, 0, -6), V(5.5f, 2, -6.1f));
	}

	// The rating and help screens: the overlay that resumes the paused screen.
	static GameObject Overlay(string name, Vector3 position, Vector3 closeButton)
	{
		GameObject screen = Art(Make(name, "Untagged", position), name);
		screen.AddComponent<HelpScreenController>().m_buttonAudioClip = Clip("ButtonClick");
		Button("CloseButton", closeButton, screen);
		return Engine.MakePrefab(screen);
	}

	static GameObject PauseScreen()
	{
		GameObject screen = Art(Make("PauseScreen", "Untagged", V(0, 0, 0)), "PauseScreen");
		PauseScreenController pause = screen.AddComponent<PauseScreenController>();
		pause.m_buttonAudioClip = Clip("ButtonClick");
		Button("ContinueButton", V(0, 2, -0.1f), screen);
		pause.m_soundButton = Button("SoundButton", V(0, 0, -0.1f), screen, true);
		Button("MenuButton", V(0, -2, -0.1f), screen);
		return Engine.MakePrefab(screen);
	}

	static GameObject ResultScreen(string name)
	{
		GameObject screen = Art(Make(name, "Untagged", V(0, 0, 0)), name);
		screen.AddComponent<LevelCompleted>().m_buttonAudioClip = Clip("ButtonClick");
		Button("MenuButton", V(-3, -2, -0.1f), screen);
		Button("ReplayButton", V(3, -2, -0.1f), screen);
		return Engine.MakePrefab(screen);
	}

	static GameObject Hammer()
	{
		GameObject hammer = Art(Make("Hammer", "Untagged", V(0, 0, 0)), "Hammer");
		hammer.AddComponent<Rigidbody>();
		hammer.AddComponent<BoxCollider>();
		hammer.AddComponent<SlingBall>();
		Make("HammerHandle", "Untagged", V(0, -1.2f, 0), hammer).AddComponent<BoxCollider>().size = V(0.4f, 2, 0.4f);
		return Engine.MakePrefab(hammer);
	}

	// A level element, tagged with its kind, which LoadLevel matches against the level text.
	static GameObject ElementPrefab(string tag, float points)
	{
		GameObject element = Art(Make(tag, tag, V(0, 0, 0)), tag);
		if (tag == "Villain")
		{
			element.AddComponent<SphereCollider>().radius = 1.0f;
		}
		else
		{
			element.AddComponent<BoxCollider>().size = V(2, 2, 2);
		}
		element.AddComponent<Element>().m_points = points;
		return Engine.MakePrefab(element);
	}

	// An element that the level designer placed by hand under LevelElements.
	static void Place(GameController controller, int kind, Vector3 position)
	{
		GameObject prefab = controller.m_elementsPrefabs[kind];
		GameObject element = (GameObject)Object.Instantiate(prefab, position, prefab.transform.rotation);
		element.transform.parent = controller.m_levelElementsContainer.transform;
	}

	static GameObject MainCamera(Vector3 position)
	{
		GameObject camera = Make("Main Camera", "MainCamera", position);
		camera.AddComponent<Camera>();
		return camera;
	}

	// A button: a collider to hit, a picture, and a ButtonState with its two named pictures.
	static GameObject Button(string name, Vector3 position, GameObject parent = null, bool toggle = false)
	{
		GameObject button = Art(Make(name, "Button", position, parent), null);
		button.AddComponent<BoxCollider>().size = V(2, 1, 0.2f);
		ButtonState state = button.AddComponent<ButtonState>();
		state.m_texture1 = Texture(name + "-1");
		state.m_texture2 = Texture(name + "-2");
		state.m_isToggle = toggle;
		return button;
	}

	static TextMesh Label(string name, Vector3 position, GameObject parent)
	{
		GameObject label = Art(Make(name, "Untagged", position, parent), null);
		return label.AddComponent<TextMesh>();
	}

	static GameObject Make(string name, string tag, Vector3 position, GameObject parent = null)
	{
		GameObject g = new GameObject(name);
		g.tag = tag;
		if (parent != null)
		{
			g.transform.parent = parent.transform;
		}
		g.transform.position = position;
		return g;
	}

	static GameObject Art(GameObject g, string texture)
	{
		g.AddComponent<Renderer>().sharedMaterial.mainTexture = texture != null ? Texture(texture) : null;
		return g;
	}

	static void Music(GameObject g, string clip)
	{
		g.AddComponent<AudioSource>().clip = Clip(clip);
	}

	static Texture2D Texture(string name)
	{
		return new Texture2D { name = name };
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static Vector3 V(float x, float y, float z)
	{
		return new Vector3(x, y, z);
	}
}
