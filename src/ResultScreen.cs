/*
 * Runs the end-of-stage results screen and decides where the player goes next. Assigning the
 * static instance starts InitAsyncLoad, which loads the background and pickle meter, hooks the
 * next button to ContinuePressed and calls Setup to read the score, grade and saved progress,
 * unlock the next stage and fill the texts. Play then runs StartResults, which waits for the stage
 * end, swaps the music, animates the mayor, starts ScoreCountUp and flies the extra-credit pickles
 * into the meter. Each button press opens one pending present, or moves on to the upgrade screen
 * or next scene. The goingToNextLevel flag lets only the first of PlayDisable or
 * GoToNextLevelRoutine load a scene.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class ResultScreen : MonoBehaviour
{
    
    public Animator animator;
    public TextMeshPro stageNumberText;
    public TextMeshPro scoreText;
    public TextMeshPro bestText;
    public TextMeshPro extraCreditText;
    public TextMeshPro aplusGoalText;
    public TextMeshPro aplusGoalAPlusText;
    public AudioClip resultsMusic;
    public GameObject extraCreditGRP;
    public GameObject perfectText;
    public GameObject mayorGroup;
    public GameObject nextButtonGroup;

    [HideInInspector]
    public GameObject resultScreenBackground;
    public GameObject mayorPrefab;
    public GameObject nextButtonPrefab;

    public Transform pickleMeterTrans;
    public Transform pickleMeterPresentTrans;
    public Transform pickleMeterPresentAmountTrans;

    public Transform presentBalloonsParent;

    public TransformOrientationReactor middleCenterOR;
    public TransformOrientationReactor pickleMeterOR;

    /// <summary>
    /// Captured once in Setup. ScoreCountUp animates the score text from 0 up to this value.
    /// </summary>
    private int score;
    /// <summary>
    /// Saved pickle meter level minus the number of unopened presents, floored at 0. PresentReveal
    /// adds presentsRevealedCount to it to get each balloon's level.
    /// </summary>
    private int startingPickleLevel;
    private int extraCreditPickles;
    /// <summary>
    /// Both the extra-credit tween's completion and ContinuePressed can add the pickles. Whichever
    /// runs first sets this flag, so the credit is added exactly once.
    /// </summary>
    private bool hasAddedExtraPickles = false;
    /// <summary>
    /// Builds the animator state names, such as "ResultScreen_B+_enable", and picks the mayor's
    /// reaction. "C" and "D" count as failing everywhere in this class.
    /// </summary>
    private string gradeString = "D";
    private Stage stageID = Stage.ID_01_01;

    /// <summary>
    /// Punch-scaled copy of the whole extra-credit group. It is destroyed or hidden before leaving
    /// the screen, and the original group is reactivated.
    /// </summary>
    private GameObject dupeExtraCreditGRP;
    private GameObject dupeExtraCredit;
    /// <summary>
    /// Shared guard for PlayDisable and GoToNextLevelRoutine. Once set, any later call exits before
    /// loading a scene.
    /// </summary>
    private bool goingToNextLevel;

    private GameObject presentReveal;
    /// <summary>
    /// Set on the first handled press of the next button. Only ShowContinueButton clears it, so
    /// presses in between are ignored.
    /// </summary>
    private bool pressed;

    private int presentsRevealedCount;

    /// <summary>
    /// Marks that at least one present was opened. This makes the player data save once, when the
    /// last present is gone.
    /// </summary>
    private bool presentsHaveBeenOpened;

    private static ResultScreen _instance;

    /// <summary>
    /// The setter does more than store the value: it immediately starts InitAsyncLoad on the new
    /// object. It therefore needs a non-null value. OnDestroy clears the backing field directly
    /// instead.
    /// </summary>
    public static ResultScreen instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
            _instance.StartCoroutine(_instance.InitAsyncLoad());
        }
    }

    /// <summary>
    /// Needs SpawnerManager.stageID, ScoreCounter and DataManager to already reflect the finished
    /// stage. It writes progress to the save (unlock, best score) before anything is shown.
    /// </summary>
    public void Setup()
    {
        // Turns off swipe input while the results screen is up.
        SwipeManager.instance.gameObject.SetActive(false);
        stageID = SpawnerManager.stageID;
        stageNumberText.text = StageData.GetNameForStageID(stageID);
        score = ScoreCounter.instance.GetScore();
        gradeString = StageData.GetGradeForScore(score, stageID);
        startingPickleLevel = SaveUtility.GetInt("GAME_PICKLEMETER_LEVEL");
        int bestScore = SaveUtility.GetInt("GAME_BEST_SCORE_" + stageID.ToString());

        // Unlock the stage
        Stage nextStageID = StageData.GetNextLevelStageIDForID(stageID);
        // The next stage is unlocked whatever grade was earned.
        SaveUtility.SetInt("STAGE_" + nextStageID.ToString() + "_UNLOCKED", 1, true);
        SaveUtility.Save();

        // Achievements are granted when the stage just unlocked is ID_02_01, ID_03_01 or ID_04_01.
        if (nextStageID.Equals(Stage.ID_02_01))
        {
            AchievementsDatabase.UnlockAchievementId("PPG_FOODFIGHT");
        }
        if (nextStageID.Equals(Stage.ID_03_01))
        {
            AchievementsDatabase.UnlockAchievementId("PPG_LOSTANDFOUND");
        }
        if (nextStageID.Equals(Stage.ID_04_01))
        {
            AchievementsDatabase.UnlockAchievementId("PPG_SCIENCERULES");
        }

        // Update the best score if the new score is better
        if (score > bestScore)
        {
            // From here bestScore is the value shown as BEST, so a new record is displayed
            // immediately.
            bestScore = score;
            SaveUtility.SetInt("GAME_BEST_SCORE_" + stageID.ToString(), bestScore, true);
        }

        // Do social reporting
        int chapterNumber = StageData.GetChapterNumberForStageID(stageID);

        // Posts the chapter's total points to that chapter's leaderboard. Chapter numbers outside
        // 1 to 4 report nothing.
        if (chapterNumber == 1)
        {
            SocialSystem.ReportScore("PPG_LDB_TOWNSVILLETOTALPOINTS", StageData.GetTotalPointsForChapter(1));
        }
        else if (chapterNumber == 2)
        {
            SocialSystem.ReportScore("PPG_LDB_CAFETERIATOTALPOINTS", StageData.GetTotalPointsForChapter(2));
        }
        else if (chapterNumber == 3)
        {
            SocialSystem.ReportScore("PPG_LDB_MONSTERISLANDTOTALPOINTS", StageData.GetTotalPointsForChapter(3));
        }
        else if (chapterNumber == 4)
        {
            SocialSystem.ReportScore("PPG_LDB_LABORATORYTOTALPOINTS", StageData.GetTotalPointsForChapter(4));
        }

        // Unlock the super tuff achievement
        if (StageData.StageAplusUnlocked(Stage.ID_01_11))
        {
            AchievementsDatabase.UnlockAchievementId("PPG_SUPERTUFF");
        }

        // Starts at zero because ScoreCountUp fills in the real value during the animation.
        scoreText.text = "0";
        bestText.text = Language.Get("BEST", "MENUS,GUI") + " " + bestScore.ToString();
        extraCreditPickles = StageData.GetExtraCreditForGrade(gradeString, stageID);
        Debug.Log(stageID.ToString() + " startingPickleLevel " + startingPickleLevel);
        // Before the sticker tutorial has played on stage 1-3, the grade-based extra credit is
        // replaced. Example at level 0 with levels[0].amount 20, saved amount 8, 5 pickles this
        // stage and levels[1].amount 30: max(0, 20-8-5) + 30 + 5 = 42 pickles.
        if (stageID == Stage.ID_01_03 && SaveUtility.GetInt("GAME_PLAYED_STICKER_TUTORIAL") == 0)
        {
            int amount = SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT");
            if (startingPickleLevel < 3)
            {
                PickleLevel pickleLevel = DataManager.instance.pickleLevel;

                int numPickles = ScoreCounter.instance.GetPickles();
                if (startingPickleLevel == 0)
                {
                    extraCreditPickles = Mathf.Max(0, pickleLevel.levels[0].amount - amount - numPickles);
                    extraCreditPickles += pickleLevel.levels[1].amount + 5;
                }
                if (startingPickleLevel == 1)
                {
                    extraCreditPickles = pickleLevel.levels[1].amount - amount - numPickles + 5;
                }
                if (startingPickleLevel >= 2 && SaveUtility.GetInt("GAME_PLAYED_STICKER_TUTORIAL") == 0)
                {
                    extraCreditPickles = 5;
                }
            }
        }

        // Example: saved level 4 with 2 unopened presents gives a base of 2. The first reveal then
        // uses level 3, because presentsRevealedCount is incremented before PresentReveal starts.
        startingPickleLevel = Mathf.Max(0, startingPickleLevel - SaveUtility.GetInt("GAME_UNOPENED_PRESENTS"));
        extraCreditText.text = "+" + extraCreditPickles.ToString();
        // The parent object carries its own TextMeshPro that shows the same "+N" string.
        extraCreditText.transform.parent.GetComponent<TextMeshPro>().text =  extraCreditText.text;

        // Shows the score needed for the StageData.Ax grade as the goal.
        aplusGoalText.text = Language.Get("GOAL", "MENUS,GUI") + " " + StageData.GetGradeScoreForStageID(StageData.Ax, stageID).ToString();
        aplusGoalAPlusText.gameObject.SetActive(true);
        // An A+ hides the goal group and shows the localized PERFECT label in its place.
        if (gradeString.Equals("A+"))
        {
            aplusGoalText.transform.parent.gameObject.SetActive(false);
            perfectText.SetActive(true);
            perfectText.GetComponent<TextMeshPro>().text = Language.Get("PERFECT", "MENUS,GUI");
        }

        // Failing grades hide the fill, amount, text and pickle sprite and keep "try again". Every
        // other grade hides "try again". StartResults checks the grade again before flying the
        // credit.
        if (gradeString.Equals("C") || gradeString.Equals("D"))
        {
            extraCreditGRP.transform.FindChild("extraCredit_backing_fill").gameObject.SetActive(false);
            extraCreditGRP.transform.FindChild("extraCredit_amount_GRP").gameObject.SetActive(false);
            extraCreditGRP.transform.FindChild("extraCreditTextMeshPro").gameObject.SetActive(false);
            extraCreditText.transform.parent.parent.FindChild("little_Pickle_sprite").gameObject.SetActive(false);
        }
        else
        {
            extraCreditGRP.transform.FindChild("tryAgainTextMeshPro").gameObject.SetActive(false);
        }

        // Binds the three corner and center anchors to the UI camera so they lay out against it.
        transform.FindChild("ResultScreen_spice_GRP/Anchor (UpperLeft)").GetComponent<tk2dCameraAnchor>().AnchorCamera = GameUI.instance.cameraUnity;
        transform.FindChild("ResultScreen_spice_GRP/Anchor (MiddleCenter)").GetComponent<tk2dCameraAnchor>().AnchorCamera = GameUI.instance.cameraUnity;
        transform.FindChild("ResultScreen_spice_GRP/Anchor (LowerRight)").GetComponent<tk2dCameraAnchor>().AnchorCamera = GameUI.instance.cameraUnity;
    }

    /// <summary>
    /// Setup and InitAsyncLoad must have finished first. StartResults uses gradeString and
    /// PickleMeter.instance, which only exist after they complete.
    /// </summary>
    public void Play()
    {
        StartCoroutine("StartResults");
    }

    IEnumerator StartResults()
    {
        // Nothing on the results screen appears until the spawner's stage-end routine has fully
        // finished.
        yield return SpawnerManager.instance.StartCoroutine(SpawnerManager.instance.StartStageEnd());

        resultScreenBackground.SetActive(true);

        // Stop the gameplay music
        MusicOrientationReactor.instance.FadeOutAll();
        // Keeps the music reactor from switching tracks on orientation changes while the results
        // music plays.
        MusicOrientationReactor.instance.preventOrientationChanges = true;

        // Play the results music
        GFAudioManager.instance.PlayClip(resultsMusic, "results_music", 1.0f, true, 0.75f, 0, GFAudioManager.MUSIC_GROUP);

        // Unlock the screen orientation
        ScreenOrientationManager.instance.lockOrientation = false;

        GameController.instance.cameraHolder.SetActive(false);

        // Revert to locked orientation
        pickleMeterOR.enabled = false;
        // The scale is reset because the pickle meter's reactor is disabled and will no longer
        // adjust it.
        pickleMeterOR.transform.localScale = Vector3.one;
        middleCenterOR.enabled = true;

        // Moves the meter to its results-screen spot, using the PickleMeter instance created at
        // the end of InitAsyncLoad.
        PickleMeter.instance.gameObject.transform.localPosition = pickleMeterTrans.localPosition;

        // wait a frame so camera has time to get results screen texture
        yield return new WaitForEndOfFrame();

        // Fade in the white flash
        tk2dSprite whiteSprite = GameUI.instance.whiteOverlay.GetComponent<tk2dSprite>();
        Color finalColor = new Color(1, 1, 1, 0);
        // The white overlay fades from its current color to transparent over 0.8 s, starting after
        // about one frame.
        DOTween.To(() => whiteSprite.color, x => whiteSprite.color = x, finalColor, 0.8f).SetDelay(0.016f);

        // Resumes halfway through the fade, so the results animation starts while the flash is
        // still clearing.
        yield return new WaitForSeconds(0.4f);

        animator.gameObject.SetActive(true);
        animator.Play("ResultScreen_" + gradeString + "_enable");
        mayorGroup.SetActive(true);
        
        // Slides the mayor to its results position over 1.5 s.
        mayorPrefab.transform.DOLocalMove(new Vector3(326, 245, 0), 1.5f).SetEase(Ease.OutSine);

        // Random.Range with integers excludes the upper bound, so this picks intro clips 1 to 8.
        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_resultsintro_mayor" + UnityEngine.Random.Range(1, 9).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);

        // ScoreCountUp runs alongside this routine and takes about 0.2 + 1.6 + 1.75 = 3.55 s. It
        // is finished well before the 5.2 s wait ends.
        StartCoroutine("ScoreCountUp");

        yield return new WaitForSeconds(5.2f);
        nextButtonGroup.SetActive(true);

        // Only passing grades get the flying-credit sequence. A copy of the "+N" label lifts 60
        // units toward the camera, blinks, and then flies into the pickle meter.
        if (extraCreditGRP.activeSelf && !gradeString.Equals("C") && !gradeString.Equals("D"))
        {
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_extracredit", GFAudioManager.SFX_GROUP, string.Empty, 1f);
            dupeExtraCredit = Instantiate(extraCreditText.transform.parent.gameObject);
            dupeExtraCredit.transform.position = extraCreditText.transform.parent.position;
            TextMeshPro extraCreditWhiteText = dupeExtraCredit.transform.GetChild(0).GetComponentInChildren<TextMeshPro>();
            dupeExtraCredit.transform.DOMove(dupeExtraCredit.transform.position + new Vector3(0, 60, -100), 0.33f);

            yield return new WaitForSeconds(0.2f);

            // The alpha alternates 0,1,0,... for i = 0 to 8, holding each value for two frames.
            // The label ends invisible, since 8 % 2 is 0.
            for (int i = 0; i < 9; i++)
            {
                extraCreditWhiteText.color = new Color(1, 1, 1, i % 2);
                yield return new WaitForEndOfFrame();
                yield return new WaitForEndOfFrame();
            }

            yield return new WaitForSeconds(0.1f);

            // On arrival the pickles are added unless ContinuePressed already added them. The
            // original group is then swapped for a punch-scaled copy and restored when the punch
            // ends.
            dupeExtraCredit.transform.DOMove(PickleMeter.instance.transform.position + new Vector3(0, 0, -100), 0.5f).SetDelay(0.1f).SetEase(Ease.OutSine).OnComplete(delegate ()
            {
                PickleMeter.instance.ActivateExplodeParticles();
                if (!hasAddedExtraPickles)
                {
                    hasAddedExtraPickles = true;
                    PickleMeter.instance.AddPickles(extraCreditPickles, true);
                }
                dupeExtraCreditGRP = Instantiate(extraCreditText.transform.parent.parent.gameObject);
                extraCreditText.transform.parent.parent.gameObject.SetActive(false);
                // The copy is created without a parent, so setting its local scale to the
                // original's world scale makes it match on screen.
                dupeExtraCreditGRP.transform.localScale = extraCreditText.transform.parent.parent.lossyScale;
                dupeExtraCreditGRP.transform.position = extraCreditText.transform.parent.parent.position + new Vector3(0, 0, -10);
                dupeExtraCreditGRP.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 1f), 0.8f, 10, 3f).OnComplete(delegate ()
                {
                    dupeExtraCreditGRP.SetActive(false);
                    extraCreditText.transform.parent.parent.gameObject.SetActive(true);
                    GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_nextbuttonappear", GFAudioManager.SFX_GROUP, string.Empty, 1f);
                    if (gradeString.Equals("A+"))
                    {
                        mayorPrefab.GetComponent<Mayor>().DisableExcited();
                    }
                    else
                    {
                        mayorPrefab.GetComponent<Mayor>().DisableClap();
                    }
                });
                dupeExtraCredit.SetActive(false);
            });
        }
        else
        {
            // Failing grades, or an inactive extra-credit group, skip the fly-in. For failing
            // grades the mayor's sad pose is ended after 2 s.
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_nextbuttonappear", GFAudioManager.SFX_GROUP, string.Empty, 1f);
            if (gradeString.Equals("D") || gradeString.Equals("C"))
            {
                yield return new WaitForSeconds(2);
                mayorPrefab.GetComponent<Mayor>().DisableSad();
            }
        }
    }

    /// <summary>
    /// Any grade string not listed falls through to the same red used for C and D.
    /// </summary>
    public static Color GradeColor(string grade)
    {
        switch (grade)
        {
            case "A+":
                return new Color(1f, 1f, 0f, 1f);
            case "A":
                return new Color(0.5f, 1f, 0f, 1f);
            case "B+":
                return new Color(0.25f, 1f, 0.25f, 1f);
            case "B":
                return new Color(0f, 1f, 0f, 1f);
            case "C":
                return new Color(1f, 0f, 0f, 1f);
            case "D":
                return new Color(1f, 0f, 0f, 1f);
        }
        return new Color(1f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Unlisted grades return pure red, not the darker red outline used for C and D.
    /// </summary>
    public static Color GradeOutlineColor(string grade)
    {
        switch (grade)
        {
            case "A+":
                return new Color(0.9843137f, 0.34117648f, 0.5058824f, 1f);
            case "A":
                return new Color(0.08627451f, 0.46666667f, 0.19215687f, 1f);
            case "B+":
                return new Color(0.08627451f, 0.46666667f, 0.19215687f, 1f);
            case "B":
                return new Color(0.08627451f, 0.46666667f, 0.19215687f, 1f);
            case "C":
                return new Color(0.4509804f, 0f, 0.003921569f, 1f);
            case "D":
                return new Color(0.4509804f, 0f, 0.003921569f, 1f);
        }
        return new Color(1f, 0f, 0f, 1f);
    }

    /// <summary>
    /// The score rises in proportion to elapsed time. The per-frame step is target × deltaTime ÷
    /// 1.6. Example: 8000 points at 60 fps gives about 83.3 per frame, so the target is reached in
    /// about 96 frames.
    /// </summary>
    IEnumerator ScoreCountUp()
    {
        yield return new WaitForSeconds(0.2f);

        int target = score;
        float targetTime = 1.6f;
        float current = 0;
        float countUpPerFrame = target / (targetTime / Time.deltaTime);
        float startTime = Time.timeSinceLevelLoad;

        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_countuploop", GFAudioManager.SFX_GROUP, string.Empty, 1f);

        // The loop stops at whichever comes first, the target or 1.6 s. A score of 0 never enters
        // the loop and only waits out the timer.
        while (current < target && Time.timeSinceLevelLoad - startTime < targetTime)
        {
            countUpPerFrame = target / (targetTime / Time.deltaTime);
            current += countUpPerFrame;
            // The text color follows the grade of the running value, so it changes as the count
            // crosses each grade threshold.
            scoreText.faceColor = GradeColor(StageData.GetGradeForScore((int)current, stageID));
            scoreText.text = ((int)current).ToString();
            yield return new WaitForEndOfFrame();
        }
        // Wait for the timer to finish
        while (Time.timeSinceLevelLoad - startTime < targetTime)
        {
            yield return new WaitForEndOfFrame();
        }

        // Snaps to the exact target because the float step can overshoot or stop short of it.
        scoreText.faceColor = GradeColor(StageData.GetGradeForScore(target, stageID));
        scoreText.text = target.ToString();

        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_countuploop_ender", GFAudioManager.SFX_GROUP, string.Empty, 1f);
        // The mayor's reaction comes 1.75 s after the count ends. It picks a clip from 1 to 5 for
        // an A+, and from 1 to 4 for the other two cases.
        yield return new WaitForSeconds(1.75f);

        if (gradeString.Equals("A+"))
        {
            mayorPrefab.GetComponent<Mayor>().PlayExcited();
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_perfectgrade", GFAudioManager.SFX_GROUP, string.Empty, 1f);
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_resultsgradegreat_mayor" + UnityEngine.Random.Range(1, 6).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);
        }
        else if (gradeString.Equals("D") || gradeString.Equals("C"))
        {
            mayorPrefab.GetComponent<Mayor>().PlaySad();
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_failinggrade", GFAudioManager.SFX_GROUP, string.Empty, 1f);
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_resultsgradebad_mayor" + UnityEngine.Random.Range(1, 5).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);
        }
        else 
        {
            mayorPrefab.GetComponent<Mayor>().PlayClap();
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_stageresults_passinggrade", GFAudioManager.SFX_GROUP, string.Empty, 1f);
            GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_resultsgradeok_mayor" + UnityEngine.Random.Range(1, 5).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);
        }

    }

    /// <summary>
    /// Fades to white over 0.2 s, then loads a scene. The last stage (ID_04_10) returns to the
    /// title, "tuff" stages return to chapter select, and any other stage loads the next one.
    /// </summary>
    IEnumerator PlayDisable()
    {
        if (goingToNextLevel)
        {
            yield break;
        }

        goingToNextLevel = true;

        animator.Play("ResultScreen_" + gradeString + "_disable");

        if (dupeExtraCreditGRP != null)
        {
            Destroy(dupeExtraCreditGRP);
        }
        // The original extra-credit group is reactivated because the tween sequence may have
        // hidden it while its copy was on screen.
        extraCreditText.transform.parent.parent.gameObject.SetActive(true);
        PickleMeter.instance.PlayDisable();

        // Fade white overlay
        GameUI.instance.whiteOverlay.transform.localPosition = new Vector3(0, 0, 1);
        GameUI.instance.whiteOverlay.layer = LayerMask.NameToLayer("UI");
        GameUI.instance.whiteOverlay.SetActive(true);
        GameUI.instance.whiteOverlay.GetComponent<Animation>().enabled = false;
        GameUI.instance.whiteOverlay.GetComponent<tk2dAnimationAdapter>().enabled = false;
        tk2dSprite whiteSprite = GameUI.instance.whiteOverlay.GetComponent<tk2dSprite>();
        whiteSprite.color = new Color(1f, 1f, 1f, 0f);
        // Starts fully transparent so the 0.2 s fade to white always runs its full range, matching
        // the wait below.
        DOTween.To(() => whiteSprite.color, x => whiteSprite.color = x, Color.white, 0.2f);
        yield return new WaitForSeconds(0.2f);

        if (SpawnerManager.stageID == Stage.ID_04_10)
        {
            TimerManager.ClearAllTimers();
            Loading.stage = string.Empty;
            Loading.LoadLevel("TitleScreen");
        }
        else if (StageData.StageIsTuff(SpawnerManager.stageID))
        {
            TimerManager.ClearAllTimers();
            // Go back to the chapter select
            Loading.stage = string.Empty;
            Loading.LoadLevel("ChapterSelect");
        }
        else
        {
            Stage nextStageID = StageData.GetNextLevelStageIDForID(SpawnerManager.stageID);
            Loading.spawnerAsset = StageData.GetSpawnerDataForStageID(nextStageID);
            Loading.stage = StageData.GetNameForStageID(nextStageID);
            Loading.LoadLevel(StageData.GetSceneNameForStageID(nextStageID));
            SpawnerManager.stageID = nextStageID;
        }
    }

    /// <summary>
    /// Plays the button sound and starts the overlay fade on every call. Only
    /// GoToNextLevelRoutine's guard stops a repeated scene load.
    /// </summary>
    public void GoToNextLevel(bool fromUpgradeScreen = false)
    {
        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_menu_standardbutton", GFAudioManager.SFX_GROUP, string.Empty, 1f);
        // Coming from the upgrade screen, the overlay is placed at -5000 minus GameUI's x. For
        // example, GameUI at x = 200 gives -5200.
        float xpos = (fromUpgradeScreen) ? -5000f - GameUI.instance.transform.position.x : 0f;
        if (fromUpgradeScreen)
        {
            // Disables the next button's click handling so the upgrade-screen path cannot trigger
            // it again.
            nextButtonPrefab.transform.FindChild("Anim_GRP/Anchor (LowerRight)/OrientationParent/nextButton_GRP/NextButton").gameObject.GetComponent<tk2dUIItem>().enabled = false;
        }
        GameUI.instance.whiteOverlay.transform.localPosition = new Vector3(xpos, 0, 1);
        GameUI.instance.whiteOverlay.layer = LayerMask.NameToLayer("UI");
        GameUI.instance.whiteOverlay.SetActive(true);
        GameUI.instance.whiteOverlay.GetComponent<Animation>().enabled = false;
        GameUI.instance.whiteOverlay.GetComponent<tk2dAnimationAdapter>().enabled = false;
        // Serves as both the fade duration and the wait before loading: 1 s from the upgrade
        // screen, 0.2 s otherwise.
        float delay = (fromUpgradeScreen) ? 1f : 0.2f;

        tk2dSprite whiteSprite = GameUI.instance.whiteOverlay.GetComponent<tk2dSprite>();
        whiteSprite.color = new Color(1f, 1f, 1f, 0f);
        DOTween.To(() => whiteSprite.color, x => whiteSprite.color = x, Color.white, delay);
        StartCoroutine(GoToNextLevelRoutine(delay));
    }

    IEnumerator GoToNextLevelRoutine(float delay)
    {
        if (goingToNextLevel)
        {
            yield break;
        }

        goingToNextLevel = true;

        yield return new WaitForSeconds(delay);

        GFAudioManager.instance.StopById("results_music");

        if (SpawnerManager.stageID == Stage.ID_04_10)
        {
            TimerManager.ClearAllTimers();
            Loading.stage = string.Empty;
            Loading.LoadLevel("TitleScreen");
        }
        else if (StageData.StageIsTuff(SpawnerManager.stageID))
        {
            TimerManager.ClearAllTimers();
            // Go back to the chapter select
            Loading.stage = string.Empty;
            Loading.LoadLevel("ChapterSelect");
        }
        else
        {
            Stage nextStageID = StageData.GetNextLevelStageIDForID(SpawnerManager.stageID);
            Loading.spawnerAsset = StageData.GetSpawnerDataForStageID(nextStageID);
            Loading.stage = StageData.GetNameForStageID(nextStageID);
            // stageID is static, so the updated value carries into the loaded scene, where Setup
            // reads it again.
            SpawnerManager.stageID = nextStageID;
            TimerManager.ClearAllTimers();
            Loading.LoadLevel(StageData.GetSceneNameForStageID(nextStageID));
        }
    }

    /// <summary>
    /// This is the only place that clears pressed. Until it runs after a press, ContinuePressed
    /// ignores further presses apart from destroying the current balloons.
    /// </summary>
    public void ShowContinueButton()
    {
        nextButtonPrefab.SetActive(true);
        pressed = false;
    }

    IEnumerator PresentReveal()
    {
        yield return new WaitForEndOfFrame();

        animator.Play("ResultScreen_" + gradeString + "_disable");

        yield return new WaitForEndOfFrame();

        // Waits until the disable animation is 95% complete before showing the balloons.
        while (animator.NormalizedTime() < 0.95f)
        {
            yield return new WaitForEndOfFrame();
        }

        if (dupeExtraCreditGRP != null)
        {
            Destroy(dupeExtraCreditGRP);
        }
        extraCreditText.transform.parent.parent.gameObject.SetActive(true);
        PickleMeter.instance.PlayDisable();

        GameObject balloons = Instantiate(Resources.Load("Prefabs/GUI/PresentBalloons") as GameObject);
        balloons.GetComponent<PresentBalloons>().pickleLevel = startingPickleLevel + presentsRevealedCount;
        // Assigning the parent keeps world position, so local scale and position are set
        // afterwards to place the balloons relative to presentBalloonsParent.
        balloons.transform.parent = presentBalloonsParent;
        balloons.transform.localScale = new Vector3(1.72f, 1.72f, 1);
        balloons.transform.localPosition = new Vector3(0, -250, 0);

        presentReveal = balloons;


        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_presentsintro_mayor" + UnityEngine.Random.Range(1, 5).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);
    }

    /// <summary>
    /// Subscribed to the next button in InitAsyncLoad. Any press first removes the current present
    /// balloons, even one that pressed makes it ignore.
    /// </summary>
    void ContinuePressed()
    {
        if (presentReveal != null)
        {
            Destroy(presentReveal);
        }

        if (!pressed)
        {
            pressed = true;

            nextButtonPrefab.SetActive(false);

            // Stages 1-1 and 1-2 skip presents and the upgrade screen. The mayor flies up 800
            // units and then GoToNextLevel runs.
            if (stageID == Stage.ID_01_01 || stageID == Stage.ID_01_02)
            {
                animator.Play("ResultScreen_" + gradeString + "_disable");

                PickleMeter.instance.PlayDisable();
                GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_resultsend_mayor" + UnityEngine.Random.Range(1, 8).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);
                mayorPrefab.transform.DOLocalMove(mayorPrefab.transform.localPosition + new Vector3(0f, 800, 0f), 1.2f).SetEase(Ease.InSine).OnComplete(delegate ()
                {
                    mayorPrefab.SetActive(false);
                    GoToNextLevel();
                });
            }
            else
            {
                if (dupeExtraCredit != null)
                {
                    dupeExtraCredit.SetActive(false);
                }
                if (dupeExtraCreditGRP != null)
                {
                    dupeExtraCreditGRP.SetActive(false);
                }
                // Adds the credit here if the fly-in tween has not finished yet, then skips the
                // meter's count-up so its final state is ready.
                if (!hasAddedExtraPickles)
                {
                    hasAddedExtraPickles = true;
                    PickleMeter.instance.AddPickles(extraCreditPickles, true);
                }

                PickleMeter.instance.SkipCountUp();

                // Each press while presents remain consumes one and reveals it. After the last
                // one, the next press saves the player once and opens the upgrade screen.
                if (PickleMeter.instance.totalPresents > 0)
                {
                    PickleMeter.instance.totalPresents--;
                    presentsRevealedCount++;
                    presentsHaveBeenOpened = true;
                    StartCoroutine("PresentReveal");
                }
                else
                {
                    if (presentsHaveBeenOpened)
                    {
                        presentsHaveBeenOpened = false;
                        Player.Save();
                    }
                    StartCoroutine("StartShowingUpgradeScreen");
                }
            }
        }
    }

    /// <summary>
    /// On stage 1-3, the first time only, the tutorial flag is saved before the mayor's dialogue.
    /// The dialogue is awaited here, before the upgrade screen loads.
    /// </summary>
    IEnumerator StartShowingUpgradeScreen()
    {
        // Show the sticker tutorial if this is the first sticker!
        bool showStickerTutorial = false;
        if (stageID == Stage.ID_01_03 && SaveUtility.GetInt("GAME_PLAYED_STICKER_TUTORIAL") == 0)
        {
            showStickerTutorial = true;
            SaveUtility.SetInt("GAME_PLAYED_STICKER_TUTORIAL", 1, true);
            
            // Play this dialogue now, and not when the upgrade screen opens!
            yield return StartCoroutine(DialogueSystem.Play("TUTORIAL_MAYOR_FIRSTSTICKER", GameUI.instance, GameUI.instance.gameObject.transform, 0f));
        }

        animator.Play("ResultScreen_" + gradeString + "_disable");

        if (dupeExtraCreditGRP != null)
        {
            Destroy(dupeExtraCreditGRP);
        }
        extraCreditText.transform.parent.parent.gameObject.SetActive(true);
        PickleMeter.instance.PlayDisable();

        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_vo_resultsend_mayor" + UnityEngine.Random.Range(1, 8).ToString(), GFAudioManager.SFX_GROUP, string.Empty, 1f);
        // The upgrade scene is loaded additively only after the mayor's 1 s exit. The grade is
        // handed over through UpgradeScreenManager's static field.
        mayorPrefab.transform.DOLocalMove(mayorPrefab.transform.localPosition + new Vector3(0f, 800, 0f), 1f).SetEase(Ease.InSine).OnComplete(delegate ()
        {
            GameUI.instance.TurnOffItemsForUpgrade();
            UpgradeScreenManager.gradeString = gradeString;
            Application.LoadLevelAdditiveAsync("UpgradeScreen");
            animator.gameObject.SetActive(false);
            if (showStickerTutorial)
            {
                Tutorial.instance.BeginStickerTutorial();
            }
            mayorPrefab.SetActive(false);
        });
    }

    void NextLevelPressed()
    {
        

    }

    /// <summary>
    /// Started by the instance setter. It uses _instance throughout, so it acts on whichever object
    /// was assigned.
    /// </summary>
    public IEnumerator InitAsyncLoad()
    {
        // Reset the results screen animator immediately
        _instance.animator.Play("ResultScreen_disabled", 0, 1.0f);

        // Load the results screen background
        ResourceRequest backgroundRequest = Resources.LoadAsync("Prefabs/GUI/ResultScreen_Background");
        yield return backgroundRequest;
        _instance.resultScreenBackground = Instantiate(backgroundRequest.asset as GameObject);
        // Stays hidden until StartResults activates it.
        _instance.resultScreenBackground.SetActive(false);

        // Disable the mayor and next button
        _instance.mayorGroup.SetActive(false);
        _instance.nextButtonGroup.SetActive(false);

        // Adds the handler once per load. Each extra run of InitAsyncLoad on the same object would
        // add ContinuePressed again.
        _instance.nextButtonPrefab.transform.FindChild("Anim_GRP/Anchor (LowerRight)/OrientationParent/nextButton_GRP/NextButton").gameObject.GetComponent<tk2dUIItem>().OnClick += _instance.ContinuePressed;

        // Setup runs between the two loads, so PickleMeter.instance is only set after Setup has
        // already run.
        _instance.Setup();

        // Load the pickle meter
        ResourceRequest pickleMeterRequest = Resources.LoadAsync("Prefabs/GUI/pickleMeter");
        yield return pickleMeterRequest;
        GameObject pickleMeter = Instantiate(pickleMeterRequest.asset as GameObject);
        PickleMeter.instance = pickleMeter.GetComponent<PickleMeter>();
    }

    private void OnDestroy()
    {
        // Clears the static only when this object is the current instance. Destroying an older
        // screen then cannot erase a newer one.
        if (_instance != null && _instance == this)
        {
            _instance = null;
        }
    }
}
