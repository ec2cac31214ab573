// The host example's engine part: the game's three scenes built in code as the engine would load
// them, the input lines a player, a touch screen or the web page would give, and the frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using AnimationOrTween;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// Drives the engine from text. Start registers the three scene builders and the prefabs, then
	/// loads StartUp. Run turns each input line into engine calls followed by stepped frames. End
	/// saves PlayerPrefs.
	/// </summary>
	public static class HostGame
	{
		/// <summary>
		/// Length of one frame in seconds. Frames steps by it and FramesFor divides by it, so "wait
		/// 0.5" gives 30 frames.
		/// </summary>
		public const float FRAME = 1f / 60f;
		/// <summary>
		/// Holds the Interface root made by the latest BuildGame call.
		/// </summary>
		static GameObject sInterface;

		#region Run
		/// <summary>Starts the game: engine cleared, scenes registered, StartUp loaded.</summary>
		public static void Start()
		{
			Engine.Reset();
			// Scenes are registered as builder callbacks, so each scene's objects are made only
			// when that scene is loaded, and again on every later load.
			Engine.RegisterScene("StartUp", BuildStartUp);
			Engine.RegisterScene("Loading", BuildLoading);
			Engine.RegisterScene("Game", BuildGame);
			// Prefabs are added before the first scene loads, so they exist by the time any
			// scene's code asks for them by path.
			BuildPrefabs();
			Engine.LoadScene("StartUp");
		}

		/// <summary>Ends the run: PlayerPrefs are written as the player does on quitting.</summary>
		public static void End()
		{
			PlayerPrefs.Save();
		}

		public static void Frames(int aCount)
		{
			// Stops early once the game asks to quit, so a long wait after quitting steps no
			// further frames. A count of zero or less steps nothing.
			for (int i = 0; i < aCount && !Engine.quitRequested; i++) Engine.Step(FRAME);
		}

		static int FramesFor(string aSeconds)
		{
			// Seconds are parsed with the invariant culture so "0.5" reads the same under any
			// locale. Rounding gives 0.5 s → 30 frames. The floor of 1 makes "wait 0" or "wait
			// 0.001" (0.06, rounded to 0) still step one frame.
			return Math.Max(1, (int)Math.Round(float.Parse(aSeconds, CultureInfo.InvariantCulture) / FRAME));
		}

		/// <summary>Carries out one input line.</summary>
		public static void Run(string aLine)
		{
			// Splits into at most four parts, so the last part keeps its inner spaces: "send Obj
			// Method some text" gives the value "some text". Repeated spaces between the earlier
			// parts are dropped.
			string[] tParts = aLine.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
			// Blank lines and lines starting with # are skipped without stepping a frame.
			if (tParts.Length == 0 || tParts[0].StartsWith("#")) return;
			switch (tParts[0])
			{
				case "wait":
					Frames(FramesFor(tParts[1]));
					break;
				case "key":
					// Key names match KeyCode ignoring case, so "key space 0.5" holds Space for 30
					// frames. A name that is not a KeyCode makes Enum.Parse throw.
					KeyCode tKey = (KeyCode)Enum.Parse(typeof(KeyCode), tParts[1], true);
					Engine.SetKey(tKey, true);
					// Without a duration the key is held for one frame.
					Frames(tParts.Length > 2 ? FramesFor(tParts[2]) : 1);
					Engine.SetKey(tKey, false);
					// The frame after release lets scripts see the key go up before the next line
					// runs.
					Frames(1);
					break;
				case "click":
					// The mouse button is down for one frame while OnClick reaches the named
					// object, and up for the next. Without a name only the mouse state changes.
					Engine.SetMouseButton(0, true);
					if (tParts.Length > 1) Send(tParts[1], "OnClick", null);
					Frames(1);
					Engine.SetMouseButton(0, false);
					Frames(1);
					break;
				case "press":
				case "release":
					// Both words send OnPress, true for press and false for release, which is what
					// the two message components of a Button built with aPress react to.
					Send(tParts[1], "OnPress", tParts[0] == "press");
					Frames(1);
					break;
				case "joystick":
					// Every object with an EasyJoystick gets the same touch vector. No frame is
					// stepped, so the value stays in place until a later line steps frames.
					foreach (GameObject tGO in Engine.Objects())
						if (tGO.GetComponent<EasyJoystick>() != null) tGO.GetComponent<EasyJoystick>().JoystickTouch = new Vector2(float.Parse(tParts[1], CultureInfo.InvariantCulture), float.Parse(tParts[2], CultureInfo.InvariantCulture));
					break;
				case "send":
					Send(tParts[1], tParts[2], tParts.Length > 3 ? tParts[3] : null);
					Frames(1);
					break;
				case "apppause":
					// OnApplicationPause goes to every object: true only for "apppause on", false
					// for any other word.
					foreach (GameObject tGO in Engine.Objects()) tGO.SendMessage("OnApplicationPause", tParts[1] == "on");
					Frames(1);
					break;
				case "screen":
					PrintScreen();
					break;
				case "resize":
					// Sets the screen size in whole pixels without stepping a frame, so the next
					// line that steps frames is the first to run with it.
					Engine.SetScreen(int.Parse(tParts[1]), int.Parse(tParts[2]));
					break;
				default:
					// Unknown commands are reported and ignored, so the remaining lines still run.
					Console.WriteLine("Host: unknown input line: " + aLine);
					break;
			}
		}

		static void Send(string aName, string aMethod, object aValue)
		{
			// GameObject.Find returns only active objects, so a message to an object under a
			// hidden panel is reported rather than sent.
			GameObject tGO = GameObject.Find(aName);
			if (tGO == null)
			{
				Console.WriteLine("Host: no active object named " + aName);
				return;
			}
			tGO.SendMessage(aMethod, aValue);
		}

		/// <summary>Prints what the screen shows: labels, sprites, and the world's visible objects.</summary>
		public static void PrintScreen()
		{
			Console.WriteLine("--- screen ---");
			foreach (GameObject tGO in Engine.Objects())
			{
				// activeInHierarchy also follows the parents, so children of an inactive panel are
				// skipped even when they are active themselves.
				if (!tGO.activeInHierarchy) continue;
				UILabel tLabel = tGO.GetComponent<UILabel>();
				// Labels with empty text or zero alpha are left out, so faded or unfilled labels
				// print nothing.
				if (tLabel != null && tLabel.text.Length > 0 && tLabel.alpha > 0) Console.WriteLine("label: " + tLabel.text);
				UISprite tSprite = tGO.GetComponent<UISprite>();
				// A sprite prints whenever its alpha is above zero, even when its sprite name is
				// empty, as with the unfilled icons.
				if (tSprite != null && tSprite.alpha > 0) Console.WriteLine("sprite: " + tSprite.spriteName);
				if (IsWorldObject(tGO)) Console.WriteLine("object: " + tGO.name + " " + tGO.transform.position);
			}
			Console.WriteLine("--- end ---");
		}

		/// <summary>The top object of a model, prefab or effect, or a scene object with a renderer; shown while a renderer of it is enabled.</summary>
		static bool IsWorldObject(GameObject aGO)
		{
			Transform tParent = aGO.transform.parent;
			// tTop is true for a placeholder whose parent is absent or not a placeholder, that is,
			// the top of a run of placeholders.
			bool tTop = Engine.IsPlaceholder(aGO) && (tParent == null || !Engine.IsPlaceholder(tParent.gameObject));
			Renderer[] tRenderers = aGO.GetComponentsInChildren<Renderer>();
			// Placeholders count only at their top, so a model's parts are not printed one by one.
			// Other objects count only with a renderer of their own.
			if (Engine.IsPlaceholder(aGO) ? !tTop : aGO.GetComponent<Renderer>() == null) return false;
			// A top placeholder with no renderers in or below it is shown.
			if (tRenderers.Length == 0) return true;
			// Otherwise one enabled renderer is enough; when every renderer is disabled the object
			// is hidden.
			foreach (Renderer tR in tRenderers) if (tR.enabled) return true;
			return false;
		}
		#endregion

		#region Building helpers
		static GameObject GO(string aName, GameObject aParent, bool aActive = true)
		{
			GameObject tGO = new GameObject(aName);
			// The parent is set before SetActive, so passing aActive false hides the object and
			// everything later built under it.
			if (aParent != null) tGO.transform.parent = aParent.transform;
			tGO.SetActive(aActive);
			return tGO;
		}

		static GameObject At(string aName, float aX, float aY, float aZ)
		{
			GameObject tGO = GO(aName, null);
			// Used for root markers and spawn points, whose world position is all they carry.
			tGO.transform.position = new Vector3(aX, aY, aZ);
			return tGO;
		}

		static UILabel Label(string aName, GameObject aParent, string aText, bool aActive = true)
		{
			UILabel tLabel = GO(aName, aParent, aActive).AddComponent<UILabel>();
			tLabel.text = aText;
			return tLabel;
		}

		static UISprite Sprite(string aName, GameObject aParent, string aSprite, bool aActive = true)
		{
			UISprite tSprite = GO(aName, aParent, aActive).AddComponent<UISprite>();
			tSprite.spriteName = aSprite;
			return tSprite;
		}

		/// <summary>A button: its sprite is named after it, and it sends its message on a click (or press and release).</summary>
		static GameObject Button(string aName, GameObject aParent, GameObject aTarget, bool aActive = true, bool aPress = false)
		{
			// The sprite is named after the button, so PrintScreen shows for example "sprite:
			// PauseButton".
			GameObject tButton = Sprite(aName, aParent, aName, aActive).gameObject;
			UIButtonMessage tMessage = tButton.AddComponent<UIButtonMessage>();
			tMessage.target = aTarget;
			tMessage.functionName = "OnButton";
			// With aPress, OnButton fires when the button goes down, and a second message
			// component calls ReleaseButton when it comes up. This lets "press" and "release"
			// lines hold and let go of a button.
			if (aPress)
			{
				tMessage.trigger = Trigger.OnPressTrue;
				UIButtonMessage tRelease = tButton.AddComponent<UIButtonMessage>();
				tRelease.target = aTarget;
				tRelease.functionName = "ReleaseButton";
				tRelease.trigger = Trigger.OnPressFalse;
			}
			return tButton;
		}

		static T Tween<T>(GameObject aGO, float aDuration, GameObject aReceiver, string aCall) where T : UITweener
		{
			// A null receiver and call, as used for the flashes, give a tween that sends no
			// message when it finishes.
			T tTween = aGO.AddComponent<T>();
			tTween.duration = aDuration;
			tTween.eventReceiver = aReceiver;
			tTween.callWhenFinished = aCall;
			return tTween;
		}

		static GameObject Rendered(string aName, float aX, float aY, float aZ)
		{
			GameObject tGO = At(aName, aX, aY, aZ);
			// Each object gets its own material named after it, for example "ArenaGateA_Material".
			tGO.AddComponent<MeshRenderer>().sharedMaterial = new Material(aName + "_Material");
			return tGO;
		}

		/// <summary>A pop-up prefab: tagged, removed after its time, with its labels and icon.</summary>
		static GameObject PopUpPrefab(string aName)
		{
			GameObject tPrefab = GO(aName, null);
			// Each pop-up starts with four empty labels and an empty icon. The code that shows it
			// fills them by child name.
			tPrefab.tag = "PickUpDynamic";
			tPrefab.AddComponent<AutoDestruct>();
			Label("Header", tPrefab, "");
			Label("HeaderStroke", tPrefab, "");
			Label("Description", tPrefab, "");
			Label("DescriptionStroke", tPrefab, "");
			Sprite("Icon", tPrefab, "");
			// Children are added before MakeAsset, so they belong to the asset.
			Engine.MakeAsset(tPrefab);
			return tPrefab;
		}
		#endregion

		#region Scenes
		/// <summary>Prefabs that the code loads by path and whose buttons or children it uses.</summary>
		static void BuildPrefabs()
		{
			GameObject tSelriVo = GO("BrandingSelriVo_Prefab", null);
			// The branding prefab holds three buttons with a null target.
			foreach (string tName in new[] { "SelriVoBrandingButton", "SelriVoFacebookButton", "SelriVoTwitterButton" }) Button(tName, tSelriVo, null);
			// Registered under the path the game asks for it by.
			Engine.AddPrefab("Shared/2D/BrandingSelriVo_Prefab", tSelriVo);

			GameObject tArena = Rendered("Arena_Prefab", 0, 0, 0);
			GO("ArenaInvisibleWall", tArena);
			// Unity's transform.parent keeps world position, so each part stays where Rendered
			// placed it after it is moved under the arena.
			Rendered("ArenaFloor", 0, 0, 0).transform.parent = tArena.transform;
			Rendered("Crowd", 0, 6, 16).transform.parent = tArena.transform;
			Rendered("BowlFire", -10, 2, 12).transform.parent = tArena.transform;
			Rendered("TorchFire", 10, 2, 12).transform.parent = tArena.transform;
			Rendered("ArenaBloodStream", 0, 0, 12.5f).transform.parent = tArena.transform;
			Engine.AddPrefab("Level1/Arena_Prefab", tArena);
		}

		static void BuildStartUp()
		{
			// The StartUp scene holds only these three managers.
			GO("StartUp", null).AddComponent<StartUp>();
			GO("Localization", null).AddComponent<Localization>();
			GO("AudioManager", null).AddComponent<AudioManager>();
		}

		static void BuildLoading()
		{
			GameObject tLoader = GO("Loader", null);
			LoaderScript tScript = tLoader.AddComponent<LoaderScript>();
			// LoaderScript gets its camera, panels, bar and label through fields. The camera,
			// loader panel and splash panel start inactive.
			tScript.loaderCamera = GO("LoaderCamera", tLoader, false);
			tScript.loaderCamera.AddComponent<Camera>();
			tScript.loaderPanel = GO("LoaderPanel", tLoader, false);
			tScript.loaderPanel.AddComponent<UIPanel>();
			tScript.loadingBarSliced = GO("LoadingBar", tScript.loaderPanel).AddComponent<UISlicedSprite>();
			tScript.loadingBarSliced.spriteName = "LoadingBar";
			// The bar grows from zero width over 1 s and calls LoadingBarTweenDone on Loader. The
			// splash fades to alpha 0 over 2 s and calls SplashTweenDone on the same object.
			TweenScale tBar = Tween<TweenScale>(tScript.loadingBarSliced.gameObject, 1f, tLoader, "LoadingBarTweenDone");
			tBar.from = new Vector3(0, 1, 1);
			tScript.loadingValue = Label("LoadingValue", tScript.loaderPanel, "Loading");
			tScript.splashPanel = GO("SplashPanel", tLoader, false);
			Tween<TweenAlpha>(Sprite("Splash", tScript.splashPanel, "Splash").gameObject, 2f, tLoader, "SplashTweenDone").to = 0;
			GameObject tBranding = GO("Branding", tLoader);
			tBranding.AddComponent<BrandingButtonSelriVo>();
			Button("BrandingButton", tBranding, tLoader);
		}

		static void BuildGame()
		{
			// World
			GameObject tCamera = At("Main Camera", 0, 10, -14);
			// The MainCamera tag is what makes Camera.main return this camera.
			tCamera.tag = "MainCamera";
			tCamera.AddComponent<Camera>().fieldOfView = 30;
			tCamera.AddComponent<CameraScript>();
			GO("Directional light", null).AddComponent<Light>();
			GO("LevelScript", null).AddComponent<LevelScript>();
			// These markers carry only positions. The four results markers sit at x = -100, away
			// from the arena.
			At("CameraAnimation1_1", 0, 6, -12);
			At("CameraAnimation1_2", 0, 4, -8);
			At("CharacterAnimation1_1", 0, 0, 11);
			At("CharacterAnimation1_2", 0, 0, 3);
			At("IntroCam1Dummy", 0, 3, -8);
			At("IntroCam2Dummy", 0, 4, -10);
			At("PlayerRootDummy", 0, 0, 0);
			Rendered("ArenaGateA", -15, 0, 11);
			Rendered("ArenaGateB", 0, 0, 12);
			Rendered("ArenaGateC", 15, 0, 11);
			// One spawn point stands in front of each gate, each with its own SpawnerScript.
			At("SpawnPointA", -15, 0, 10).AddComponent<SpawnerScript>();
			At("SpawnPointB", 0, 0, 11).AddComponent<SpawnerScript>();
			At("SpawnPointC", 15, 0, 10).AddComponent<SpawnerScript>();
			Rendered("ArenaBloodPlane", 0, -1, 0);
			Rendered("ArenaBloodCanal", 0, 0, -12.5f);
			At("CrateSpawn1", -6, 3, 2);
			At("CrateSpawn2", 6, 3, 2);
			At("CrateSpawn3", 0, 3, -4);
			At("ResultsCamStartDummy", -100, 3, -12);
			At("ResultsCamEndDummy", -100, 14, -20);
			At("ResultsCamTargetStartDummy", -100, 2, 0);
			At("ResultsCamTargetEndDummy", -100, 11, 0);
			GO("Joystick", null).AddComponent<EasyJoystick>();

			// Interface
			sInterface = GO("Interface", null);
			GameObject tUI = sInterface;
			InterfaceScript tScript = tUI.AddComponent<InterfaceScript>();
			ResizePanels tResize = tUI.AddComponent<ResizePanels>();
			List<UIPanel> tPanels = new List<UIPanel>();
			// Each panel starts inactive and is collected, so ResizePanels receives exactly the
			// panels made through this helper, in creation order.
			Func<string, GameObject> tPanel = aName =>
			{
				GameObject tP = GO(aName, tUI, false);
				tPanels.Add(tP.AddComponent<UIPanel>());
				return tP;
			};

			tScript.overlayPanel = tPanel("OverlayPanel");
			Sprite("BlackBars", tScript.overlayPanel, "BlackBars", false);
			Sprite("Normal", tScript.overlayPanel, "Normal", false);
			Sprite("Results", tScript.overlayPanel, "Results", false);
			// The four flashes start hidden and fade to alpha 0 over 0.5 s. Their sprites are
			// named "Overlay" plus the word, for example OverlayHit.
			foreach (string tOverlay in new[] { "Hit", "Heal", "Rage", "Fury" })
			{
				TweenAlpha tFlash = Tween<TweenAlpha>(Sprite(tOverlay, tScript.overlayPanel, "Overlay" + tOverlay, false).gameObject, 0.5f, null, null);
				tFlash.to = 0;
			}

			tScript.menuPanel = tPanel("MenuPanel");
			MenuPanel tMenu = tScript.menuPanel.AddComponent<MenuPanel>();
			tMenu.interfaceScript = tScript;
			tMenu.logoParent = GO("Logo", tScript.menuPanel, false);
			Logo tLogo = tMenu.logoParent.AddComponent<Logo>();
			// LogoHighlight's UIPanel is added directly, not through tPanel, so ResizePanels does
			// not get it.
			tLogo.logoHighlightPanel = GO("LogoHighlight", tMenu.logoParent).AddComponent<UIPanel>();
			tLogo.range = new Vector4(0, 0, 800, 300);
			Sprite("LogoSprite", tMenu.logoParent, "Logo");
			// The menu's parts all start inactive, so nothing of the menu shows until MenuPanel
			// turns them on.
			tMenu.menuPlayButton = Button("MenuPlayButton", tScript.menuPanel, tUI, false);
			tMenu.menuButtons = GO("MenuButtons", tScript.menuPanel, false);
			foreach (string tName in new[] { "MenuAboutButton", "MenuTrophiesButton", "MenuLeaderboardsButton", "MenuMoreGamesButton" }) Button(tName, tMenu.menuButtons, tUI);
			tMenu.menuSmallPrint = Label("MenuSmallPrint", tScript.menuPanel, "Fight for the crowd", false).gameObject;
			tMenu.branding = GO("Branding", tScript.menuPanel, false);
			tMenu.branding.AddComponent<BrandingButtonSelriVo>();
			Button("BrandingButton", tMenu.branding, tUI);
			tMenu.branding2 = GO("Branding2", tScript.menuPanel, false);
			Button("Branding2Button", tMenu.branding2, tUI);
			tMenu.awardGame = Sprite("AwardGame", tScript.menuPanel, "AwardGame", false).gameObject;

			tScript.optionsPanel = tPanel("OptionsPanel");
			OptionsPanel tOptions = tScript.optionsPanel.AddComponent<OptionsPanel>();
			tOptions.fullScreenButton = Button("FullScreenButton", tScript.optionsPanel, tUI);
			tOptions.helpButton = Button("HelpButton", tScript.optionsPanel, tUI);
			tOptions.highQualityButton = Button("HighQualityButton", tScript.optionsPanel, tUI);
			tOptions.homeButton = Button("HomeButton", tScript.optionsPanel, tUI);
			tOptions.leaderboardsButton = Button("LeaderboardsButton", tScript.optionsPanel, tUI);
			tOptions.lowQualityButton = Button("LowQualityButton", tScript.optionsPanel, tUI);
			tOptions.pauseButton = Button("PauseButton", tScript.optionsPanel, tUI);
			tOptions.soundOffButton = Button("SoundOffButton", tScript.optionsPanel, tUI);
			tOptions.soundOnButton = Button("SoundOnButton", tScript.optionsPanel, tUI);
			tOptions.windowedButton = Button("WindowedButton", tScript.optionsPanel, tUI);
			tOptions.goreButton = Button("GoreButton", tScript.optionsPanel, tUI);
			// The gore button carries its icon as a child sprite, starting as IconGoreOn.
			// InterfaceScript and OptionsPanel hold the same button object.
			Sprite("ButtonIcon", tOptions.goreButton, "IconGoreOn");
			tScript.goreButton = tOptions.goreButton;

			tScript.aboutPanel = tPanel("AboutPanel");
			Label("AboutText", tScript.aboutPanel, "About: an arena fighting game");
			Button("AboutBackButton", tScript.aboutPanel, tUI);
			tScript.trophiesPanel = tPanel("TrophiesPanel");
			Label("TrophiesText", tScript.trophiesPanel, "Trophies");
			Button("TrophiesBackButton", tScript.trophiesPanel, tUI);

			tScript.helpPanel = tPanel("HelpPanel");
			HelpPanel tHelp = tScript.helpPanel.AddComponent<HelpPanel>();
			// Both control texts start active, along with their background.
			tHelp.controlsWeb = Label("ControlsWeb", tScript.helpPanel, "Arrows or WASD: move. Z: attack, hold to charge. X: shield, hold to jump.").gameObject;
			tHelp.controlsMobile = Label("ControlsMobile", tScript.helpPanel, "Joystick: move. Attack and Defend buttons: attack and shield.").gameObject;
			tHelp.controlsPanelBackground = Sprite("ControlsPanelBackground", tScript.helpPanel, "ControlsPanelBackground").gameObject;
			Button("HelpBackButton", tScript.helpPanel, tUI);

			tScript.pausePanel = tPanel("PausePanel");
			Label("PauseText", tScript.pausePanel, "Paused");
			Button("PauseResumeButton", tScript.pausePanel, tUI);
			Button("PauseRetryButton", tScript.pausePanel, tUI);
			Button("PauseQuitButton", tScript.pausePanel, tUI);

			tScript.resultsPanel = tPanel("ResultsPanel");
			ResultsPanel tResults = tScript.resultsPanel.AddComponent<ResultsPanel>();
			GameObject tRP = tScript.resultsPanel;
			tResults.branding = GO("Branding", tRP, false);
			Button("BrandingButton", tResults.branding, tUI);
			tResults.branding2 = GO("Branding2", tRP, false);
			Button("Branding2Button", tResults.branding2, tUI);
			tResults.resultsPerformance = Sprite("ResultsPerformance", tRP, "ResultsPerformance", false).gameObject;
			// ResultsFailLabel starts active with empty text, unlike the other results parts,
			// which start hidden.
			tResults.resultsFailLabel = Label("ResultsFailLabel", tRP, "");
			tResults.resultsSubmitButton = Button("ResultsSubmitButton", tRP, tUI, false);
			tResults.resultsQuitButton = Button("ResultsQuitButton", tRP, tUI, false);
			tResults.resultsRetryButton = Button("ResultsRetryButton", tRP, tUI, false);
			tResults.resultsHeaderParent = GO("ResultsHeader", tRP, false);
			Label("ResultsHeaderText", tResults.resultsHeaderParent, "RESULTS");
			tResults.resultsHiScoreParent = GO("ResultsHiScore", tRP, false);
			Label("ResultsHiScoreText", tResults.resultsHiScoreParent, "NEW HIGH SCORE");
			tResults.resultsScoreParent = GO("ResultsScore", tRP, false);
			tResults.scoreLabel = Label("ScoreLabel", tResults.resultsScoreParent, "");
			tResults.killsParent = GO("Kills", tRP, false);
			tResults.killsLabel = Label("KillsLabel", tResults.killsParent, "");
			tResults.waveParent = GO("Wave", tRP, false);
			tResults.waveLabel = Label("WaveLabel", tResults.waveParent, "");

			tScript.cinematicPanel = tPanel("CinematicPanel");
			GO("TopAnchor", tScript.cinematicPanel);
			tScript.specialChallengerText = Label("SpecialChallengerText", tScript.cinematicPanel, "");
			tScript.specialChallengerStrokeText = Label("SpecialChallengerStrokeText", tScript.cinematicPanel, "");

			tScript.screenPanel = tPanel("ScreenPanel");
			Button("ScreenButton", tScript.screenPanel, tUI);
			tScript.brandingPanel = tPanel("BrandingPanel");

			tScript.scoreDynamicPanel = tPanel("ScoreDynamicPanel");
			// ScoreParent sits under ScoreDynamicPanel but is given to InterfacePanel as
			// scoreParent further down.
			GameObject tScoreParent = GO("ScoreParent", tScript.scoreDynamicPanel);

			tScript.interfacePanel = tPanel("InterfacePanel");
			GameObject tIP = tScript.interfacePanel;
			InterfacePanel tPanelScript = tIP.AddComponent<InterfacePanel>();
			tScript.interfacePanelScript = tPanelScript;
			tPanelScript.interfaceScript = tScript;
			tPanelScript.interfacePanel = tIP;
			tPanelScript.ScorePanel = GO("ScorePanel", tIP);
			tPanelScript.scoreLabel = Label("ScoreLabel", tPanelScript.ScorePanel, "0");
			// The score and wave labels start at "0". Each gets a TweenScale toward 1.2 with no
			// duration set here.
			tPanelScript.scoreLabel.gameObject.AddComponent<TweenScale>().to = new Vector3(1.2f, 1.2f, 1.2f);
			tPanelScript.WavePanel = GO("WavePanel", tIP);
			Label("WaveTitle", tPanelScript.WavePanel, "WAVE");
			tPanelScript.waveLabel = Label("WaveLabel", tPanelScript.WavePanel, "0");
			tPanelScript.waveLabel.gameObject.AddComponent<TweenScale>().to = new Vector3(1.2f, 1.2f, 1.2f);
			tPanelScript.StatusPanel = GO("StatusPanel", tIP);
			// The Web and Touch groups each hold their own weapon and shield icons. Only the Touch
			// group has the Attack and Defend buttons, built with aPress.
			GameObject tWeb = GO("WebControls", tPanelScript.StatusPanel);
			tWeb.tag = "Web";
			tPanelScript.weaponIcon = Sprite("WeaponIcon", tWeb, "");
			tPanelScript.shieldIcon = Sprite("ShieldIcon", tWeb, "");
			GameObject tTouch = GO("TouchControls", tPanelScript.StatusPanel);
			tTouch.tag = "Touch";
			tPanelScript.weaponIconTouch = Sprite("WeaponIconTouch", tTouch, "");
			tPanelScript.shieldIconTouch = Sprite("ShieldIconTouch", tTouch, "");
			Button("AttackButton", tTouch, tUI, true, true);
			Button("DefendButton", tTouch, tUI, true, true);
			tPanelScript.characterIcon = Sprite("CharacterIcon", tPanelScript.StatusPanel, "");
			tPanelScript.healthUnitsParent = GO("HealthUnits", tPanelScript.StatusPanel);
			// Ten health units, HealthUnit0 to HealthUnit9, all use the HealthUnit sprite.
			for (int i = 0; i < 10; i++) Sprite("HealthUnit" + i, tPanelScript.healthUnitsParent, "HealthUnit");
			tPanelScript.healthUnitBlink = Sprite("HealthUnitBlink", tPanelScript.StatusPanel, "HealthUnitBlink", false).gameObject;
			Tween<TweenAlpha>(tPanelScript.healthUnitBlink, 0.5f, null, null).to = 0;
			tPanelScript.scoreParent = tScoreParent;
			tPanelScript.pickUps = GO("PickUps", tIP);
			tPanelScript.killStreak = GO("KillStreak", tIP, false);
			// KillStreak starts hidden. Its 1.5 s scale tween calls KillStreakDone on the
			// InterfacePanel object.
			Tween<TweenScale>(tPanelScript.killStreak, 1.5f, tIP, "KillStreakDone");
			GameObject tValue = Label("ValueLabel", tPanelScript.killStreak, "").gameObject;
			tValue.AddComponent<TweenScale>().to = new Vector3(1.5f, 1.5f, 1.5f);
			tPanelScript.branding = GO("Branding", tIP);
			Button("BrandingButton", tPanelScript.branding, tUI);

			// Prefabs the interface's fields hold
			GameObject tScorePrefab = GO("ScorePrefab", null);
			tScorePrefab.AddComponent<UILabel>();
			// The score prefab's AutoDestruct time is 1.5 s instead of the default 5. The same
			// prefab goes to both InterfaceScript and InterfacePanel.
			tScorePrefab.AddComponent<AutoDestruct>().time = 1.5f;
			Engine.MakeAsset(tScorePrefab);
			tScript.scorePrefab = tScorePrefab;
			tPanelScript.scorePrefab = tScorePrefab;
			tPanelScript.pickUpPrefab = PopUpPrefab("PickUpPrefab");
			tPanelScript.statusPrefab = PopUpPrefab("StatusPrefab");
			tPanelScript.upgradePrefab = PopUpPrefab("UpgradePrefab");

			// Runs after every tPanel call, so the array holds all 13 panels, from OverlayPanel to
			// InterfacePanel.
			tResize.resizePanels = tPanels.ToArray();
		}
		#endregion
	}
}
