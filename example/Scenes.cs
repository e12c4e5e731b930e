// The scenes the game loads by name. The engine's scene files are not part of this fragment, so
// each builder creates the objects its scene holds, wires their fields and wakes them, with the
// object names and paths the game's code looks up. Art and sound are absent: sprites are named
// placeholders, the frame clips have lengths but no pictures and the music clips a name and a
// length but no sound.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

/// <summary>
/// Builders create each scene's objects under roots that start inactive, fill in fields, and
/// activate the roots last, so components wake only after they have been wired.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Gives the world units per board tile; the grid's tileSize uses it, and Program's swipe moves
	/// the finger exactly one tile with it.
	/// </summary>
	public const float TILE_SIZE = 100f;

	/// <summary>
	/// Piece gives every board piece one placeholder clip for each of these names; a name ending in
	/// Loop, Idle or Hold is marked looping, so AttackLoop, HideIdle and AttackHold loop while
	/// AttackIntro plays once.
	/// </summary>
	private static readonly string[] CLIPS = {
		"Idle", "AlertIntro", "AlertLoop", "AttackIntro", "AttackLoop", "AttackOutro", "AttackHold", "BiteLoop",
		"Transition", "Dizzy", "HideIntro", "HideIdle", "DashForwardIntro", "DashForwardIntroLoop", "DashUpIntro",
		"DashUpIntroLoop", "DashDownIntro", "DashDownIntroLoop", "DashForward", "DashUp", "DashDown", "Death", "Catch" };

	/// <summary>Every stage scene alike, the chapter select, the title and the upgrade screen.</summary>
	public static void RegisterAll()
	{
		// Stages that map to the same scene name register it once: HashSet.Add returns false for a
		// name already seen, so RegisterScene runs once per distinct name.
		HashSet<string> stageScenes = new HashSet<string>();
		foreach (Stage stage in Enum.GetValues(typeof(Stage)))
		{
			if (stageScenes.Add(StageData.GetSceneNameForStageID(stage)))
			{
				// Every stage scene gets the same builder; what differs between stages travels in
				// the static fields LoadStage sets, not in the builder.
				EngineHost.RegisterScene(StageData.GetSceneNameForStageID(stage), BuildStage);
			}
		}
		EngineHost.RegisterScene("ChapterSelect", BuildChapterSelect);
		// The title screen is an empty root with no components, activated at once.
		EngineHost.RegisterScene("TitleScreen", () => Root("TitleScreen").SetActive(true));
		EngineHost.RegisterScene("UpgradeScreen", BuildUpgradeScreen);
	}

	/// <summary>The upgrade screen: only its next button, which hands back to the results screen.</summary>
	private static void BuildUpgradeScreen()
	{
		// The button sends OnClickNext to this root, where the UpgradeScreenManager component sits
		// to receive it.
		GameObject root = Root("UpgradeScreen", typeof(UpgradeScreenManager));
		Button("NextButton", root, root, "OnClickNext");
		root.SetActive(true);
	}

	/// <summary>Loads a stage the way the results screen hands over to the next one.</summary>
	public static void LoadStage(Stage stage)
	{
		// These three fields are set before LoadLevel, so they already hold this stage's values
		// when the scene is built.
		SpawnerManager.stageID = stage;
		Loading.spawnerAsset = StageData.GetSpawnerDataForStageID(stage);
		Loading.stage = StageData.GetNameForStageID(stage);
		Loading.LoadLevel(StageData.GetSceneNameForStageID(stage));
	}

	//=== Stage

	private static void BuildStage()
	{
		// Kept across scenes; on a reload the new one removes itself.
		Add<ScreenOrientationManager>(Root("ScreenOrientationManager")).gameObject.SetActive(true);

		// Every manager child is added while this root is inactive, so none of them wakes until
		// the root is activated after the board has been wired.
		GameObject managers = Root("Managers");
		Add<GameModeManager>(Child("GameModeManager", managers));
		Add<TurnController>(Child("TurnController", managers));
		PuzzleModeController puzzle = Add<PuzzleModeController>(Child("PuzzleModeController", managers));
		// The dotted lines start hidden under the puzzle controller.
		puzzle.dottedLines = Child("DottedLines", puzzle.gameObject, typeof(tk2dSprite));
		puzzle.dottedLines.SetActive(false);
		SpawnerManager spawnerManager = Add<SpawnerManager>(Child("SpawnerManager", managers));
		Add<DataManager>(Child("DataManager", managers));
		Add<Tutorial>(Child("Tutorial", managers));
		Add<SwipeManager>(Child("SwipeManager", managers));
		MusicOrientationReactor music = Add<MusicOrientationReactor>(Child("Music", managers));
		// Placeholder music clips of 90 seconds each, one for each play mode.
		music.puzzleMusic = Clip("music_puzzle", 90f);
		music.actionMusic = Clip("music_action", 90f);
		// Kept so each girl can be added to its girls list as she is built.
		EnemyAIManager ai = Add<EnemyAIManager>(Child("EnemyAIManager", managers));

		// The controller's grid, camera holder and board all live under this root, which also
		// stays inactive until the pieces are listed.
		GameObject game = Root("GameController");
		GameController controller = Add<GameController>(game);
		controller.cameraHolder = Child("CameraHolder", game, typeof(Camera));
		controller.gameGrid = Add<GameGrid>(Child("GameGrid", game));
		// With TILE_SIZE 100 this places the grid origin at (-250, 250, 0), two and a half tiles
		// left and up of the controller.
		controller.gameGrid.transform.localPosition = new Vector3(-2.5f * TILE_SIZE, 2.5f * TILE_SIZE, 0);
		controller.gameGrid.tileSize = new Vector2(TILE_SIZE, TILE_SIZE);
		Transform board = Child("Board", game).transform;
		// Pieces and their cells are collected here and only put on the grid after the roots are
		// active, so AddToGrid meets a woken grid and woken pieces.
		List<KeyValuePair<GameGridObject, Point>> pieces = new List<KeyValuePair<GameGridObject, Point>>();
		foreach (string name in new[] { "Blossom", "Bubbles", "Buttercup" })
		{
			// Each girl is tagged Player, the tag DeathBall_State_Thrown checks before letting a
			// piece catch it.
			PPGirl girl = Piece<PPGirl>(name, "Player", board);
			ai.girls.Add(girl);
			// The column is the girls count just after adding her, so Blossom stands at (1, 4),
			// Bubbles at (2, 4) and Buttercup at (3, 4).
			pieces.Add(new KeyValuePair<GameGridObject, Point>(girl.GetComponent<GameGridObject>(), new Point(ai.girls.Count, 4)));
		}
		pieces.Add(new KeyValuePair<GameGridObject, Point>(Piece<EnemyActor>("Enemy", "Enemy", board).GetComponent<GameGridObject>(), new Point(1, 1)));
		pieces.Add(new KeyValuePair<GameGridObject, Point>(Piece<EnemyGreenActor>("GreenEnemy", "Enemy", board).GetComponent<GameGridObject>(), new Point(3, 1)));
		// The freezer's aura prefab is a hidden child of the freezer itself.
		EnemyBlueFreezerActor freezer = Piece<EnemyBlueFreezerActor>("BlueEnemy", "Enemy", board);
		freezer.freezeAuraPrefab = Child("FreezeAura", freezer.gameObject, typeof(tk2dSprite));
		freezer.freezeAuraPrefab.SetActive(false);
		// The freezer sits at (2, 3), directly above Bubbles in column 2.
		pieces.Add(new KeyValuePair<GameGridObject, Point>(freezer.GetComponent<GameGridObject>(), new Point(2, 3)));
		pieces.Add(new KeyValuePair<GameGridObject, Point>(Piece<EnemyTurtleActor>("TurtleEnemy", "Enemy", board).GetComponent<GameGridObject>(), new Point(0, 2)));
		foreach (KeyValuePair<GameGridObject, Point> piece in pieces)
		{
			// Enemies low enough in health that a few throws clear the board: the freezer survives its first hit.
			if (piece.Key.tag == "Enemy")
			{
				// Only pieces tagged Enemy are changed; BlueEnemy gets 2 and every other enemy 1.
				piece.Key.GetComponent<Health>().MaxHealth = piece.Key.name == "BlueEnemy" ? 2 : 1;
			}
		}
		// Thrown down its column, the ball stuns the freezer and Bubbles catches it.
		pieces.Add(new KeyValuePair<GameGridObject, Point>(Piece<DeathBall>("DeathBall", "Untagged", board).GetComponent<GameGridObject>(), new Point(2, 0)));

		// Activating managers first wakes them before the game controller, and the pieces under
		// Board wake together with game.
		managers.SetActive(true);
		game.SetActive(true);
		foreach (KeyValuePair<GameGridObject, Point> piece in pieces)
		{
			// Each piece is placed on its listed cell in list order, with the DeathBall last.
			controller.gameGrid.AddToGrid(piece.Key, piece.Value);
		}
		// The game UI is built and activated only after the board is on the grid.
		BuildGameUI().SetActive(true);
		GameObject results = BuildResultScreen();
		// The results screen is handed to the spawner manager before the results root is
		// activated.
		spawnerManager.resultScreen = results.GetComponent<ResultScreen>();
		results.SetActive(true);
	}

	/// <summary>A board piece: grid object, health and an animation child with the placeholder clips.</summary>
	public static T Piece<T>(string name, string tag, Transform parent) where T : Actor
	{
		// The piece object carries its grid object, health and damage reaction; the actor itself
		// is added last, after Health and the Anim child exist, because Actor.Awake looks them up.
		GameObject go = Child(name, parent.gameObject, typeof(GameGridObject), typeof(Health), typeof(ReactToDamage));
		// Enemy pieces are recognised by this tag when health is set, and Player pieces by
		// DeathBall_State_Thrown.
		go.tag = tag;
		AEAnimationController animation = Add<AEAnimationController>(Child("Anim", go, typeof(tk2dSprite), typeof(GameGridObjectSorter)));
		foreach (string clip in CLIPS)
		{
			// Transition gets 140 frames, BiteLoop 110 and every other clip 30.
			int frames = clip == "Transition" ? 140 : (clip == "BiteLoop" ? 110 : 30);
			animation.clips.Add(new AEClip { name = clip, loop = clip.EndsWith("Loop") || clip.EndsWith("Idle") || clip.EndsWith("Hold"), animation = new AEAnimationData { frameCount = frames } });
		}
		return Add<T>(go);
	}

	private static GameObject BuildGameUI()
	{
		// The UI root carries its own camera, tk2d camera and glitch effect, and its GameUI
		// component receives every button message sent to it.
		GameObject root = Root("GameUI", typeof(Camera), typeof(tk2dCamera), typeof(Colorful.Glitch));
		GameUI ui = Add<GameUI>(root);
		ui.cameraTk2d = root.GetComponent<tk2dCamera>();

		GameObject inGame = Child("InGame", root);
		GameObject comboMeter = Child("ComboMeter", inGame, typeof(tk2dSprite));
		ScoreCounter score = Add<ScoreCounter>(Child("ScoreCounter", inGame));
		score.scoreText = Text("Score", score.gameObject, "0");
		score.picklesText = Text("Pickles", score.gameObject, "0");
		GameObject pauseGroup = Child("PauseButtonGroup", inGame);
		GameObject pauseButton = Child("PauseButton", pauseGroup, typeof(tk2dUIItem));
		// The pause button's sprite is added to the button object itself, beside its tk2dUIItem
		// and Pause.
		ui.pauseButtonSprite = Add<tk2dSprite>(pauseButton);
		Add<Pause>(pauseButton);
		ui.pauseButtonBackingSprite = Add<tk2dSlicedSprite>(Child("Backing", pauseGroup));
		GameObject abilityBars = Child("AbilityBars", inGame);
		EverythingNiceBar enBar = Add<EverythingNiceBar>(Child("EverythingNiceBar", abilityBars));
		enBar.bar = Child("Bar", enBar.gameObject, typeof(tk2dSprite));
		enBar.fillSprite = Add<tk2dSprite>(Child("Fill", enBar.bar));
		// The fill starts at zero width, and the whole bar is hidden.
		enBar.fillSprite.transform.localScale = new Vector3(0, 1, 1);
		enBar.bar.SetActive(false);
		ui.enBar = enBar;
		// Four groups make up the in-game items, while the tap-to-upgrade list holds the single
		// parent InGame.
		ui.InGameItems = new[] { comboMeter, score.gameObject, pauseGroup, abilityBars };
		ui.TapToUpgradeTurnOff = new[] { inGame };

		GameObject pauseMenu = Child("PauseMenu", root);
		ui.pausedStageText = Text("StageText", pauseMenu, "");
		// Each pause menu button sends its method name to the UI root.
		Button("Resume", pauseMenu, root, "OnClickResume");
		Button("Retry", pauseMenu, root, "OnClickRetry");
		Button("Exit", pauseMenu, root, "OnClickExit");
		ui.musicGroup = Button("MusicButton", pauseMenu, root, "OnClickMusic");
		ui.sfxGroup = Button("SfxButton", pauseMenu, root, "OnClickSfx");
		// The music and sfx buttons each get an Icon and a Backing sprite child.
		foreach (GameObject group in new[] { ui.musicGroup, ui.sfxGroup })
		{
			Child("Icon", group, typeof(tk2dSprite));
			Child("Backing", group, typeof(tk2dSprite));
		}
		// The pause menu starts hidden and is the only paused item.
		pauseMenu.SetActive(false);
		ui.pausedItems = new[] { pauseMenu };

		ui.gameOverItems = new[] { Hidden("GameOver", root) };
		ui.progressBarHideGroup = Child("ProgressBar", root, typeof(tk2dSprite));
		ui.gameWonHideItems = new[] { ui.progressBarHideGroup };
		ui.whiteOverlay = Hidden("WhiteOverlay", root, typeof(tk2dSprite), typeof(Animation), typeof(tk2dAnimationAdapter));
		ui.pickleCounter = Child("PickleCounter", root, typeof(tk2dSprite));
		ui.arrowGUIPointer = Hidden("ArrowPointer", root, typeof(tk2dSprite));
		ui.rotateDeviceAction = Hidden("RotateDeviceAction", root, typeof(tk2dSprite));
		ui.rotateDevicePuzzle = Hidden("RotateDevicePuzzle", root, typeof(tk2dSprite));
		ui.counterTap = Hidden("CounterTap", root, typeof(tk2dSprite));
		ui.counterSwipe = Hidden("CounterSwipe", root, typeof(tk2dSprite));
		ui.counterTapOrSwipe = Hidden("CounterTapOrSwipe", root, typeof(tk2dSprite));

		ui.tutorialBanner = Child("TutorialBanner", root);
		ui.tutorialBannerAnimator = Add<Animator>(ui.tutorialBanner);
		ui.tutorialBannerText = Text("Text", ui.tutorialBanner, "");
		ui.tutorialBannerBtn = Child("Button", ui.tutorialBanner, typeof(tk2dSprite), typeof(tk2dUIItem));
		ui.tutorialBanner.SetActive(false);

		// The cinema bars start inactive; shown and hidden heights mirror each other, 450 and 600
		// above the centre and below it.
		ui.cinemaBarsTop = Add<CinemaBars>(Hidden("CinemaBarTop", root, typeof(tk2dSprite)));
		ui.cinemaBarsTop.shownY = 450;
		ui.cinemaBarsTop.hiddenY = 600;
		ui.cinemaBarsBottom = Add<CinemaBars>(Hidden("CinemaBarBottom", root, typeof(tk2dSprite)));
		ui.cinemaBarsBottom.shownY = -450;
		ui.cinemaBarsBottom.hiddenY = -600;
		ui.profHand = Add<ProfessorHand>(Hidden("ProfessorHand", root, typeof(tk2dSprite)));
		// The anchor's name includes the parenthesised position, as in the result screen's
		// anchors.
		ui.middleCenterAnchor = Add<tk2dCameraAnchor>(Child("Anchor (MiddleCenter)", root));
		return root;
	}

	/// <summary>
	/// Returns the root still inactive, so the caller can hand it to the spawner manager before
	/// activating it.
	/// </summary>
	private static GameObject BuildResultScreen()
	{
		GameObject root = Root("ResultScreen");
		ResultScreen results = Add<ResultScreen>(root);
		GameObject spice = Child("ResultScreen_spice_GRP", root);
		// Three anchors under the spice group carry the texts: stage, score and best at upper
		// left, goal and extra credit in the middle, and the pickle meter spots at lower right.
		GameObject upperLeft = Child("Anchor (UpperLeft)", spice, typeof(tk2dCameraAnchor));
		GameObject middle = Child("Anchor (MiddleCenter)", spice, typeof(tk2dCameraAnchor));
		GameObject lowerRight = Child("Anchor (LowerRight)", spice, typeof(tk2dCameraAnchor));
		results.stageNumberText = Text("StageNumber", upperLeft, "");
		results.scoreText = Text("Score", upperLeft, "");
		results.bestText = Text("Best", upperLeft, "");
		results.middleCenterOR = Add<TransformOrientationReactor>(middle);
		// The middle anchor's orientation reactor starts disabled.
		results.middleCenterOR.enabled = false;

		GameObject goal = Child("Goal", middle);
		results.aplusGoalText = Text("GoalText", goal, "");
		results.aplusGoalAPlusText = Text("GoalAPlus", goal, "A+");
		// Only the object of the perfect text is kept, and it starts hidden.
		results.perfectText = Text("PerfectText", middle, "").gameObject;
		results.perfectText.SetActive(false);
		results.extraCreditGRP = Child("ExtraCredit_GRP", middle);
		Child("extraCredit_backing_fill", results.extraCreditGRP, typeof(tk2dSprite));
		GameObject amount = Child("extraCredit_amount_GRP", results.extraCreditGRP);
		TextMeshPro label = Text("ExtraCreditLabel", amount, "");
		// The extra credit amount text is nested under its label's object.
		results.extraCreditText = Text("ExtraCreditText", label.gameObject, "");
		Child("little_Pickle_sprite", amount, typeof(tk2dSprite));
		Text("extraCreditTextMeshPro", results.extraCreditGRP, "EXTRA CREDIT");
		Text("tryAgainTextMeshPro", results.extraCreditGRP, "TRY AGAIN");
		results.pickleMeterTrans = Child("PickleMeterSpot", lowerRight).transform;
		results.pickleMeterPresentTrans = Child("PresentSpot", lowerRight).transform;
		results.pickleMeterPresentAmountTrans = Child("PresentAmountSpot", lowerRight).transform;

		// A 60-second placeholder clip for the results music.
		results.resultsMusic = Clip("music_results", 60f);
		// The results animator sits on a child that starts hidden.
		results.animator = Add<Animator>(Hidden("ResultScreen_anim", root));
		results.mayorGroup = Child("MayorGroup", root);
		results.mayorPrefab = Child("Mayor", results.mayorGroup, typeof(tk2dSprite), typeof(Animator), typeof(Mayor));
		results.nextButtonGroup = Child("NextButtonGroup", root);
		results.nextButtonPrefab = Child("NextButtonPrefab", results.nextButtonGroup);
		GameObject parent = results.nextButtonPrefab;
		// Each name becomes the child of the one before, so the button below ends up at
		// NextButtonPrefab/Anim_GRP/Anchor
		// (LowerRight)/OrientationParent/nextButton_GRP/NextButton.
		foreach (string name in "Anim_GRP/Anchor (LowerRight)/OrientationParent/nextButton_GRP".Split('/'))
		{
			parent = Child(name, parent);
		}
		Child("NextButton", parent, typeof(tk2dSprite), typeof(tk2dUIItem));
		results.presentBalloonsParent = Child("PresentBalloonsParent", root).transform;
		results.pickleMeterOR = Add<TransformOrientationReactor>(Child("PickleMeterOrientation", root));
		return root;
	}

	//=== Menus

	private static void BuildChapterSelect()
	{
		// The chapter select carries its own DataManager, as the stage scene does under Managers.
		GameObject root = Root("ChapterSelect");
		Add<DataManager>(root);
		ChapterSelectController chapters = Add<ChapterSelectController>(root);
		// Thirteen buttons and locks match the controller's stages per chapter, and both arrays
		// are filled before the root is activated, when the controller's Start reads them.
		chapters.stageButtons = new tk2dUIItem[13];
		chapters.stageLocks = new GameObject[13];
		for (int i = 0; i < 13; i++)
		{
			// The buttons are named Stage1 to Stage13, each with its lock as a child.
			GameObject button = Child("Stage" + (i + 1), root, typeof(tk2dSprite), typeof(tk2dUIItem));
			chapters.stageButtons[i] = button.GetComponent<tk2dUIItem>();
			chapters.stageLocks[i] = Child("Lock", button, typeof(tk2dSprite));
		}
		StickerScreenManager stickers = Add<StickerScreenManager>(Child("StickerBook", root));
		List<TextMeshPro> counts = new List<TextMeshPro>();
		// Six sticker count texts, Sticker1 to Sticker6, all starting empty.
		for (int i = 0; i < 6; i++)
		{
			counts.Add(Text("Sticker" + (i + 1), stickers.gameObject, ""));
		}
		stickers.stickerCountTexts = counts.ToArray();
		root.SetActive(true);
	}

	//=== Building blocks

	/// <summary>A scene root, inactive until its builder has wired it.</summary>
	private static GameObject Root(string name, params Type[] components)
	{
		// The root is deactivated before any component is added, so none of them wakes until its
		// builder activates it.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	private static GameObject Child(string name, GameObject parent, params Type[] components)
	{
		GameObject go = new GameObject(name);
		// Assigning the parent keeps the world pose, so local position and scale are reset
		// afterwards to put the child at its parent's origin at unit scale.
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		foreach (Type type in components)
		{
			go.AddComponent(type);
		}
		return go;
	}

	private static GameObject Hidden(string name, GameObject parent, params Type[] components)
	{
		// Hidden is a Child that is deactivated at once.
		GameObject go = Child(name, parent, components);
		go.SetActive(false);
		return go;
	}

	private static T Add<T>(GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	private static TextMeshPro Text(string name, GameObject parent, string text)
	{
		// The text mesh sits on a fresh child named for it.
		TextMeshPro mesh = Add<TextMeshPro>(Child(name, parent));
		mesh.text = text;
		return mesh;
	}

	/// <summary>A blank placeholder clip: a name and a length, no sound.</summary>
	private static AudioClip Clip(string name, float seconds)
	{
		// The clip carries only a name and a length.
		return new AudioClip { name = name, length = seconds };
	}

	/// <summary>A button whose click sends the method name to the target, as the scene wires GameUI's buttons.</summary>
	private static GameObject Button(string name, GameObject parent, GameObject target, string method)
	{
		// The returned object is the button itself, so callers can keep it as a group, as the
		// music and sfx buttons are kept.
		GameObject go = Child(name, parent, typeof(tk2dSprite));
		tk2dUIItem item = Add<tk2dUIItem>(go);
		item.sendMessageTarget = target;
		item.SendMessageOnClickMethodName = method;
		return go;
	}
}
