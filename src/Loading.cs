using UnityEngine;

/// <summary>
/// What the next scene load is for: the stage's display name and its spawn data.
/// </summary>
public class Loading
{
	public static string stage = string.Empty;

	/// <summary>
	/// Read (and cleared) by the next SpawnerManager; null means the stage's own spawn data.
	/// </summary>
	public static Spawner spawnerAsset;

	public static void LoadLevel(string name)
	{
		Application.LoadLevel(name);
	}
}
