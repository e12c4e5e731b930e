/*
 * Checks the in-game UI and the orientation handling through tapped buttons, tilted accelerometer
 * readings, device orientation values and key presses. A landscape tilt switches GameModeManager
 * to Action and a portrait tilt switches it back to Puzzle, which also changes the pause button
 * sprite and the grid's offsetMultiplier. When the orientation is locked, a rotate prompt shows
 * instead. The remaining tests read objects under GameUI by path, along with the volumes and mute
 * flags of the audio groups and their PlayerPrefs keys.
 */
using UnityEngine;
using Xunit;

public class GameUITests : PlayTest
{
	/// <summary>
	/// The pause button's path: Find reads its tk2dSprite, and Tap presses its tk2dUIItem.
	/// </summary>
	private const string PAUSE = "GameUI/InGame/PauseButtonGroup/PauseButton";

	[Fact]
	public void TiltingToLandscapeSwitchesToActionAndTheSugarPauseButton()
	{
		LoadStage(Stage.ID_01_03);
		// Thirty frames of noisy portrait readings settle the orientation before the first check.
		Run(0.5f, PORTRAIT);
		Assert.Equal("gui_pause-button-spice", Find<tk2dSprite>(PAUSE).spriteName);

		Run(0.5f, LANDSCAPE);
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);
		Assert.Equal(DeviceOrientation.LandscapeRight, ScreenOrientationManager.instance.curOrientation);
		Assert.Equal("gui_pause-button-sugar", Find<tk2dSprite>(PAUSE).spriteName);
		Assert.Equal("gui_pause-backing-sugar", Find<tk2dSlicedSprite>("GameUI/InGame/PauseButtonGroup/Backing").spriteName);
		// Action mode flips the grid offset on both axes, and puzzle mode sets it back to one.
		Assert.Equal(new Vector2(-1, -1), GameGrid.instance.offsetMultiplier);

		Run(0.5f, PORTRAIT);
		Assert.Equal(GameMode.Puzzle, GameModeManager.instance.gameMode);
		Assert.Equal("gui_pause-button-spice", Find<tk2dSprite>(PAUSE).spriteName);
		Assert.Equal(Vector2.one, GameGrid.instance.offsetMultiplier);
	}

	[Fact]
	public void AReadingThatNeverChangesNeverSettles()
	{
		LoadStage(Stage.ID_01_01);
		// The orientation delay counts down only on new readings.
		Input.acceleration = LANDSCAPE;
		// The reading is assigned once and never changed again, so it stays identical for all 60
		// frames and the game stays in Puzzle. Run with a tilt adds noise to every frame.
		Run(1f);
		Assert.Equal(GameMode.Puzzle, GameModeManager.instance.gameMode);

		Run(0.5f, LANDSCAPE);
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);
	}

	[Fact]
	public void ALockedScreenAsksToRotateAndUnlockingAppliesTheDevice()
	{
		LoadStage(Stage.ID_01_01);
		Run(0.3f, PORTRAIT);
		// The lock is set after 18 portrait frames, so portrait is the orientation it holds.
		ScreenOrientationManager.instance.lockOrientation = true;

		Run(0.5f, LANDSCAPE);
		Assert.Equal(GameMode.Puzzle, GameModeManager.instance.gameMode);
		// Tilted to landscape while locked, the game stays in Puzzle and shows the rotate prompt;
		// turning back to portrait hides the prompt.
		Assert.True(GameUI.instance.rotateDeviceAction.activeSelf);

		Run(0.5f, PORTRAIT);
		Assert.False(GameUI.instance.rotateDeviceAction.activeSelf);

		Run(0.5f, LANDSCAPE);
		ScreenOrientationManager.instance.lockOrientation = false;
		// Unlocking is expected to apply the landscape already held, without any further frames.
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);

		// Locked in landscape, the prompt asks to turn back from portrait.
		ScreenOrientationManager.instance.lockOrientation = true;
		Run(0.5f, PORTRAIT);
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);
		Assert.True(GameUI.instance.rotateDeviceAction.activeSelf);
		Run(0.5f, LANDSCAPE);
		Assert.False(GameUI.instance.rotateDeviceAction.activeSelf);
	}

	[Fact]
	public void AnUnlockedDeviceIsFollowedDirectlyUntilTheAppIsResumed()
	{
		// This is set before the stage loads, so the starting device reading is portrait.
		Input.deviceOrientation = DeviceOrientation.Portrait;
		LoadStage(Stage.ID_01_01);
		// A change of the system's reading shows that the device does not lock its rotation.
		Input.deviceOrientation = DeviceOrientation.LandscapeLeft;
		Run(FRAME);
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);

		// Lying face up keeps the previous orientation; with none usable before it, portrait.
		Input.deviceOrientation = DeviceOrientation.FaceUp;
		Run(FRAME);
		Assert.Equal(DeviceOrientation.LandscapeLeft, DeviceOrientationManager.deviceOrientation);
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);
		Input.deviceOrientation = DeviceOrientation.FaceDown;
		Run(FRAME);
		Assert.Equal(DeviceOrientation.Portrait, DeviceOrientationManager.deviceOrientation);
		Run(0.5f, PORTRAIT);
		// While the device reading is being followed, portrait accelerometer readings do not bring
		// back Puzzle.
		Assert.Equal(GameMode.Action, GameModeManager.instance.gameMode);

		// Back from the background the lock is worked out afresh, from the accelerometer meanwhile.
		EngineHost.PauseApplication(true);
		EngineHost.PauseApplication(false);
		Run(0.5f, PORTRAIT);
		Assert.Equal(GameMode.Puzzle, GameModeManager.instance.gameMode);
	}

	[Fact]
	public void PauseShowsThePauseItemsAndResumeBringsBackWhatWasShown()
	{
		LoadStage(Stage.ID_01_03);
		// The combo meter is hidden before pausing, and resume must leave it hidden rather than
		// show every in-game item.
		GameUI.instance.HideComboMeter();

		Tap(PAUSE);
		Assert.True(Find("GameUI/PauseMenu").activeSelf);
		Assert.Equal("STAGE 3", Find<TMPro.TextMeshPro>("GameUI/PauseMenu/StageText").text);
		Assert.False(Find("GameUI/InGame/ScoreCounter").activeSelf);
		// Pausing stops time and lowers the music to 0.4, and resume sets both back to 1.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(0.4f, GFAudioManager.instance.GetGroupVolume(GFAudioManager.MUSIC_GROUP));

		Tap("GameUI/PauseMenu/Resume");
		Assert.False(Find("GameUI/PauseMenu").activeSelf);
		Assert.True(Find("GameUI/InGame/ScoreCounter").activeSelf);
		Assert.False(Find("GameUI/InGame/ComboMeter").activeSelf);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(1f, GFAudioManager.instance.GetGroupVolume(GFAudioManager.MUSIC_GROUP));
	}

	[Fact]
	public void TheMusicAndSfxButtonsDimTheirIconsAndMuteTheirGroups()
	{
		LoadStage(Stage.ID_01_01);
		Tap(PAUSE);
		Tap("GameUI/PauseMenu/MusicButton");
		// A muted button draws its icon in 0.3 grey, and the other button is left as it was.
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f), Find<tk2dSprite>("GameUI/PauseMenu/MusicButton/Icon").color);
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP));
		Assert.Equal(Color.white, Find<tk2dSprite>("GameUI/PauseMenu/SfxButton/Icon").color);

		Tap("GameUI/PauseMenu/MusicButton");
		Assert.Equal(Color.white, Find<tk2dSprite>("GameUI/PauseMenu/MusicButton/Backing").color);
		Assert.False(GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP));
		// The mute state is stored in PlayerPrefs as 0 or 1 under Game_Music_Off and Game_Sfx_Off.
		Assert.Equal(0, PlayerPrefs.GetInt("Game_Music_Off"));

		Tap("GameUI/PauseMenu/SfxButton");
		Assert.Equal(1, PlayerPrefs.GetInt("Game_Sfx_Off"));
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f), Find<tk2dSprite>("GameUI/PauseMenu/SfxButton/Backing").color);
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP));
		Tap("GameUI/PauseMenu/SfxButton");
		Assert.False(GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP));
	}

	[Fact]
	public void TheSoundSettingsAreAppliedWhenTheStageStarts()
	{
		// Both flags are saved before the stage loads, so the mute and the grey icons must come
		// from the stage's start-up alone.
		PlayerPrefs.SetInt("Game_Music_Off", 1);
		PlayerPrefs.SetInt("Game_Sfx_Off", 1);
		LoadStage(Stage.ID_01_01);
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.MUSIC_GROUP));
		Assert.True(GFAudioManager.instance.IsGroupMuted(GFAudioManager.SFX_GROUP));
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f), Find<tk2dSprite>("GameUI/PauseMenu/MusicButton/Icon").color);
		Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1f), Find<tk2dSprite>("GameUI/PauseMenu/SfxButton/Icon").color);
	}

	[Fact]
	public void KeyZeroFillsTheEverythingNiceBarUnlessTheGameIsOver()
	{
		LoadStage(Stage.ID_01_01);
		// The Alpha0 press is handled within one frame and fills the bar to a scale of 1.
		Input.PressKey(KeyCode.Alpha0);
		Run(FRAME);
		Assert.True(Find("GameUI/InGame/AbilityBars/EverythingNiceBar/Bar").activeInHierarchy);
		Assert.Equal(1f, Find("GameUI/InGame/AbilityBars/EverythingNiceBar/Bar/Fill").transform.localScale.x);

		// The stage is reloaded so the bar starts empty again.
		LoadStage(Stage.ID_01_01);
		GameUI.instance.ShowGameOverItems(true);
		Assert.True(GameController.instance.gameOver);
		Assert.True(Find("GameUI/GameOver").activeSelf);
		Assert.False(Find("GameUI/InGame/ScoreCounter").activeSelf);
		Assert.Equal(0.4f, GFAudioManager.instance.GetGroupVolume(GFAudioManager.MUSIC_GROUP));
		// Once the game is over, the same key leaves CurrentEN and the fill at 0.
		Input.PressKey(KeyCode.Alpha0);
		Run(FRAME);
		Assert.Equal(0f, EverythingNiceBar.instance.CurrentEN);
		Assert.Equal(0f, Find("GameUI/InGame/AbilityBars/EverythingNiceBar/Bar/Fill").transform.localScale.x);
	}

	[Fact]
	public void ExitLoadsTheChapterSelectShowingWhichStagesAreOpen()
	{
		// Stage 2 is unlocked through its PlayerPrefs key, while stage 3 has no key set.
		PlayerPrefs.SetInt("STAGE_ID_01_02_UNLOCKED", 1);
		LoadStage(Stage.ID_01_01);
		Tap(PAUSE);
		Tap("GameUI/PauseMenu/Exit");
		Assert.Equal("ChapterSelect", Application.loadedLevelName);
		// Leaving from the pause menu sets timeScale back to 1, and the stage's GameUI is gone.
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameUI.instance);
		Assert.False(Find("ChapterSelect/Stage1/Lock").activeSelf);
		Assert.False(Find("ChapterSelect/Stage2/Lock").activeSelf);
		Assert.True(Find("ChapterSelect/Stage3/Lock").activeSelf);
		// A locked stage also has its tk2dUIItem disabled.
		Assert.False(Find<tk2dUIItem>("ChapterSelect/Stage3").enabled);
	}

	[Fact]
	public void RetryReloadsTheStageAndFlagsOnlyTheMechStages()
	{
		// Stage 01_10 retries into Stage_MojoMech and sets MojoMechActor.retryDirty, and a new
		// GameUI instance replaces the first.
		LoadStage(Stage.ID_01_10);
		GameUI first = GameUI.instance;
		Tap(PAUSE);
		Tap("GameUI/PauseMenu/Retry");
		Assert.Equal("Stage_MojoMech", Application.loadedLevelName);
		Assert.True(MojoMechActor.retryDirty);
		Assert.True(GameUI.instance != null && GameUI.instance != first);

		Run(0.2f);
		Tap(PAUSE);
		// Changing stageID directly makes the next retry treat the stage as 01_03, which clears
		// retryDirty.
		SpawnerManager.stageID = Stage.ID_01_03;
		Tap("GameUI/PauseMenu/Retry");
		Assert.False(MojoMechActor.retryDirty);
	}

	[Fact]
	public void CinemaBarsHideTheDottedLinesUntilTheyLeave()
	{
		LoadStage(Stage.ID_01_01);
		PuzzleModeController puzzle = PuzzleModeController.instance;
		puzzle.selectedPPG = Find<PPGirl>("GameController/Board/Blossom");
		puzzle.ShowDottedLinesOnSelectedPPG();

		// While the bars come in, the dotted lines are hidden and not allowed. Hiding the bars
		// allows the lines and shows them again at once.
		GameUI.instance.ShowCinemaBars(0.3f);
		Assert.False(puzzle.ShowingDottedLines());
		Assert.False(puzzle.allowDottedLines);
		Run(0.5f);
		Assert.Equal(450f, Find("GameUI/CinemaBarTop").transform.localPosition.y, 3);

		GameUI.instance.HideCinemaBars(0.3f);
		Assert.True(puzzle.allowDottedLines);
		Assert.True(puzzle.ShowingDottedLines());
		Run(0.5f);
		// After the 0.5 s exit, the top bar is deactivated.
		Assert.False(Find("GameUI/CinemaBarTop").activeSelf);
	}

	[Fact]
	public void TheStickerTutorialBannerShowsItsTextAndItsButtonHidesIt()
	{
		LoadStage(Stage.ID_01_01);
		Tutorial.instance.BeginStickerTutorial();
		Assert.True(GameUI.instance.tutorialBanner.activeSelf);
		Assert.Equal(Language.Get("TUTORIAL_STICKERS", "TUTORIALS"), GameUI.instance.tutorialBannerText.text);
		// This checks that the text was localized and is not the raw key.
		Assert.NotEqual("TUTORIAL_STICKERS", GameUI.instance.tutorialBannerText.text);

		Tap("GameUI/TutorialBanner/Button");
		// The banner hides after a short exit: it is still active 12 frames after the tap and gone
		// after 30.
		Run(0.2f);
		Assert.True(GameUI.instance.tutorialBanner.activeSelf);
		Run(0.3f);
		Assert.False(GameUI.instance.tutorialBanner.activeSelf);
	}
}
