using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Puzzle-mode bookkeeping: the states still busy, the board loops used this move, and the
/// dotted lines drawn from the selected girl.
/// </summary>
public class PuzzleModeController : MonoBehaviour
{
	/// <summary>
	/// States still running a move (a dash, a lunge, a thrown ball); empty when the board is idle.
	/// </summary>
	public static readonly List<State> nonIdleStates = new List<State>();

	public bool allowDottedLines = true;
	public GameObject dottedLines;
	public PPGirl selectedPPG;

	private static int _loopCount;
	private static PuzzleModeController _instance;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
			nonIdleStates.Clear();
		}
	}

	public static void AddNonIdleState(State state)
	{
		if (!nonIdleStates.Contains(state))
		{
			nonIdleStates.Add(state);
		}
	}

	public static void RemoveNonIdleState(State state)
	{
		nonIdleStates.Remove(state);
	}

	public static void ResetLoopCount()
	{
		_loopCount = 0;
	}

	/// <summary>
	/// Counts one trip around the board edge, if GameSettings.maxLoops leaves one.
	/// </summary>
	public static bool UseLoop()
	{
		if (_loopCount >= GameSettings.instance.maxLoops)
		{
			return false;
		}
		_loopCount++;
		return true;
	}

	public bool ShowingDottedLines()
	{
		return dottedLines != null && dottedLines.activeSelf;
	}

	public void HideDottedLines()
	{
		if (dottedLines != null)
		{
			dottedLines.SetActive(false);
		}
	}

	public void ShowDottedLinesOnSelectedPPG()
	{
		if (allowDottedLines && dottedLines != null && selectedPPG != null)
		{
			dottedLines.transform.position = selectedPPG.transform.position;
			dottedLines.SetActive(true);
		}
	}

	public static PuzzleModeController instance
	{
		get { return _instance; }
	}
}
