/*
 * Drives the in-game overlay: the pause and game-over screens, tutorial banner, cinema bars,
 * ability and combo meters, rotate-device prompts, and the music and effects toggles. Most
 * visibility changes switch whole GameObject arrays on or off, picking single items out of
 * InGameItems by scene name. Mute states live in PlayerPrefs, with 1 for off and 0 for on. They
 * are applied to GFAudioManager groups and sent to musicStatusChanged listeners as a volume level.
 * GameModeManager events pick the pause button skin, and ScreenOrientationManager checks drive the
 * rotate prompts.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using System;
using TMPro;

// GameUI handles main UI animations and interactions

public class GameUI : MonoBehaviour
{
	// Singleton GameUI
	public static GameUI instance;

	public tk2dCamera cameraTk2d;

	public Camera cameraUnity { get; set; }

	public EverythingNiceBar enBar;

	// Groups of GameObjects
	public GameObject[] pausedItems, gameOverItems, gameWonHideItems, InGameItems, TapToUpgradeTurnOff;

	public GameObject musicGroup, sfxGroup, whiteOverlay, pickleCounter, arrowGUIPointer, rotateDeviceAction, rotateDevicePuzzle, counterTap, counterSwipe, counterTapOrSwipe, tutorialBanner, tutorialBannerBtn;

	public Animator tutorialBannerAnimator;

	public TextMeshPro tutorialBannerText, pausedStageText;

    public CinemaBars cinemaBarsTop, cinemaBarsBottom;

	public ProfessorHand profHand;

	public tk2dSprite pauseButtonSprite;

	public tk2dSlicedSprite pauseButtonBackingSprite;

	public GameObject progressBarHideGroup;

	public tk2dCameraAnchor middleCenterAnchor;

	private int flipMin = 3, flipMax = 6, flipCount = 0;

	public event Action<float> musicStatusChanged;

	// Disable some items while paused
	private List<GameObject> previousObjectsOn = new List<GameObject>();

	/// <summary>
	/// Set by the first retry or exit click, so further clicks are ignored while the scene loads.
	/// </summary>
	private bool loadingLevel = false;

	/// <summary>
	/// Dotted-line state saved by ShowCinemaBars and restored by HideCinemaBars.
	/// </summary>
	private bool dottedLinesPreviouslyShown;

	private bool dottedLinesPreviouslyLocked;

	private Coroutine tutorialBannerRoutine;

	private Vector3 tutorialTextOffset = Vector3.zero;

	private void Awake()
	{
		instance = this;
	}

	private void OnDestroy()
	{
		// Detaches the orientation handler and drops all music listeners, so nothing calls into
		// this destroyed component.
		if (ScreenOrientationManager.instance != null)
		{
			ScreenOrientationManager.instance.LockedOrientationCheck -= HandleLockedOrientationCheck;
		}
		musicStatusChanged = null;
		if (instance != null && instance == this)
		{
			instance = null;
		}
	}

	// Initialize UI
	private IEnumerator Start()
	{
		cameraUnity = GetComponent<Camera>();
		
		gameObject.GetComponent<Colorful.Glitch>().enabled = false;
		GameModeManager.instance.GameModeChanged += HandleGameModeChanged;
		ScreenOrientationManager.instance.LockedOrientationCheck += HandleLockedOrientationCheck;

		// Defers the audio setup to the end of the frame in which Start runs.
		yield return new WaitForEndOfFrame();

		// Set music button
		UpdateMusic(PlayerPrefs.GetInt("Game_Music_Off"));
		UpdateSfx(PlayerPrefs.GetInt("Game_Sfx_Off"));

		if (musicStatusChanged != null)
		{
			// A missing preference reads as 0, so music counts as on by default and listeners
			// receive 1.
			musicStatusChanged(PlayerPrefs.GetInt("Game_Music_Off") == 1 ? 0f : 1f);
		}

		// Puzzle mode uses the spice pause skin and Action mode the sugar skin;
		// HandleGameModeChanged repeats this choice on later switches.
		if (GameModeManager.instance.gameMode == GameMode.Puzzle)
		{
			pauseButtonSprite.SetSprite("gui_pause-button-spice");
			pauseButtonBackingSprite.SetSprite("gui_pause-backing-spice");
		}
		else
		{
			pauseButtonSprite.SetSprite("gui_pause-button-sugar");
			pauseButtonBackingSprite.SetSprite("gui_pause-backing-sugar");
		}

		pausedStageText.text = StageData.GetNameForStageID(SpawnerManager.stageID);
	}

	private void IncrementAndReportFlipData()
	{
		int i = SaveUtility.GetInt("GAME_TOTAL_FLIPS");
		i++;
		SaveUtility.SetInt("GAME_TOTAL_FLIPS", i);
		SocialSystem.ReportScore("PPG_LDB_FLIPS", i);
	}

	private void HandleGameModeChanged(GameMode newGameMode)
	{
		if (newGameMode == GameMode.Puzzle)
		{
			pauseButtonSprite.SetSprite("gui_pause-button-spice");
			pauseButtonBackingSprite.SetSprite("gui_pause-backing-spice");
		}
		else
		{
			pauseButtonSprite.SetSprite("gui_pause-button-sugar");
			pauseButtonBackingSprite.SetSprite("gui_pause-backing-sugar");
		}
	}

	/// <summary>
	/// orientation is the locked target and curOrientation is the device's actual one. A
	/// portrait/landscape mismatch shows the rotate prompt, and a match hides it. For example,
	/// target LandscapeLeft with device Portrait shows the prompt and returns. ShowRotateDevice is
	/// called without puzzleMode, so the action prompt is the one shown. Targets outside portrait
	/// and landscape change nothing.
	/// </summary>
	private void HandleLockedOrientationCheck(DeviceOrientation orientation, DeviceOrientation curOrientation)
	{
		if (orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight)
		{
			if (curOrientation == DeviceOrientation.Portrait || curOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				ShowRotateDevice(true);
				return;
			}
		}

		if (orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown)
		{
			if (curOrientation == DeviceOrientation.Portrait || curOrientation == DeviceOrientation.PortraitUpsideDown)
			{
				ShowRotateDevice(false);
			}
		}

		if (orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown)
		{
			if (curOrientation == DeviceOrientation.LandscapeLeft || curOrientation == DeviceOrientation.LandscapeRight)
			{
				ShowRotateDevice(true);
				return;
			}
		}

		if (orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight)
		{
			if (curOrientation == DeviceOrientation.LandscapeLeft || curOrientation == DeviceOrientation.LandscapeRight)
			{
				ShowRotateDevice(false);
			}
		}
	}

	private void Update()
	{
		// Keyboard shortcuts: key 0 sets the bar value to 100 and calls ShowBar(false), while key
		// 9 shows the bar and refreshes its fill.
		if (Input.GetKeyDown(KeyCode.Alpha0))
		{
			enBar.CurrentEN = 100;
			enBar.ShowBar(false);
		}

		if (Input.GetKeyDown(KeyCode.Alpha9))
		{
			enBar.ShowBar();
			enBar.UpdateBarFill();
		}
	}

	public void ShowPauseScreen(bool visible)
	{
		foreach (GameObject go in pausedItems)
		{
			go.SetActive(visible);
		}

		// The list is rebuilt only when pausing; on resume it is read but not cleared.
		if (visible)
			previousObjectsOn.Clear();

		foreach (GameObject go in InGameItems)
		{
			if (visible)
			{
				if (go.activeSelf)
					previousObjectsOn.Add(go);

				go.SetActive(!visible); // If paused, make everything else not visible
			}
			else
			{
				// Only items that were active at pause come back, so items that were already
				// hidden before pausing stay hidden.
				if (previousObjectsOn.Contains(go))
					go.SetActive(true);
			}
		}

		GFAudioManager.instance.SetGroupVolume(GFAudioManager.MUSIC_GROUP, visible ? 0.4f : 1f);

		if (musicStatusChanged != null)
		{
			int musicOff = PlayerPrefs.GetInt("Game_Music_Off");
			// Pausing lowers music to 0.4 and resuming restores 1, while muted music always
			// reports 0.
			musicStatusChanged(visible ? (musicOff == 1 ? 0f : 0.4f) : (musicOff == 1 ? 0f : 1f));
		}
	}

	public void TurnOffItemsForUpgrade(){
		foreach (GameObject go in TapToUpgradeTurnOff){
			go.SetActive(false);
		}
	}

	public void ShowGameOverItems(bool visible)
	{
		GameController.instance.gameOver = visible;

		foreach (GameObject go in gameOverItems)
		{
			go.SetActive(visible);
		}

		// Unlike pausing, game over hides or reveals every in-game item without remembering their
		// earlier state.
		foreach (GameObject go in InGameItems)
		{
			go.SetActive(!visible); // If game over, make everything else not visible
		}

		GFAudioManager.instance.SetGroupVolume(GFAudioManager.MUSIC_GROUP, visible ? 0.4f : 1f);

		if (musicStatusChanged != null)
		{
			int musicOff = PlayerPrefs.GetInt("Game_Music_Off");
			musicStatusChanged(visible ? (musicOff == 1 ? 0f : 0.4f) : (musicOff == 1 ? 0f : 1f));
		}

		if (EverythingNiceBar.instance != null)
		{
			EverythingNiceBar.instance.RemoveEverythingNiceItems();
			EverythingNiceBar.instance.HideBar();
			EverythingNiceBar.instance.SetAllowedToFill(false);
		}
	}

	public void DisplayInGameItems(bool visible)
	{
		foreach (GameObject go in InGameItems)
		{
			go.SetActive(visible);
		}
	}

	public void ShowAllInGameButComboMeter(bool show)
	{
		foreach (GameObject go in InGameItems)
		{
			// Matches items by GameObject name, so renaming these objects in the scene breaks this
			// lookup and the similar ones below.
			if (go.name != "ComboMeter")
			{
				go.SetActive(show);
			}
		}
	}

	public void ShowScoreMeter(bool show)
	{
		foreach (GameObject go in InGameItems)
		{
			if (go.name == "ScoreCounter")
			{
				go.SetActive(show);
			}
		}

	}
	public void ShowPauseButton(bool show)
	{
		foreach (GameObject go in InGameItems)
		{
			if (go.name == "PauseButtonGroup")
			{
				go.SetActive(show);
			}
		}

	}

	public void MoveGameWonHideItems()
	{
		for (int i = 0; i < gameWonHideItems.Length; i++)
		{
			// Copies the element into a local so each completion callback deactivates its own
			// item. The lambda would otherwise capture the shared loop index, which equals the
			// array length once the tweens finish.
			GameObject item = gameWonHideItems[i];

			// Raises each item 140 world units over one second, then deactivates it.
			gameWonHideItems[i].transform.DOMoveY(gameWonHideItems[i].transform.position.y + 140f, 1f)
				.OnComplete(() =>
				{
					item.SetActive(false);
				}
			);
		}
	}

	public void HideComboMeter()
	{
		foreach (GameObject go in InGameItems)
		{
			if (go.name == "ComboMeter")
			{
				go.SetActive(false);
			}
		}
	}

	public void ShowComboMeter()
	{
		foreach (GameObject go in InGameItems)
		{
			if (go.name == "ComboMeter")
			{
				go.SetActive(true);
			}
		}
	}

	public void HideAbilityBar()
	{
		for (int i = 0; i < InGameItems.Length; i++)
		{
			GameObject item = InGameItems[i];

			if (InGameItems[i].name == "AbilityBars")
			{
				// Slides the bar to local y 100 over half a second before deactivating it;
				// ShowAbilityBar reactivates it first and then slides it back to 0.
				InGameItems[i].transform.DOLocalMoveY(100f, 0.5f).SetEase(Ease.InQuad)
					.OnComplete(() =>
					{
						item.SetActive(false);
					}
				);
			}
		}
	}

	public void ShowAbilityBar()
	{
		for (int i = 0; i < InGameItems.Length; i++)
		{
			if (InGameItems[i].name == "AbilityBars")
			{
				InGameItems[i].SetActive(true);
				InGameItems[i].transform.DOLocalMoveY(0f, 0.5f).SetEase(Ease.OutQuad);
			}
		}
	}

	public void ShowCinemaBars(float t)
	{
		if(cinemaBarsTop)
			cinemaBarsTop.ShowCinemaBars(t);
		if(cinemaBarsBottom)
			cinemaBarsBottom.ShowCinemaBars(t);


		if(GameModeManager.instance.gameMode == GameMode.Puzzle)
		{
			// Saves whether the lines were showing and allowed, then blocks and hides them while
			// the bars are up.
			dottedLinesPreviouslyShown = PuzzleModeController.instance.ShowingDottedLines();
			dottedLinesPreviouslyLocked = PuzzleModeController.instance.allowDottedLines;

			PuzzleModeController.instance.allowDottedLines = false;
			PuzzleModeController.instance.HideDottedLines();
		}				

	}

    public void HideCinemaBars(float t, float delay = 0f)
	{
		if(cinemaBarsTop)
			cinemaBarsTop.HideCinemaBars(t, delay);
		if(cinemaBarsBottom)
			cinemaBarsBottom.HideCinemaBars(t, delay);

		if(GameModeManager.instance.gameMode == GameMode.Puzzle)
		{
			// Restores the permission saved by ShowCinemaBars; if ShowCinemaBars never ran, both
			// saved flags are still false.
			PuzzleModeController.instance.allowDottedLines = dottedLinesPreviouslyLocked;

			if(dottedLinesPreviouslyShown)
				PuzzleModeController.instance.ShowDottedLinesOnSelectedPPG();
		}		
	}

	public void ShowTutorialBannerWithText(string key, bool showButton = false, Vector3 offset = default(Vector3))
	{
		string text = Language.Get(key,"TUTORIALS");
		tutorialBanner.SetActive(true);
		// Cancels a pending hide by name, so it cannot deactivate the banner that is now being
		// shown.
		StopCoroutine("TutorialBannerOutroCheck");
		tutorialTextOffset = offset;
		if(showButton)
		{
			tutorialBannerBtn.SetActive(true);
		}
		else
		{
			tutorialBannerBtn.SetActive(false);
		}

		// Restarts the intro at once when the banner is neither entering nor looping, or is past
		// the halfway point of its outro. Otherwise the running intro or loop is first played out
		// through TutorialBannerOutroIntro. For example, in the loop state the text is swapped
		// only after the outro reaches 40 percent.
		if ((!tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_Intro") &&
		   !tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_Loop")) ||
		   (tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_outro") && tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 0.5f))
		{
			tutorialBanner.transform.localPosition = tutorialTextOffset;
			tutorialBannerText.text = text;
			tutorialBannerAnimator.Play("TutorialBanner_Intro", 0, 0f);
		}
		else
		{				
			// Only one swap runs at a time; a newer request replaces the pending text.
			if(tutorialBannerRoutine != null) StopCoroutine(tutorialBannerRoutine);
			tutorialBannerRoutine = StartCoroutine(TutorialBannerOutroIntro(text));			
		}		
	}

	public void HideTutorialBanner()
	{
		StopCoroutine("TutorialBannerOutroCheck");
		StartCoroutine("TutorialBannerOutroCheck");
	}
	private IEnumerator TutorialBannerOutroIntro(string text)
	{
		if(!tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_outro"))
		{
			tutorialBannerAnimator.Play("TutorialBanner_outro");

			// The animator reports the new state only after a frame, so without this wait the loop
			// below would see the old state and exit at once.
			yield return new WaitForEndOfFrame();

			while (tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_outro") && tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.4f)
			{
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			// The banner is already leaving, so this only waits for the running outro to reach 40
			// percent.
			while (tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_outro") && tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.4f)
			{
				yield return new WaitForEndOfFrame();
			}
		}


		tutorialBannerText.text = text;
		
		tutorialBanner.transform.localPosition = tutorialTextOffset;
		tutorialBannerAnimator.Play("TutorialBanner_Intro", 0, 0f);

		// Clearing the handle tells later calls that no swap is pending.
		tutorialBannerRoutine = null;
	}

	private IEnumerator TutorialBannerOutroCheck()
	{
		
		// Restarts the outro from its beginning, then deactivates the banner once it passes 40
		// percent or leaves the outro state.
		tutorialBannerAnimator.Play("TutorialBanner_outro", 0, 0f);

		yield return new WaitForEndOfFrame();

		while (tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).IsName("TutorialBanner_outro") && tutorialBannerAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 0.4f)
		{
			yield return new WaitForEndOfFrame();
		}

		tutorialBanner.SetActive(false);
	}

	public bool TutorialBannerPlayingLoop()
	{
		return tutorialBannerAnimator.IsName("TutorialBanner_Loop");
	}

	public void OnClickResume()
	{
		Pause.instance.Resume();
	}

	public void OnClickRetry()
	{
		if (loadingLevel) return;
		loadingLevel = true;

		// Time scale persists across scene loads, so it is reset to normal before reloading.
		Time.timeScale = 1f;

		TimerManager.ClearAllTimers();

		// Only these two stages mark the mech as retry-dirty; every other retry clears the flag.
		if(SpawnerManager.stageID == Stage.ID_01_10 || SpawnerManager.stageID == Stage.ID_03_10)
		{
			MojoMechActor.retryDirty = true;
		}

		else
		{
			MojoMechActor.retryDirty = false;
		}
		Loading.LoadLevel(Application.loadedLevelName);
	}

	public void OnClickExit()
	{
		if (loadingLevel) return;
		loadingLevel = true;

		Time.timeScale = 1f;

		TimerManager.ClearAllTimers();

		MojoMechActor.retryDirty = false;

		Loading.stage = string.Empty;

		Loading.LoadLevel("ChapterSelect");
	}

	public void OnClickMusic()
	{
		int musicOff = PlayerPrefs.GetInt("Game_Music_Off");

		// Toggles the stored flag between 1 (off) and 0 (on) and applies it. A missing key reads
		// as 0, so the first click turns music off.
		if (musicOff == 1)
		{
			PlayerPrefs.SetInt("Game_Music_Off", 0);
			UpdateMusic(0);
		}
		else
		{
			PlayerPrefs.SetInt("Game_Music_Off", 1);
			UpdateMusic(1);

		}
	}

	public void OnClickSfx()
	{
		int sfxOff = PlayerPrefs.GetInt("Game_Sfx_Off");

		if (sfxOff == 1)
		{
			PlayerPrefs.SetInt("Game_Sfx_Off", 0);
			UpdateSfx(0);
		}
		else
		{
			PlayerPrefs.SetInt("Game_Sfx_Off", 1);
			UpdateSfx(1);
		}
	}

	/// <summary>
	/// Hiding turns off both prompts. Showing enables exactly one: the puzzle prompt when
	/// puzzleMode is true, and the action prompt otherwise.
	/// </summary>
	public void ShowRotateDevice(bool show, bool puzzleMode = false)
	{
		if(!show)
		{
			rotateDeviceAction.SetActive(false);
			rotateDevicePuzzle.SetActive(false);
		}
		else
		{
			rotateDevicePuzzle.SetActive(puzzleMode);
			rotateDeviceAction.SetActive(!puzzleMode);
		}
	}

	private void UpdateMusic(int off)
	{
		// Tints every child of the group grey at 0.3 when off and white when on; each child needs
		// a tk2dBaseSprite component.
		foreach (Transform go in musicGroup.transform)
		{
			if (off == 0)
			{
				go.gameObject.GetComponent<tk2dBaseSprite>().color = Color.white;
			} 
			else 
			{
				go.gameObject.GetComponent<tk2dBaseSprite>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}
		}

		GFAudioManager.instance.MuteGroup(GFAudioManager.MUSIC_GROUP, off == 1);

		if (musicStatusChanged != null)
		{
			// Listeners receive 1 when music is on and 0 when it is off.
			musicStatusChanged(off == 1 ? 0f : 1f);
		}
	}

	private void UpdateSfx(int off)
	{
		foreach (Transform go in sfxGroup.transform)
		{
			if (off == 0)
			{
				go.gameObject.GetComponent<tk2dBaseSprite>().color = Color.white;
			} 
			else 
			{
				go.gameObject.GetComponent<tk2dBaseSprite>().color = new Color(0.3f, 0.3f, 0.3f, 1f);
			}    
		}
		GFAudioManager.instance.MuteGroup(GFAudioManager.SFX_GROUP, off == 1);
	}
}
