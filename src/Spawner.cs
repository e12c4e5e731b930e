using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stage's spawn data, loaded from Resources/Spawns/&lt;scene name&gt;.
/// </summary>
public class Spawner : ScriptableObject
{
	/// <summary>
	/// Board cells (column, row) that get no path node.
	/// </summary>
	public List<Vector2> invalidSpots = new List<Vector2>();
}
