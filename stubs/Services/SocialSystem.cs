// Stand-in for the platform leaderboards: remembers the best score reported to each board.
using System.Collections.Generic;
using UnityEngine;

public static class SocialSystem
{
	private static readonly Dictionary<string, int> _best = new Dictionary<string, int>();

	public static void ReportScore(string board, int score)
	{
		Debug.Log("Leaderboard " + board + ": " + score);
		if (!_best.ContainsKey(board) || score > _best[board])
		{
			_best[board] = score;
		}
	}

	public static int BestScore(string board)
	{
		int score;
		return _best.TryGetValue(board, out score) ? score : 0;
	}

	internal static void Clear() { _best.Clear(); }
}
