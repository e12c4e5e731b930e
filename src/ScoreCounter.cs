/*
 * Counts the stage's score and pickles on the instance Awake registers; each add refreshes its
 * text only when that text is assigned, and PickleMeter reads the pickle total in its Start.
 */
using UnityEngine;
using TMPro;

/// <summary>
/// The stage's score and collected pickles, shown on the in-game counters when they are set.
/// </summary>
public class ScoreCounter : MonoBehaviour
{
	public TextMeshPro scoreText;
	public TextMeshPro picklesText;

	private int score;
	private int pickles;

	private static ScoreCounter _instance;

	public static ScoreCounter instance
	{
		get { return _instance; }
	}

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		// Only the registered object clears the static, so a counter registered later keeps its
		// reference.
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	public int GetScore()
	{
		return score;
	}

	public int GetPickles()
	{
		return pickles;
	}

	public void AddScore(int amount)
	{
		score += amount;
		if (scoreText != null)
		{
			scoreText.text = score.ToString();
		}
	}

	public void AddPickles(int amount)
	{
		pickles += amount;
		if (picklesText != null)
		{
			picklesText.text = pickles.ToString();
		}
	}
}
