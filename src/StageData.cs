/*
 * Static lookup tables for the game's stages, keyed by the Stage enum: chapter and stage labels,
 * scene names, the next stage, spawner data, and six score thresholds per stage. GetGradeForScore
 * turns a score into a grade string through those thresholds, and that grade drives the extra
 * credit and every A+ count. Progress comes from SaveUtility keys built from the enum member name:
 * "GAME_BEST_SCORE_<name>" for best scores and "STAGE_<name>_UNLOCKED" for unlock flags, both of
 * which ResetData zeroes. Regular stages unlock through their saved flag, while the three tuff
 * stages of each chapter unlock once the A+ count over all stages reaches a fixed number.
 */
using System;
using UnityEngine;

public class StageData {
	
	/// <summary>
	/// Holds no state; every other member is static, so callers never need an instance.
	/// </summary>
	public StageData () {

	}
	
	/// <summary>
	/// A chapter is treated as 13 consecutive Stage values starting at its ID_0N_01: stages 01 to
	/// 09, stage 10, and the tuff stages 11 to 13. The chapter loops below step through exactly
	/// this many values from that start.
	/// </summary>
	private const int STAGES_PER_CHAPTER = 13;
	
	// -------- THE GRADES ------------
	private const int D = 0;
	/// <summary>
	/// With D = 0 above, these index the six-entry threshold array from the lowest grade to the
	/// highest, which GetGradeForScore names D, C, B, B+, A and A+; only Ax is public.
	/// </summary>
	private const int C = 1;
	private const int B = 2;
	private const int Bx = 3;
	private const int A = 4;
	public const int Ax = 5;

	
    /// <summary>
    /// Chapters 1 to 4 get their text from Language.Get with the "MENUS,GUI" argument; any other
    /// number, including 0 or a negative, yields an empty string.
    /// </summary>
    public static string StageNameForChapter(int chapterNumber) {
        if (chapterNumber == 1) {
            return Language.Get("TOWNSVILLE","MENUS,GUI");
        } else if (chapterNumber == 2) {
            return Language.Get("CAFETERIA","MENUS,GUI");
        } else if (chapterNumber == 3) {
            return Language.Get("MONSTER_ISLAND","MENUS,GUI");
        } else if (chapterNumber == 4) {
            return Language.Get("PROFESSORS_LAB","MENUS,GUI");
		} else {
			return string.Empty;
		}
    }

    /// <summary>
    /// The chapter comes from the member's name, not its numeric value, searched for "ID_01" to
    /// "ID_05" in that order. For example, "ID_03_07" fails the first two tests and returns 3.
    /// Names containing "ID_05" also return 4, and a name that matches none of them, such as
    /// ID_Debug or the digits of an undefined value, returns 1.
    /// </summary>
    public static int GetChapterNumberForStageID(Stage stageID) {
        String name = stageID.ToString();
        if (name.Contains("ID_01")) {
            return 1;
        } else if (name.Contains("ID_02")) {
            return 2;
        } else if (name.Contains("ID_03")) {
            return 3;
        } else if (name.Contains("ID_04")) {
            return 4;
        } else if (name.Contains("ID_05")) {
            return 4;
        } else {
            return 1;
        }
    }

    /// <summary>
    /// Chains stages 01 to 10 within a chapter and moves from a chapter's stage 10 to the next
    /// chapter's stage 01. The tuff stages 11 to 13 never appear as a result.
    /// </summary>
    public static Stage GetNextLevelStageIDForID(Stage stageID) {
        switch (stageID) {
            case Stage.ID_Debug:
                return Stage.ID_01_01;
            case Stage.ID_01_01:
                return Stage.ID_01_02;
            case Stage.ID_01_02:
                return Stage.ID_01_03;
            case Stage.ID_01_03:
                return Stage.ID_01_04;
            case Stage.ID_01_04:
                return Stage.ID_01_05;
            case Stage.ID_01_05:
                return Stage.ID_01_06;
            case Stage.ID_01_06:
                return Stage.ID_01_07;
            case Stage.ID_01_07:
                return Stage.ID_01_08;
            case Stage.ID_01_08:
                return Stage.ID_01_09;
            case Stage.ID_01_09:
                return Stage.ID_01_10;
            case Stage.ID_01_10:
                return Stage.ID_02_01;
            case Stage.ID_02_01:
                return Stage.ID_02_02;
            case Stage.ID_02_02:
                return Stage.ID_02_03;
            case Stage.ID_02_03:
                return Stage.ID_02_04;
            case Stage.ID_02_04:
                return Stage.ID_02_05;
            case Stage.ID_02_05:
                return Stage.ID_02_06;
            case Stage.ID_02_06:
                return Stage.ID_02_07;
            case Stage.ID_02_07:
                return Stage.ID_02_08;
            case Stage.ID_02_08:
                return Stage.ID_02_09;
            case Stage.ID_02_09:
                return Stage.ID_02_10;
            case Stage.ID_02_10:
                return Stage.ID_03_01;
            case Stage.ID_03_01:
                return Stage.ID_03_02;
            case Stage.ID_03_02:
                return Stage.ID_03_03;
            case Stage.ID_03_03:
                return Stage.ID_03_04;
            case Stage.ID_03_04:
                return Stage.ID_03_05;
            case Stage.ID_03_05:
                return Stage.ID_03_06;
            case Stage.ID_03_06:
                return Stage.ID_03_07;
            case Stage.ID_03_07:
                return Stage.ID_03_08;
            case Stage.ID_03_08:
                return Stage.ID_03_09;
            case Stage.ID_03_09:
                return Stage.ID_03_10;
            case Stage.ID_03_10:
                return Stage.ID_04_01;
            case Stage.ID_04_01:
                return Stage.ID_04_02;
            case Stage.ID_04_02:
                return Stage.ID_04_03;
            case Stage.ID_04_03:
                return Stage.ID_04_04;
            case Stage.ID_04_04:
                return Stage.ID_04_05;
            case Stage.ID_04_05:
                return Stage.ID_04_06;
            case Stage.ID_04_06:
                return Stage.ID_04_07;
            case Stage.ID_04_07:
                return Stage.ID_04_08;
            case Stage.ID_04_08:
                return Stage.ID_04_09;
            case Stage.ID_04_09:
                return Stage.ID_04_10;
            case Stage.ID_04_10:
                // The last chained stage maps to itself, so advancing from ID_04_10 keeps
                // returning ID_04_10.
                return Stage.ID_04_10;

            // Stages 11 to 13 of every chapter have no case and land here, restarting at ID_01_01.
            default:
                return Stage.ID_01_01;
        }
    }

    /// <summary>
    /// Labels are built per chapter, so ID_01_03 and ID_02_03 produce the same text. ID_Debug and
    /// any unlisted value return the literal "debug" instead of localized text.
    /// </summary>
    public static String GetNameForStageID(Stage stageID) {
        switch (stageID) {
            case Stage.ID_Debug:
                return "debug";
            case Stage.ID_01_01:
                // Replace swaps every "#" in the fetched text for the stage's number within its
                // chapter; if the text has no "#", it comes back unchanged.
                return Language.Get("STAGE","MENUS,GUI").Replace("#","1");
            case Stage.ID_01_02:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_01_03:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "3");
            case Stage.ID_01_04:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "4");
            case Stage.ID_01_05:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "5");
            case Stage.ID_01_06:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "6");
            case Stage.ID_01_07:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "7");
            case Stage.ID_01_08:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "8");
            case Stage.ID_01_09:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "9");
            case Stage.ID_01_10:
                // Stage 10 of each chapter uses the "BOSS_TIME" text with no replacement.
                return Language.Get("BOSS_TIME", "MENUS,GUI");
            case Stage.ID_01_11:
                // Stages 11 to 13 use the "SUPER_TUFF" text numbered 1 to 3, restarting in every
                // chapter.
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_01_12:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_01_13:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "3");
            case Stage.ID_02_01:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_02_02:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_02_03:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "3");
            case Stage.ID_02_04:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "4");
            case Stage.ID_02_05:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "5");
            case Stage.ID_02_06:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "6");
            case Stage.ID_02_07:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "7");
            case Stage.ID_02_08:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "8");
            case Stage.ID_02_09:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "9");
            case Stage.ID_02_10:
                return Language.Get("BOSS_TIME", "MENUS,GUI");
            case Stage.ID_02_11:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_02_12:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_02_13:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "3");
            
            case Stage.ID_03_01:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_03_02:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_03_03:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "3");
            case Stage.ID_03_04:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "4");
            case Stage.ID_03_05:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "5");
            case Stage.ID_03_06:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "6");
            case Stage.ID_03_07:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "7");
            case Stage.ID_03_08:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "8");
            case Stage.ID_03_09:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "9");
            case Stage.ID_03_10:
                return Language.Get("BOSS_TIME", "MENUS,GUI");
            case Stage.ID_03_11:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_03_12:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_03_13:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "3");

            case Stage.ID_04_01:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_04_02:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_04_03:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "3");
            case Stage.ID_04_04:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "4");
            case Stage.ID_04_05:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "5");
            case Stage.ID_04_06:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "6");
            case Stage.ID_04_07:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "7");
            case Stage.ID_04_08:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "8");
            case Stage.ID_04_09:
                return Language.Get("STAGE", "MENUS,GUI").Replace("#", "9");
            case Stage.ID_04_10:
                return Language.Get("BOSS_TIME", "MENUS,GUI");
            case Stage.ID_04_11:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "1");
            case Stage.ID_04_12:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "2");
            case Stage.ID_04_13:
                return Language.Get("SUPER_TUFF", "MENUS,GUI").Replace("#", "3");
            default:
                return "debug";
        }
    }

    /// <summary>
    /// GetSpawnerDataForStageID also uses the string returned here as the spawner asset name under
    /// "Spawns/", so renaming an entry changes both. ID_Debug and any unlisted value reuse
    /// "Stage_1-1", so they get that stage's spawner data too.
    /// </summary>
    public static string GetSceneNameForStageID(Stage stageId) {
        switch (stageId) {
            case Stage.ID_Debug:
                return "Stage_1-1";
            case Stage.ID_01_01:
                return "Stage_1-1";
            case Stage.ID_01_02:
                return "Stage_1-2";
            case Stage.ID_01_03:
                return "Stage_1-3";
            case Stage.ID_01_04:
                return "Stage_1-4";
            case Stage.ID_01_05:
                return "Stage_1-5";
            case Stage.ID_01_06:
                return "Stage_1-6";
            case Stage.ID_01_07:
                return "Stage_1-7";
            case Stage.ID_01_08:
                return "Stage_1-8";
            case Stage.ID_01_09:
                return "Stage_1-9";
            case Stage.ID_01_10:
                // Stage 10 names follow no shared pattern ("Stage_MojoMech",
                // "Stage_2-10_BigBuddy", "Stage_3-MojoMech", "Stage_4-BigBuddy"), so they cannot
                // be derived from the chapter number.
                return "Stage_MojoMech";
            case Stage.ID_01_11:
                return "Stage_1-ST1";
            case Stage.ID_01_12:
                return "Stage_1-ST2";
            case Stage.ID_01_13:
                return "Stage_1-ST3";
            
            case Stage.ID_02_01:
                return "Stage_2-1";
            case Stage.ID_02_02:
                return "Stage_2-2";
            case Stage.ID_02_03:
                return "Stage_2-3";
            case Stage.ID_02_04:
                return "Stage_2-4";
            case Stage.ID_02_05:
                return "Stage_2-5";
            case Stage.ID_02_06:
                return "Stage_2-6";
            case Stage.ID_02_07:
                return "Stage_2-7";
            case Stage.ID_02_08:
                return "Stage_2-8";
            case Stage.ID_02_09:
                return "Stage_2-9";
            case Stage.ID_02_10:
                return "Stage_2-10_BigBuddy";
            case Stage.ID_02_11:
                return "Stage_2-ST1";
            case Stage.ID_02_12:
                return "Stage_2-ST2";
            case Stage.ID_02_13:
                return "Stage_2-ST3";
            case Stage.ID_03_01:
                return "Stage_3-1";
            case Stage.ID_03_02:
                return "Stage_3-2";
            case Stage.ID_03_03:
                return "Stage_3-3";
            case Stage.ID_03_04:
                return "Stage_3-4";
            case Stage.ID_03_05:
                return "Stage_3-5";
            case Stage.ID_03_06:
                return "Stage_3-6";
            case Stage.ID_03_07:
                return "Stage_3-7";
            case Stage.ID_03_08:
                return "Stage_3-8";
            case Stage.ID_03_09:
                return "Stage_3-9";
            case Stage.ID_03_10:
                return "Stage_3-MojoMech";
            case Stage.ID_03_11:
                return "Stage_3-ST1";
            case Stage.ID_03_12:
                return "Stage_3-ST2";
            case Stage.ID_03_13:
                return "Stage_3-ST3";
            case Stage.ID_04_01:
                return "Stage_4-1";
            case Stage.ID_04_02:
                return "Stage_4-2";
            case Stage.ID_04_03:
                return "Stage_4-3";
            case Stage.ID_04_04:
                return "Stage_4-4";
            case Stage.ID_04_05:
                return "Stage_4-5";
            case Stage.ID_04_06:
                return "Stage_4-6";
            case Stage.ID_04_07:
                return "Stage_4-7";
            case Stage.ID_04_08:
                return "Stage_4-8";
            case Stage.ID_04_09:
                return "Stage_4-9";
            case Stage.ID_04_10:
                return "Stage_4-BigBuddy";
            case Stage.ID_04_11:
                return "Stage_4-ST1";
            case Stage.ID_04_12:
                return "Stage_4-ST2";
            case Stage.ID_04_13:
                return "Stage_4-ST3";
            default:
                return "Stage_1-1";
        }
    }

    /// <summary>
    /// This loads the Resources asset at "Spawns/&lt;scene name&gt;". An asset of the wrong type
    /// fails at runtime when the cast is made.
    /// </summary>
    public static Spawner GetSpawnerDataForStageID(Stage stageID) {
        return (Spawner)Resources.Load("Spawns/" + GetSceneNameForStageID(stageID));
    }


	/// <summary>
	/// Fills a new six-entry array for the stage, indexed by the grade constants, and returns one
	/// entry. In every row the entries start at 0 and rise strictly, so the ranges tested in
	/// GetGradeForScore follow one another with no gap or overlap. Example: ID_01_04 with index B
	/// returns 2000.
	/// </summary>
	public static int GetGradeScoreForStageID(int gradeIndex, Stage stageID) {
		int[] grades = new int[6];
		switch(stageID) {
		case Stage.ID_Debug:
				grades[D]  = 0; 
				grades[C]  = 200; 
				grades[B]  = 400; 
				grades[Bx] = 500; 
				grades[A]  = 800; 
				grades[Ax] = 1000;
				break;
		case Stage.ID_01_01:
				grades[D]  = 0; 
				grades[C]  = 50; 
				grades[B]  = 100; 
				grades[Bx] = 250; 
				grades[A]  = 350; 
				grades[Ax] = 500;
				break;
		case Stage.ID_01_02:
				grades[D]  = 0; 
				grades[C]  = 50; 
				grades[B]  = 100; 
				grades[Bx] = 250; 
				grades[A]  = 350; 
				grades[Ax] = 500;
				break;
		case Stage.ID_01_03:
			grades[D]  = 0; 
			grades[C]  = 200; 
			grades[B]  = 400; 
			grades[Bx] = 500; 
			grades[A]  = 600; 
			grades[Ax] = 700;
			break;
		case Stage.ID_01_04:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 2000; 
			grades[Bx] = 4000; 
			grades[A]  = 5000; 
			grades[Ax] = 7000;
			break;
		case Stage.ID_01_05:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 2500; 
			grades[Bx] = 5000; 
			grades[A]  = 7000; 
			grades[Ax] = 7500;
			break;
		case Stage.ID_01_06:
			grades[D]  = 0; 
			grades[C]  = 200; 
			grades[B]  = 1000; 
			grades[Bx] = 5000; 
			grades[A]  = 8000; 
			grades[Ax] = 13000;
			break;
		case Stage.ID_01_07:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 4000; 
			grades[Bx] = 8000; 
			grades[A]  = 12000; 
			grades[Ax] = 16000;
			break;
		case Stage.ID_01_08:
			grades[D]  = 0; 
			grades[C]  = 800; 
			grades[B]  = 4000; 
			grades[Bx] = 7000; 
			grades[A]  = 8000; 
			grades[Ax] = 10000;
			break;
		case Stage.ID_01_09:
			grades[D]  = 0; 
			grades[C]  = 800; 
			grades[B]  = 5000; 
			grades[Bx] = 10000; 
			grades[A]  = 16000; 
			grades[Ax] = 20000;
			break;
		case Stage.ID_01_10:
			grades[D]  = 0; 
			grades[C]  = 400; 
			grades[B]  = 1000; 
			grades[Bx] = 2000; 
			grades[A]  = 2500; 
			grades[Ax] = 4000;
			break;
		// The three tuff stages of a chapter share one row; chapter 1 tops out at 20000, chapters
		// 2 to 4 at 30000.
		case Stage.ID_01_11:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 6000; 
			grades[Bx] = 12000; 
			grades[A]  = 16000; 
			grades[Ax] = 20000;
			break;
		case Stage.ID_01_12:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 6000; 
			grades[Bx] = 12000; 
			grades[A]  = 16000; 
			grades[Ax] = 20000;
			break;
		case Stage.ID_01_13:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 6000; 
			grades[Bx] = 12000; 
			grades[A]  = 16000; 
			grades[Ax] = 20000;
			break;
		case Stage.ID_02_01:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 1000; 
			grades[Bx] = 2000; 
			grades[A]  = 9000; 
			grades[Ax] = 12000;
			break;
		case Stage.ID_02_02:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 5000; 
			grades[Bx] = 8000; 
			grades[A]  = 12000; 
			grades[Ax] = 16000;
			break;
		case Stage.ID_02_03:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 6000; 
			grades[Bx] = 12000; 
			grades[A]  = 15000; 
			grades[Ax] = 20000;
			break;
		case Stage.ID_02_04:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 3000; 
			grades[Bx] = 9000; 
			grades[A]  = 12000; 
			grades[Ax] = 16000;
			break;
		case Stage.ID_02_05:
			grades[D]  = 0; 
			grades[C]  = 2000; 
			grades[B]  = 5000; 
			grades[Bx] = 20000; 
			grades[A]  = 30000; 
			grades[Ax] = 35000;
			break;
		case Stage.ID_02_06:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 8000; 
			grades[Bx] = 10000; 
			grades[A]  = 13000; 
			grades[Ax] = 15000;
			break;
		case Stage.ID_02_07:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 8000; 
			grades[Bx] = 10000; 
			grades[A]  = 13000; 
			grades[Ax] = 16000;
			break;
		case Stage.ID_02_08:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 8000; 
			grades[Bx] = 10000; 
			grades[A]  = 13000; 
			grades[Ax] = 18000;
			break;
		case Stage.ID_02_09:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 8000; 
			grades[Bx] = 10000; 
			grades[A]  = 13000; 
			grades[Ax] = 18000;
			break;
		case Stage.ID_02_11:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 19000; 
			grades[Ax] = 30000;
			break;
		case Stage.ID_02_12:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 19000; 
			grades[Ax] = 30000;
			break;
		case Stage.ID_02_13:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 19000; 
			grades[Ax] = 30000;
			break;
			
		case Stage.ID_03_01:
			grades[D]  = 0; 
			grades[C]  = 2000; 
			grades[B]  = 4000; 
			grades[Bx] = 8000; 
			grades[A]  = 10000; 
			grades[Ax] = 15000;
			break;
		case Stage.ID_03_02:
			grades[D]  = 0; 
			grades[C]  = 2000; 
			grades[B]  = 4000; 
			grades[Bx] = 8000; 
			grades[A]  = 10000; 
			grades[Ax] = 15000;
			break;
		case Stage.ID_03_03:
			grades[D]  = 0; 
			grades[C]  = 2000; 
			grades[B]  = 4000; 
			grades[Bx] = 8000; 
			grades[A]  = 10000; 
			grades[Ax] = 15000;
			break;
		case Stage.ID_03_04:
			grades[D]  = 0; 
			grades[C]  = 3000; 
			grades[B]  = 7500; 
			grades[Bx] = 10000; 
			grades[A]  = 15000; 
			grades[Ax] = 20000;
			break;
		case Stage.ID_03_05:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 3000; 
			grades[Bx] = 5000; 
			grades[A]  = 9000; 
			grades[Ax] = 12000;
			break;
		case Stage.ID_03_06:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 3000; 
			grades[Bx] = 5000; 
			grades[A]  = 9000; 
			grades[Ax] = 12000;
			break;
		case Stage.ID_03_07:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 3000; 
			grades[Bx] = 5000; 
			grades[A]  = 9000; 
			grades[Ax] = 12000;
			break;
		case Stage.ID_03_08:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 3000; 
			grades[Bx] = 5000; 
			grades[A]  = 9000; 
			grades[Ax] = 12000;
			break;
		case Stage.ID_03_09:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 7500; 
			grades[Bx] = 10000; 
			grades[A]  = 20000; 
			grades[Ax] = 25000;
			break;
		case Stage.ID_03_10:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 2000; 
			grades[Bx] = 3000; 
			grades[A]  = 4000; 
			grades[Ax] = 5000;
			break;
		case Stage.ID_03_11:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 20000; 
			grades[Ax] = 30000;
			break;
		case Stage.ID_03_12:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 20000; 
			grades[Ax] = 30000;
			break;
		case Stage.ID_03_13:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 20000; 
			grades[Ax] = 30000;
			break;
			
		case Stage.ID_04_01:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 1000; 
			grades[Bx] = 5000; 
			grades[A]  = 8000; 
			grades[Ax] = 14000;
			break;
		case Stage.ID_04_02:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 5000; 
			grades[Bx] = 10000; 
			grades[A]  = 15000; 
			grades[Ax] = 20000;
			break;
			
		case Stage.ID_04_03:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 1000; 
			grades[Bx] = 4000; 
			grades[A]  = 5000; 
			grades[Ax] = 9000;
			break;
			
		case Stage.ID_04_04:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 1000; 
			grades[Bx] = 4000; 
			grades[A]  = 6000; 
			grades[Ax] = 10000;
			break;
			
		case Stage.ID_04_07:
			grades[D]  = 0; 
			grades[C]  = 500; 
			grades[B]  = 1000; 
			grades[Bx] = 3000; 
			grades[A]  = 4000; 
			grades[Ax] = 5000;
			break;
			
		case Stage.ID_04_08:
			grades[D]  = 0; 
			grades[C]  = 1000; 
			grades[B]  = 5000; 
			grades[Bx] = 8000; 
			grades[A]  = 10000; 
			grades[Ax] = 14000;
			break;
			
		case Stage.ID_04_10:
			grades[D]  = 0; 
			grades[C]  = 100; 
			grades[B]  = 2000; 
			grades[Bx] = 7000; 
			grades[A]  = 8000; 
			grades[Ax] = 9000;
			break;
			
		case Stage.ID_04_11:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 20000; 
			grades[Ax] = 30000;
			break;
		case Stage.ID_04_12:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 20000; 
			grades[Ax] = 30000;
			break;
		case Stage.ID_04_13:
			grades[D]  = 0; 
			grades[C]  = 4000; 
			grades[B]  = 9000; 
			grades[Bx] = 16000; 
			grades[A]  = 20000; 
			grades[Ax] = 30000;
			break;
		// ID_02_10, ID_04_05, ID_04_06 and ID_04_09 have no case above, so they take these
		// thresholds, as does any other value.
		default:
				grades[D]  = 0;
				grades[C]  = 500;
				grades[B]  = 1000;
				grades[Bx] = 4000;
				grades[A]  = 6000;
				grades[Ax] = 10000;
				break;
		}
		// gradeIndex is not range-checked; only 0 to 5 are valid, and anything else throws
		// IndexOutOfRangeException.
		return grades[gradeIndex];
	}
		
	/// <summary>
	/// Tests half-open ranges from D upward, so a score equal to a threshold gets the higher grade.
	/// Example for ID_01_01 (0, 50, 100, 250, 350, 500): 249 gives "B", 250 gives "B+", and 500 or
	/// more gives "A+". Each test calls GetGradeScoreForStageID again, up to eleven calls for one
	/// result.
	/// </summary>
	public static string GetGradeForScore(int score, Stage stageID) {
	    if (score >= GetGradeScoreForStageID(D, stageID) && score < GetGradeScoreForStageID(C, stageID)) {
			return "D";
		} else if (score >= GetGradeScoreForStageID(C, stageID) && score < GetGradeScoreForStageID(B, stageID)) {
			return "C";
		} else if (score >= GetGradeScoreForStageID(B, stageID) && score < GetGradeScoreForStageID(Bx, stageID)) {
			return "B";
		} else if (score >= GetGradeScoreForStageID(Bx, stageID) && score < GetGradeScoreForStageID(A, stageID)) {
			return "B+";
		} else if (score >= GetGradeScoreForStageID(A, stageID) && score < GetGradeScoreForStageID(Ax, stageID)) {
			return "A";
		} else if (score >= GetGradeScoreForStageID(Ax, stageID)) {
			return "A+";			
		} else {
			// Reached only by negative scores, because every row's D threshold is 0 and the A+
			// range has no upper bound.
			return "D";
		}
	}
	
	/// <summary>
	/// Expects the strings GetGradeForScore produces and maps D and C to 0, B to 10, B+ to 15, A to
	/// 20 and A+ to 30.
	/// </summary>
	public static int GetExtraCreditForGrade(string grade, Stage stageID) {
		// These two stages return 10 before the grade is read. On any other stage a null grade
		// throws NullReferenceException at the first Equals.
		if(stageID == Stage.ID_01_01 || stageID == Stage.ID_01_02) {
			return 10;
		}
		
		if(grade.Equals("D")) {
			return 0;
		}
		else if(grade.Equals("C")) {
			return 0;		
		}
		else if(grade.Equals("B")) {
			return 10;
		}
		else if(grade.Equals("B+")) {
			return 15;
		} 
		else if(grade.Equals("A")) {
			return 20;
		}
		else if(grade.Equals("A+")) {
			return 30;
		}
		
		// Reached by any string not matched above; Equals is case-sensitive, so "a+" lands here
		// and gets 0.
		return 0;
	}
	
	//TUFF LEVELS HERE
	public static bool StageIsTuff (Stage stageID) {
		// Only stages 11, 12 and 13 of chapters 1 to 4 count as tuff; StageUnlocked sends these to
		// the A+ count instead of a saved flag.
		if(stageID == Stage.ID_01_11
		|| stageID == Stage.ID_01_12
		|| stageID == Stage.ID_01_13) {
			return true;
		}
		else if(stageID == Stage.ID_02_11
		|| stageID == Stage.ID_02_12
		|| stageID == Stage.ID_02_13) {
			return true;
		}
		else if(stageID == Stage.ID_03_11
		|| stageID == Stage.ID_03_12
		|| stageID == Stage.ID_03_13) {
			return true;
		}
		else if(stageID == Stage.ID_04_11
		|| stageID == Stage.ID_04_12
		|| stageID == Stage.ID_04_13) {
			return true;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// The A+ total needed for each tuff stage is 12, 15 and 18 in chapter 1, rising by 10 per
	/// chapter up to 42, 45 and 48. Any other stage returns 0, which every total meets.
	/// </summary>
	public static int GetAplusNeededForUnlock (Stage stageID) {
		if(stageID == Stage.ID_01_11) {
			return 12;
		}
		else if(stageID == Stage.ID_01_12) {
			return 15;
		}
		else if(stageID == Stage.ID_01_13) {
			return 18;
		}
		
		else if(stageID == Stage.ID_02_11) {
			return 22;
		}
		else if(stageID == Stage.ID_02_12) {
			return 25;
		}
		else if(stageID == Stage.ID_02_13) {
			return 28;
		}
		
		else if(stageID == Stage.ID_03_11) {
			return 32;
		}
		else if(stageID == Stage.ID_03_12) {
			return 35;
		}
		else if(stageID == Stage.ID_03_13) {
			return 38;
		}
		
		else if(stageID == Stage.ID_04_11) {
			return 42;
		}
		else if(stageID == Stage.ID_04_12) {
			return 45;
		}
		else if(stageID == Stage.ID_04_13) {
			return 48;
		}
		else {
			return 0;
		}
	}
	
	/// <summary>
	/// Reaching the requirement exactly is enough. Example: with 15 A+ grades, ID_01_12 (needs 15)
	/// is open but ID_01_13 (needs 18) is not. Each call recounts every stage through
	/// GetTotalAPlus.
	/// </summary>
	public static Boolean StageAplusUnlocked (Stage stageID) {
		if(StageData.GetTotalAPlus() >= GetAplusNeededForUnlock(stageID)) {
			return true;
		}
		else {
			return false;
		}
	}
	
	
	public static Boolean StageUnlocked (Stage stageID) {
		// Checked first, so ID_01_01 stays open even after ResetData has zeroed its flag.
		if(stageID == Stage.ID_01_01) {
			return true;
		}
		if (StageIsTuff(stageID)) {
			return StageAplusUnlocked(stageID);
		}
		// Only a stored value of exactly 1 unlocks a stage. Because the key uses the enum member
		// name, renaming a member makes it read a different save entry.
		return SaveUtility.GetInt("STAGE_" + stageID.ToString() + "_UNLOCKED") == 1;
	}
	
	/// <summary>
	/// A chapter is open when its first stage's saved flag is 1, read directly rather than through
	/// StageUnlocked. Chapter 1 is always open, and any number outside 1 to 4 returns false.
	/// </summary>
	public static Boolean ChapterUnlocked(int chapterNumber) {
		if(chapterNumber == 1) {
			return true;
		}
		else if(chapterNumber == 2) {
			return SaveUtility.GetInt("STAGE_" + Stage.ID_02_01.ToString () + "_UNLOCKED") == 1;
		}
		else if(chapterNumber == 3) {
			return SaveUtility.GetInt("STAGE_" + Stage.ID_03_01.ToString () + "_UNLOCKED") == 1;
		}
		else if(chapterNumber == 4) {
			return SaveUtility.GetInt("STAGE_" + Stage.ID_04_01.ToString () + "_UNLOCKED") == 1;
		}
		else {
			return false;
		}
	}
	
	/// <summary>
	/// Grades the saved best score of every Stage value, including ID_Debug, locked stages, and
	/// stages such as ID_02_10 that use the default thresholds.
	/// </summary>
	public static int GetTotalAPlus () {
		int totalA = 0;
		for(int realStageIndex = 0; realStageIndex < Enum.GetValues(typeof(Stage)).Length; realStageIndex++) {
			// Casting the loop index reaches every member only while the enum's values run from 0
			// with no gaps.
			Stage stageID = (Stage)realStageIndex;
			int score = SaveUtility.GetInt("GAME_BEST_SCORE_" + stageID.ToString ());
			String grade = GetGradeForScore(score, stageID);
			if(grade.Equals("A+")) {
				totalA++;
			}
		}
		return totalA;
	}
	
	
	/// <summary>
	/// Starts at the chapter's ID_0N_01 value, or at chapter 1 for any unknown number, and checks
	/// 13 consecutive values. The result is therefore correct only while each chapter's stages stay
	/// contiguous and in that order in the enum.
	/// </summary>
	public static int GetTotalAPlusForChapter (int chapterNumber) {
		int startStageIndex = (int)Stage.ID_01_01;
		int startStageIndexChapter2 = (int)Stage.ID_02_01;
		int startStageIndexChapter3 = (int)Stage.ID_03_01;
		int startStageIndexChapter4 = (int)Stage.ID_04_01;
		
		int currentStageIndex;
		if(chapterNumber == 1) {
			currentStageIndex = startStageIndex;
		}
		else if(chapterNumber == 2) {
			currentStageIndex = startStageIndexChapter2;
		}
		else if(chapterNumber == 3) {
			currentStageIndex = startStageIndexChapter3;
		}
		else if(chapterNumber == 4) {
			currentStageIndex = startStageIndexChapter4;
		}
		else {
			currentStageIndex = startStageIndex;
		}

		int totalA = 0;
		for(int stageIndex = 0; stageIndex < STAGES_PER_CHAPTER; stageIndex++) {
			// An index past the last member still casts, giving an unnamed value whose ToString is
			// its digits.
			Stage stageID = (Stage)(currentStageIndex + stageIndex);
			// Locked stages add nothing even if a score is saved. Each of the three tuff stages
			// checked here triggers a full GetTotalAPlus scan through StageUnlocked.
			if(StageData.StageUnlocked(stageID)) {
				int score = SaveUtility.GetInt("GAME_BEST_SCORE_" + stageID.ToString ());
				String grade = GetGradeForScore(score, stageID);
				if(grade.Equals("A+")) {
					totalA++;
				}
			}
		}
		return totalA;
	}
	
	/// <summary>
	/// Sums the saved best scores of the chapter's unlocked stages over the same 13 consecutive
	/// values as GetTotalAPlusForChapter, with the same fallback to chapter 1 for an unknown
	/// number.
	/// </summary>
	public static int GetTotalPointsForChapter (int chapterNumber) {
		int total = 0;
		int startStageIndex = (int)Stage.ID_01_01;
		int startStageIndexChapter2 = (int)Stage.ID_02_01;
		int startStageIndexChapter3 = (int)Stage.ID_03_01;
		int startStageIndexChapter4 = (int)Stage.ID_04_01;
		
		int currentStageIndex;
		if(chapterNumber == 1) {
			currentStageIndex = startStageIndex;
		}
		else if(chapterNumber == 2) {
			currentStageIndex = startStageIndexChapter2;
		}
		else if(chapterNumber == 3) {
			currentStageIndex = startStageIndexChapter3;
		}
		else if(chapterNumber == 4) {
			currentStageIndex = startStageIndexChapter4;
		}
		else {
			currentStageIndex = startStageIndex;
		}

		for(int stageIndex = 0; stageIndex < STAGES_PER_CHAPTER; stageIndex++) {
			Stage stageID = (Stage)(currentStageIndex + stageIndex);
			if(StageData.StageUnlocked(stageID)) {
				int score = SaveUtility.GetInt("GAME_BEST_SCORE_" + stageID.ToString ());
				total += score;
			}
		}
		return total;
	}
	
	/// <summary>
	/// Writes 0 to the best score and unlock flag of every Stage value, using the same
	/// index-to-enum cast as GetTotalAPlus, then calls Player.Save once after the loop. A score of
	/// 0 is below every row's A+ threshold, so the A+ total drops to 0 and all tuff stages lock
	/// again. Every other stage except ID_01_01 reads as locked until its flag is set to 1.
	/// </summary>
	public static void ResetData() {
		for(int realStageIndex = 0; realStageIndex < Enum.GetValues(typeof(Stage)).Length; realStageIndex++) {
			Stage stageID = (Stage)realStageIndex;
			SaveUtility.SetInt("GAME_BEST_SCORE_" + stageID.ToString (), 0, false);
			SaveUtility.SetInt("STAGE_" + stageID.ToString () + "_UNLOCKED", 0, false);
		}
		Player.Save();
	}
}
