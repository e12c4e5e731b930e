/*
 * Calls StageData's static lookups directly: grade thresholds and extra credit, stage and chapter
 * names, spawn data, stage order, scene names, and unlock rules driven by saved flags and best
 * scores.
 */
using UnityEngine;
using Xunit;

public class StageDataTests : PlayTest
{
	[Fact]
	public void GradesAreHalfOpenRangesOfTheStagesThresholds()
	{
		// On stage 1-1, C starts at 50 and A+ at 500, and each lower bound is inclusive, so 49 is
		// a D and 499 is still an A.
		Assert.Equal("D", StageData.GetGradeForScore(49, Stage.ID_01_01));
		Assert.Equal("C", StageData.GetGradeForScore(50, Stage.ID_01_01));
		Assert.Equal("B+", StageData.GetGradeForScore(250, Stage.ID_01_01));
		Assert.Equal("A", StageData.GetGradeForScore(499, Stage.ID_01_01));
		Assert.Equal("A+", StageData.GetGradeForScore(500, Stage.ID_01_01));
		// A negative score falls through to D.
		Assert.Equal("D", StageData.GetGradeForScore(-1, Stage.ID_01_01));
		Assert.Equal(10, StageData.GetExtraCreditForGrade("D", Stage.ID_01_02));
		Assert.Equal(15, StageData.GetExtraCreditForGrade("B+", Stage.ID_01_03));
		// Grade lookup is case-sensitive: "b+" matches no grade and earns 0.
		Assert.Equal(0, StageData.GetExtraCreditForGrade("b+", Stage.ID_01_03));
	}

	[Fact]
	public void NamesComeFromTheEnglishStrings()
	{
		Assert.Equal("STAGE 3", StageData.GetNameForStageID(Stage.ID_02_03));
		Assert.Equal("BOSS TIME", StageData.GetNameForStageID(Stage.ID_03_10));
		Assert.Equal("SUPER TUFF 2", StageData.GetNameForStageID(Stage.ID_04_12));
		Assert.Equal("debug", StageData.GetNameForStageID(Stage.ID_Debug));
		Assert.Equal("MONSTER ISLAND", StageData.StageNameForChapter(3));
		// A chapter with no name gives an empty string, not null.
		Assert.Equal(string.Empty, StageData.StageNameForChapter(5));
	}

	[Fact]
	public void EveryStageLoadsItsSpawnDataAndLeadsToTheNext()
	{
		// Enum.GetValues includes ID_Debug, so the debug stage needs spawn data too.
		foreach (Stage stage in System.Enum.GetValues(typeof(Stage)))
		{
			Assert.NotNull(StageData.GetSpawnerDataForStageID(stage));
		}
		Assert.Equal(Stage.ID_02_01, StageData.GetNextLevelStageIDForID(Stage.ID_01_10));
		// The last boss maps to itself, and 3-12 wraps around to 1-1.
		Assert.Equal(Stage.ID_04_10, StageData.GetNextLevelStageIDForID(Stage.ID_04_10));
		Assert.Equal(Stage.ID_01_01, StageData.GetNextLevelStageIDForID(Stage.ID_03_12));
		Assert.Equal(3, StageData.GetChapterNumberForStageID(Stage.ID_03_13));
		// The debug stage counts as chapter 1 and loads Stage_1-1's scene.
		Assert.Equal(1, StageData.GetChapterNumberForStageID(Stage.ID_Debug));
		Assert.Equal("Stage_MojoMech", StageData.GetSceneNameForStageID(Stage.ID_01_10));
		Assert.Equal("Stage_2-ST2", StageData.GetSceneNameForStageID(Stage.ID_02_12));
		Assert.Equal("Stage_1-1", StageData.GetSceneNameForStageID(Stage.ID_Debug));
	}

	[Fact]
	public void TuffStagesOpenWithEnoughPerfectGradesAndOthersWithTheirFlag()
	{
		Assert.True(StageData.StageUnlocked(Stage.ID_01_01));
		Assert.False(StageData.StageUnlocked(Stage.ID_01_02));
		Assert.False(StageData.StageUnlocked(Stage.ID_01_11));
		SaveUtility.SetInt("STAGE_ID_01_02_UNLOCKED", 1);
		Assert.True(StageData.StageUnlocked(Stage.ID_01_02));
		Assert.False(StageData.ChapterUnlocked(2));

		// Twelve A+ grades open the first tuff stage, not the second.
		for (int i = 1; i <= 12; i++)
		{
			// The cast walks twelve consecutive Stage values upward from ID_02_01.
			Stage stage = (Stage)((int)Stage.ID_02_01 + i - 1);
			SaveUtility.SetInt("GAME_BEST_SCORE_" + stage, StageData.GetGradeScoreForStageID(StageData.Ax, stage), false);
		}
		Assert.Equal(12, StageData.GetTotalAPlus());
		Assert.True(StageData.StageUnlocked(Stage.ID_01_11));
		Assert.False(StageData.StageUnlocked(Stage.ID_01_12));
		// Chapter totals are 0 while chapter 2 is locked; once 2-1 is unlocked, only its A+ and
		// score count.
		Assert.Equal(0, StageData.GetTotalAPlusForChapter(2));
		Assert.Equal(0, StageData.GetTotalPointsForChapter(2));
		SaveUtility.SetInt("STAGE_ID_02_01_UNLOCKED", 1);
		Assert.True(StageData.ChapterUnlocked(2));
		Assert.Equal(1, StageData.GetTotalAPlusForChapter(2));
		Assert.Equal(StageData.GetGradeScoreForStageID(StageData.Ax, Stage.ID_02_01), StageData.GetTotalPointsForChapter(2));

		// ResetData clears both best scores and unlock flags, so the grade count and stage 1-2's
		// flag go back to zero.
		StageData.ResetData();
		Assert.Equal(0, StageData.GetTotalAPlus());
		Assert.False(StageData.StageUnlocked(Stage.ID_01_02));
	}
}
