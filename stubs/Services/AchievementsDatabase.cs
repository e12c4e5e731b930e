// Stand-in for the platform achievements: remembers the ids unlocked.
using System.Collections.Generic;
using UnityEngine;

public static class AchievementsDatabase
{
	private static readonly HashSet<string> _unlocked = new HashSet<string>();

	/// <summary>
	/// Nothing reaches a platform service in this stub; the id is only remembered and logged the
	/// first time.
	/// </summary>
	public static void UnlockAchievementId(string id)
	{
		if (_unlocked.Add(id))
		{
			Debug.Log("Achievement unlocked: " + id);
		}
	}

	public static bool IsUnlocked(string id) { return _unlocked.Contains(id); }

	internal static void Clear() { _unlocked.Clear(); }
}
