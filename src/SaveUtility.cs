using UnityEngine;

/// <summary>
/// Saved game values, kept in PlayerPrefs.
/// </summary>
public static class SaveUtility
{
	public static int GetInt(string key)
	{
		return PlayerPrefs.GetInt(key);
	}

	/// <summary>
	/// Pass save false to batch several writes before one Save.
	/// </summary>
	public static void SetInt(string key, int value, bool save = true)
	{
		PlayerPrefs.SetInt(key, value);
		if (save)
		{
			Save();
		}
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
