using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The pickle meter's levels (Resources/Data/PickleLevel). Each level needs its own amount of
/// pickles, counted from zero again after the previous level.
/// </summary>
public class PickleLevel : ScriptableObject
{
	public List<PickleLevelData> levels = new List<PickleLevelData>();
}

[Serializable]
public class PickleLevelData
{
	/// <summary>
	/// Pickles needed to finish this level.
	/// </summary>
	public int amount;

	/// <summary>
	/// The sticker in the present that finishing this level gives.
	/// </summary>
	public int stickerId;
}
