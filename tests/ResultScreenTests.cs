/*
 * Drives whole stages through the PlayTest harness until the results screen appears, then checks
 * what it shows, what it saves and where its next button leads. Most tests start from Win, which
 * loads a stage, adds score and pickles, sends DamageInfo(3, null) to each enemy's ReactToDamage,
 * runs simulated time and returns the ResultScreen singleton. Text reads TextMeshPro labels under
 * the results screen's spice group. Save keys are seeded through PlayerPrefs before play and read
 * back through SaveUtility afterwards.
 */
using TMPro;
using UnityEngine;
using Xunit;

public class ResultScreenTests : PlayTest
{
	/// <summary>
	/// Full hierarchy path to the results screen's next button, which several tests pass to Tap.
	/// </summary>
	private const string NEXT = "ResultScreen/NextButtonGroup/NextButtonPrefab/Anim_GRP/Anchor (LowerRight)/OrientationParent/nextButton_GRP/NextButton";

	/// <summary>Scores, then defeats every enemy on the board: the stage is won and the results play.</summary>
	private ResultScreen Win(Stage stage, int score, int pickles = 0, float seconds = 8f)
	{
		LoadStage(stage);
		ScoreCounter.instance.AddScore(score);
		ScoreCounter.instance.AddPickles(pickles);
		// FindObjectsOfType takes a snapshot, so only enemies on the board at this moment are
		// damaged.
		foreach (EnemyActor enemy in Object.FindObjectsOfType<EnemyActor>())
		{
			enemy.GetComponent<ReactToDamage>().React(new DamageInfo(3, null));
		}
		// The default eight seconds lets the results play out; ALowerScoreKeepsTheBest passes 2 so
		// it can catch the score while it is still counting up.
		Run(seconds);
		return ResultScreen.instance;
	}

	private static string Text(string path)
	{
		return Find<TextMeshPro>("ResultScreen/ResultScreen_spice_GRP/" + path).text;
	}

	[Fact]
	public void APerfectScoreIsCountedSavedAndPaidInPicklesAndTheNextStageOpens()
	{
		// The stage's unlock flag is seeded before play, so only the unlocking of stage 5 is left
		// to the results.
		PlayerPrefs.SetInt("STAGE_ID_01_04_UNLOCKED", 1);
		// A score of 7500 on this stage grades A+ (checked after Next below) and earns +30 extra
		// credit.
		ResultScreen results = Win(Stage.ID_01_04, 7500);

		Assert.Equal("STAGE 4", Text("Anchor (UpperLeft)/StageNumber"));
		Assert.Equal("7500", Text("Anchor (UpperLeft)/Score"));
		Assert.Equal("BEST 7500", Text("Anchor (UpperLeft)/Best"));
		Assert.Equal("+30", results.extraCreditText.text);
		Assert.True(results.perfectText.activeSelf);
		Assert.False(Find("ResultScreen/ResultScreen_spice_GRP/Anchor (MiddleCenter)/Goal").activeSelf);
		Assert.Equal(7500, SaveUtility.GetInt("GAME_BEST_SCORE_ID_01_04"));
		Assert.True(StageData.StageUnlocked(Stage.ID_01_05));
		Assert.Equal(7500, SocialSystem.BestScore("PPG_LDB_TOWNSVILLETOTALPOINTS"));
		Assert.True(GameController.instance.gameOver);
		Assert.False(GameController.instance.cameraHolder.activeSelf);
		Assert.True(results.nextButtonGroup.activeSelf);
		Assert.Equal("music_results", Assert.Single(GFAudioManager.instance.playing, sound => sound.group == GFAudioManager.MUSIC_GROUP).clip);
		// Win adds no pickles here, so the saved meter amount matches the +30 extra credit.
		Assert.Equal(30, SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT"));
		Assert.Equal(GameUI.instance.cameraUnity, Find<tk2dCameraAnchor>("ResultScreen/ResultScreen_spice_GRP/Anchor (LowerRight)").AnchorCamera);

		Tap(NEXT);
		// After 1.5 seconds the upgrade screen has replaced the results and the in-game UI.
		Run(1.5f);
		Assert.Equal("A+", UpgradeScreenManager.gradeString);
		Assert.True(Find("UpgradeScreen") != null);
		Assert.False(results.animator.gameObject.activeSelf);
		Assert.False(Find("GameUI/InGame").activeSelf);
	}

	[Fact]
	public void AFailingGradeShowsTryAgainAndTheMayorSulksThenRecovers()
	{
		// A score of 10 takes the failing branch: the try-again text replaces the extra credit
		// amount, and nothing is paid into the meter.
		ResultScreen results = Win(Stage.ID_01_04, 10);
		Animator mayor = results.mayorPrefab.GetComponent<Animator>();

		Assert.True(results.extraCreditGRP.transform.FindChild("tryAgainTextMeshPro").gameObject.activeSelf);
		Assert.False(results.extraCreditGRP.transform.FindChild("extraCredit_amount_GRP").gameObject.activeSelf);
		Assert.Equal("+0", results.extraCreditText.text);
		Assert.True(mayor.IsName("Mayor_Sad"));
		Assert.Equal(0, SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT"));
		// Two more seconds take the mayor out of Mayor_Sad, while the next stage is unlocked
		// anyway.
		Run(2f);
		Assert.False(mayor.IsName("Mayor_Sad"));
		Assert.True(StageData.StageUnlocked(Stage.ID_01_05));
	}

	[Fact]
	public void TheResultsWaitForTheLastEnemyOnTheBoardAndPlayOnce()
	{
		LoadStage(Stage.ID_01_02);
		EnemyActor[] enemies = Object.FindObjectsOfType<EnemyActor>();
		// The loop starts at 1, so enemies[0] stays on the board and the results must not appear
		// yet.
		for (int i = 1; i < enemies.Length; i++)
		{
			enemies[i].Die(true);
		}
		Run(1f);
		Assert.Null(ResultScreen.instance);
		// Its Death clip still plays, but it has left the board.
		enemies[0].Die(false);
		Run(1f);
		Assert.NotNull(ResultScreen.instance);
		// Exactly one PickleMeter proves that the results screen was built only once.
		Assert.Single(Object.FindObjectsOfType<PickleMeter>());
		Assert.True(GameController.instance.gameOver);
	}

	[Fact]
	public void ALowerScoreKeepsTheBest()
	{
		// A best of 900 is seeded before play so the lower score of 400 can be checked against it.
		PlayerPrefs.SetInt("GAME_BEST_SCORE_ID_01_04", 900);
		Win(Stage.ID_01_04, 400, 0, 2f);
		// Two seconds in, the score label is still counting, somewhere between 1 and 399.
		Assert.InRange(int.Parse(Text("Anchor (UpperLeft)/Score")), 1, 399);
		// Six more seconds make the full eight, after which the best is still 900, both on screen
		// and saved.
		Run(6f);
		Assert.Equal("BEST 900", Text("Anchor (UpperLeft)/Best"));
		Assert.Equal(900, SaveUtility.GetInt("GAME_BEST_SCORE_ID_01_04"));
	}

	[Fact]
	public void TheFirstStagesGoStraightOnToTheNextStage()
	{
		// After stage 1-1, Next loads stage 1-2 directly, with no upgrade screen between them.
		Win(Stage.ID_01_01, 200);
		Tap(NEXT);
		Run(2f);
		Assert.Equal("Stage_1-2", Application.loadedLevelName);
		Assert.Equal(Stage.ID_01_02, SpawnerManager.stageID);
		Assert.Equal("STAGE 2", GameUI.instance.pausedStageText.text);
	}

	/// <summary>Wins the stage, goes on from the results to the upgrade screen and presses its next button.</summary>
	private string NextFromTheUpgradeScreen(Stage stage)
	{
		Win(stage, 100);
		Tap(NEXT);
		Run(1.5f);
		Tap("UpgradeScreen/NextButton");
		// After the upgrade screen's Next, the results screen's next button is disabled and the
		// white overlay has been moved into place for the fade.
		Assert.False(Find<tk2dUIItem>(NEXT).enabled);
		Assert.Equal(-5000f - GameUI.instance.transform.position.x, GameUI.instance.whiteOverlay.transform.localPosition.x);
		// From the upgrade screen the fade lasts a second.
		Run(0.8f);
		// At 0.8 seconds the fade is not over, so the stage's own scene is still loaded.
		Assert.Equal(StageData.GetSceneNameForStageID(stage), Application.loadedLevelName);
		// Another 0.5 seconds carry past the one-second fade, so the next scene has loaded.
		Run(0.5f);
		return Application.loadedLevelName;
	}

	[Fact]
	public void TheUpgradeScreenGoesOnToTheNextStageATuffStageToTheChapterSelectAndTheLastBossToTheTitle()
	{
		// Stage 1-4 leads on to 1-5, the tuff stage 2-12 leads to ChapterSelect, and the last
		// boss, 4-10, leads to the title screen.
		Assert.Equal("Stage_1-5", NextFromTheUpgradeScreen(Stage.ID_01_04));
		Assert.Equal(Stage.ID_01_05, SpawnerManager.stageID);
		Assert.Equal("ChapterSelect", NextFromTheUpgradeScreen(Stage.ID_02_12));
		Assert.Equal("TitleScreen", NextFromTheUpgradeScreen(Stage.ID_04_10));
	}

	[Fact]
	public void TheDisableAnimationAndTheNextButtonTogetherLoadTheNextStageOnce()
	{
		ResultScreen results = Win(Stage.ID_01_04, 100);
		// Both orders of the PlayDisable coroutine (started by name) and GoToNextLevel are tried,
		// and each must land on stage 1-5.
		results.StartCoroutine("PlayDisable");
		results.GoToNextLevel();
		Run(1f);
		Assert.Equal("Stage_1-5", Application.loadedLevelName);
		Assert.Equal(Stage.ID_01_05, SpawnerManager.stageID);

		results = Win(Stage.ID_01_04, 100);
		results.GoToNextLevel();
		results.StartCoroutine("PlayDisable");
		Run(1f);
		Assert.Equal(Stage.ID_01_05, SpawnerManager.stageID);
	}

	[Fact]
	public void TheFirstStickerStageGivesPresentsThenTheMayorExplainsStickers()
	{
		ResultScreen results = Win(Stage.ID_01_03, 450, 20);
		// Extra credit fills level 0 after this stage's pickles, then level 1, with 5 to spare.
		Assert.Equal("+" + (100 - 20 + 150 + 5), results.extraCreditText.text);
		// Two meter levels are filled, so the level is 2, 5 pickles are left over and two presents
		// wait.
		Assert.Equal(2, SaveUtility.GetInt("GAME_PICKLEMETER_LEVEL"));
		Assert.Equal(5, SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT"));
		Assert.Equal(2, PickleMeter.instance.totalPresents);

		int stickersBefore = Player.instance.collectedStickers.Count;
		// Each Next shows the balloons for the next pickle level, and pressing its present lowers
		// the count of unopened presents from 2 to 1, then to 0.
		for (int present = 1; present <= 2; present++)
		{
			Tap(NEXT);
			Run(1.5f);
			PresentBalloons balloons = results.presentBalloonsParent.GetComponentInChildren<PresentBalloons>();
			Assert.Equal(present, balloons.pickleLevel);
			balloons.presentButton.Press();
			Assert.Equal(2 - present, SaveUtility.GetInt("GAME_UNOPENED_PRESENTS"));
		}
		Assert.Equal(stickersBefore + 2, Player.instance.collectedStickers.Count);

		// The third Next, with no presents left, brings up the mayor's dialogue bubble.
		Tap(NEXT);
		Run(0.5f);
		DialogueBubble bubble = GameUI.instance.GetComponentInChildren<DialogueBubble>();
		Assert.NotNull(bubble);
		Run(2f);
		Assert.Equal(Language.Get("TUTORIAL_MAYOR_FIRSTSTICKER_1", "DIALOGUE").ToUpper(), bubble.messageTextMesh.text);
		Assert.Equal(new Color(155f / 255f, 0f, 144f / 255f), bubble.messageTextMesh.faceColor);
		Assert.Equal(1, SaveUtility.GetInt("GAME_PLAYED_STICKER_TUTORIAL"));
		Assert.Equal(2, SaveUtility.GetInt("PLAYER_STICKERS"));

		// Ten seconds later the bubble has been destroyed (Unity's == null), the upgrade screen is
		// showing and the tutorial banner is on.
		Run(10f);
		Assert.True(bubble == null);
		Assert.True(Find("UpgradeScreen") != null);
		Assert.True(GameUI.instance.tutorialBanner.activeSelf);
	}
}
