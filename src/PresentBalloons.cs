using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// A present carried in by balloons for one pickle level reached. Tapping it opens it: the player
/// gets the sticker of the level finished to reach it, one unopened present is used up and the
/// results screen's continue button comes back.
/// </summary>
public class PresentBalloons : MonoBehaviour
{
	/// <summary>
	/// The level reached (1 = the first level finished); set right after it is made.
	/// </summary>
	public int pickleLevel;

	public tk2dUIItem presentButton;
	public TextMeshPro levelText;

	/// <summary>
	/// Hidden until the present opens; then shows "sticker_&lt;id&gt;".
	/// </summary>
	public tk2dSprite stickerSprite;

	private bool opened;

	private void Start()
	{
		levelText.text = pickleLevel.ToString();
		presentButton.OnClick += Open;
	}

	private void OnDestroy()
	{
		presentButton.OnClick -= Open;
	}

	private void Open()
	{
		if (opened)
		{
			return;
		}
		opened = true;

		List<PickleLevelData> levels = DataManager.instance.pickleLevel.levels;
		int stickerId = levels[Mathf.Clamp(pickleLevel - 1, 0, levels.Count - 1)].stickerId;
		StickerData sticker = DataManager.instance.stickerDatabase.stickers.Find(s => s.id == stickerId);
		if (sticker != null)
		{
			Player.instance.CollectSticker(sticker);
			stickerSprite.SetSprite("sticker_" + sticker.id);
			stickerSprite.gameObject.SetActive(true);
		}
		SaveUtility.SetInt("GAME_UNOPENED_PRESENTS", Mathf.Max(0, SaveUtility.GetInt("GAME_UNOPENED_PRESENTS") - 1));
		presentButton.gameObject.SetActive(false);
		ResultScreen.instance.ShowContinueButton();
	}
}
