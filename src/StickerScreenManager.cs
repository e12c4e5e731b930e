using UnityEngine;
using TMPro;

/// <summary>
/// The sticker book: one count text per sticker of the database, in database order.
/// </summary>
public class StickerScreenManager : MonoBehaviour
{
	/// <summary>
	/// Cleared when the collection changes; the book then rebuilds its counts on the next Update.
	/// </summary>
	public bool setupStickers;

	public TextMeshPro[] stickerCountTexts;

	private static StickerScreenManager _instance;

	public static StickerScreenManager instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	private void Update()
	{
		if (!setupStickers)
		{
			SetupStickers();
		}
	}

	private void SetupStickers()
	{
		StickerDatabase database = DataManager.instance.stickerDatabase;
		for (int i = 0; i < stickerCountTexts.Length && i < database.stickers.Count; i++)
		{
			StickerData data = database.stickers[i];
			int count = Player.instance.collectedStickers.FindAll(id => id == data.id).Count;
			stickerCountTexts[i].text = count + "/" + data.amount;
		}
		setupStickers = true;
	}
}
