using UnityEngine;

/// <summary>
/// The chapter select screen: the current chapter's 13 stage buttons, each with a lock shown while
/// its stage is locked.
/// </summary>
public class ChapterSelectController : MonoBehaviour
{
	/// <summary>
	/// 1 to 4.
	/// </summary>
	public int currentChapter = 1;

	/// <summary>
	/// The chapter's stage buttons in stage order, and the lock object drawn over each.
	/// </summary>
	public tk2dUIItem[] stageButtons;
	public GameObject[] stageLocks;

	private const int STAGES_PER_CHAPTER = 13;

	private static ChapterSelectController _instance;

	public static ChapterSelectController instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void Start()
	{
		UpdateStageButtonsForCurrentChapter();
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	public void UpdateStageButtonsForCurrentChapter()
	{
		int first = (int)Stage.ID_01_01 + (currentChapter - 1) * STAGES_PER_CHAPTER;
		for (int i = 0; i < STAGES_PER_CHAPTER; i++)
		{
			bool unlocked = StageData.StageUnlocked((Stage)(first + i));
			if (i < stageButtons.Length)
			{
				stageButtons[i].enabled = unlocked;
			}
			if (i < stageLocks.Length)
			{
				stageLocks[i].SetActive(!unlocked);
			}
		}
	}
}
