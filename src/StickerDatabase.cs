using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every sticker the player can collect (Resources/Data/StickerDatabase).
/// </summary>
public class StickerDatabase : ScriptableObject
{
	public List<StickerData> stickers = new List<StickerData>();
}

[Serializable]
public class StickerData
{
	public int id;

	/// <summary>
	/// How many copies make a full set of this sticker.
	/// </summary>
	public int amount = 1;
}
