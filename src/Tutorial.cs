using UnityEngine;

/// <summary>
/// Tutorial banners shown through GameUI.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public const string STICKER_TUTORIAL_KEY = "TUTORIAL_STICKERS";

	private static Tutorial _instance;

	public static Tutorial instance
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

	/// <summary>
	/// Shows the sticker banner with its button (a tk2dUIItem), which hides it again.
	/// </summary>
	public void BeginStickerTutorial()
	{
		GameUI.instance.ShowTutorialBannerWithText(STICKER_TUTORIAL_KEY, true);
		tk2dUIItem button = GameUI.instance.tutorialBannerBtn.GetComponent<tk2dUIItem>();
		button.OnClick -= HideBanner;
		button.OnClick += HideBanner;
	}

	private void HideBanner()
	{
		GameUI.instance.tutorialBannerBtn.GetComponent<tk2dUIItem>().OnClick -= HideBanner;
		GameUI.instance.HideTutorialBanner();
	}
}
