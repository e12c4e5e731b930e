using UnityEngine;
using System.Collections.Generic;
using TMPro;

/// <summary>
/// The results screen's pickle meter. The saved amount counts toward the current level's need; each
/// level reached gives a present. The display counts up to the saved values.
/// </summary>
public class PickleMeter : MonoBehaviour
{
	public static PickleMeter instance { get; set; }

	/// <summary>
	/// Presents earned and not yet revealed, starting with the ones left unopened before.
	/// </summary>
	public int totalPresents;

	[Tooltip("Pickles per second shown while counting up")]
	public float countUpSpeed = 40f;

	public TextMeshPro amountText;
	public TextMeshPro levelText;
	public TextMeshPro presentsText;

	/// <summary>
	/// Its local x scale shows how far the shown level is filled.
	/// </summary>
	public Transform fill;

	public Animator animator;
	public GameObject explodeParticles;

	private float shownAmount;
	private int shownLevel;

	private void Awake()
	{
		totalPresents = SaveUtility.GetInt("GAME_UNOPENED_PRESENTS");
		SkipCountUp();
	}

	/// <summary>
	/// Counts up this stage's collected pickles.
	/// </summary>
	private void Start()
	{
		if (ScoreCounter.instance != null)
		{
			AddPickles(ScoreCounter.instance.GetPickles(), true);
		}
	}

	private void Update()
	{
		int level = SaveUtility.GetInt("GAME_PICKLEMETER_LEVEL");
		int amount = SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT");
		if (shownLevel < level || (shownLevel == level && shownAmount < amount))
		{
			shownAmount += countUpSpeed * Time.deltaTime;
			int need = Need(shownLevel);
			if (shownLevel < level && shownAmount >= need)
			{
				shownAmount -= need;
				shownLevel++;
			}
			if (shownLevel == level && shownAmount > amount)
			{
				shownAmount = amount;
			}
		}
		UpdateDisplay();
	}

	public void AddPickles(int amount, bool animate)
	{
		List<PickleLevelData> levels = DataManager.instance.pickleLevel.levels;
		int total = SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT") + amount;
		int level = SaveUtility.GetInt("GAME_PICKLEMETER_LEVEL");
		int unopened = SaveUtility.GetInt("GAME_UNOPENED_PRESENTS");
		while (level < levels.Count && total >= levels[level].amount)
		{
			total -= levels[level].amount;
			level++;
			totalPresents++;
			unopened++;
		}
		SaveUtility.SetInt("GAME_PICKLEMETER_AMOUNT", total, false);
		SaveUtility.SetInt("GAME_PICKLEMETER_LEVEL", level, false);
		SaveUtility.SetInt("GAME_UNOPENED_PRESENTS", unopened);
		if (!animate)
		{
			SkipCountUp();
		}
	}

	/// <summary>
	/// Shows the saved values at once.
	/// </summary>
	public void SkipCountUp()
	{
		shownLevel = SaveUtility.GetInt("GAME_PICKLEMETER_LEVEL");
		shownAmount = SaveUtility.GetInt("GAME_PICKLEMETER_AMOUNT");
		UpdateDisplay();
	}

	public void PlayDisable()
	{
		animator.Play("PickleMeter_disable", 0, 0f);
	}

	public void ActivateExplodeParticles()
	{
		// Off and on again restarts a burst that is still showing.
		explodeParticles.SetActive(false);
		explodeParticles.SetActive(true);
	}

	/// <summary>
	/// Pickles the level needs; 0 past the last level.
	/// </summary>
	private int Need(int level)
	{
		List<PickleLevelData> levels = DataManager.instance.pickleLevel.levels;
		return level < levels.Count ? levels[level].amount : 0;
	}

	private void UpdateDisplay()
	{
		int need = Need(shownLevel);
		amountText.text = need > 0 ? (int)shownAmount + "/" + need : ((int)shownAmount).ToString();
		levelText.text = shownLevel.ToString();
		presentsText.text = totalPresents.ToString();
		Vector3 scale = fill.localScale;
		scale.x = need > 0 ? Mathf.Clamp01(shownAmount / need) : 1f;
		fill.localScale = scale;
	}
}
