/*
 * A debug tk2d button whose click changes save data or a setting, depending on the Type chosen in
 * the inspector. It can unlock every stage with A+ best scores and reload the scene, lock every
 * stage but the first, collect every sticker at its full amount, or toggle swipe-dash crits. The
 * click handler is attached in OnEnable and removed in OnDisable, so it only fires while the
 * component is enabled.
 */
using UnityEngine;

public class DebugButton : MonoBehaviour {

	//===============================================================================
	// Nested types
	//===============================================================================

	public enum Type {
		UnlockStages, LockStages, UnlockAllStickers, AllowSwipeDashCrit
	}

	//===============================================================================
	// Properties
	//===============================================================================

	public Type type;

	void Awake () {
			Destroy(gameObject);
	}

	void OnEnable () {
		// Requires a tk2dUIItem on the same GameObject; OnDisable removes the same handler so
		// repeated enable cycles don't stack subscriptions.
		GetComponent<tk2dUIItem>().OnClick += HandleOnClick;
	}

	void OnDisable () {
		GetComponent<tk2dUIItem>().OnClick -= HandleOnClick;
	}

	void HandleOnClick() {
		if (type == Type.UnlockStages) {
			//unlock all stages, make all stars 100%

			for (int i=0; i<System.Enum.GetValues (typeof(Stage)).Length; i++) {
				Stage stage_ = (Stage)i;
				SaveUtility.SetInt ("STAGE_" + stage_.ToString () + "_UNLOCKED", 1, false);
				// Best score is set to the A+ score for each stage, so every stage shows full stars.
				SaveUtility.SetInt ("GAME_BEST_SCORE_" + stage_.ToString (), StageData.GetGradeScoreForStageID (StageData.Ax, stage_));

			}

			ChapterSelectController.instance.UpdateStageButtonsForCurrentChapter ();
			
			SaveUtility.Save ();
			
			// Reloads the current scene once the new values are saved.
			Application.LoadLevel (Application.loadedLevel);
		}
		if (type == Type.LockStages) {

			for (int i=0; i<System.Enum.GetValues (typeof(Stage)).Length; i++) {
				Stage stage_ = (Stage)i;
				// Stage ID_01_01 always stays unlocked, and best scores are left untouched.
				if (stage_ != Stage.ID_01_01) {
					SaveUtility.SetInt ("STAGE_" + stage_.ToString () + "_UNLOCKED", 0, false);
				}
			}
			ChapterSelectController.instance.UpdateStageButtonsForCurrentChapter ();

			SaveUtility.Save ();
		}
		if (type == Type.UnlockAllStickers) {
			// Collection is cleared first so the sticker counts come only from the loop below.
			Player.instance.ClearCollectedStickers();
			
			StickerDatabase database = DataManager.instance.stickerDatabase;
			StickerScreenManager.instance.setupStickers = false;
			
			for (int i=0; i<database.stickers.Count; i++) {
				StickerData data = database.stickers[i];
				for (int j=0; j<data.amount; j++) {
					Player.instance.CollectSticker(data);
				}
			}
			
			Player.Save();
		}
		if (type == Type.AllowSwipeDashCrit) {
			if (GameSettings.instance.swipeDashCrit) {
				GameSettings.instance.swipeDashCrit = false;
				// Off shows the label at 25% opacity; on restores full white.
				GetComponent<TMPro.TextMeshPro> ().color = new Color(1,1,1,0.25f);
			} else {
				GameSettings.instance.swipeDashCrit = true;
				GetComponent<TMPro.TextMeshPro> ().color = Color.white;
			}
		}
	}
	
}
