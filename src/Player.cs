using System.Collections.Generic;

/// <summary>
/// The player's collection, read from the save when first used. Saved as PLAYER_STICKERS (the count)
/// and PLAYER_STICKER_&lt;i&gt; (the id of each collected sticker, in order).
/// </summary>
public class Player
{
	public List<int> collectedStickers = new List<int>();

	private static Player _instance;

	public static Player instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new Player();
				int count = SaveUtility.GetInt("PLAYER_STICKERS");
				for (int i = 0; i < count; i++)
				{
					_instance.collectedStickers.Add(SaveUtility.GetInt("PLAYER_STICKER_" + i));
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// Writes the stickers, then saves everything.
	/// </summary>
	public static void Save()
	{
		List<int> stickers = instance.collectedStickers;
		SaveUtility.SetInt("PLAYER_STICKERS", stickers.Count, false);
		for (int i = 0; i < stickers.Count; i++)
		{
			SaveUtility.SetInt("PLAYER_STICKER_" + i, stickers[i], false);
		}
		SaveUtility.Save();
	}

	public void ClearCollectedStickers()
	{
		collectedStickers.Clear();
	}

	public void CollectSticker(StickerData sticker)
	{
		collectedStickers.Add(sticker.id);
	}
}
