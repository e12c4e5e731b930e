using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the enemies know of the girls on the board.
/// </summary>
public class EnemyAIManager : MonoBehaviour
{
	public List<PPGirl> girls = new List<PPGirl>();

	private static EnemyAIManager _instance;

	private void Awake()
	{
		_instance = this;
	}

	private void OnDestroy()
	{
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	/// <summary>
	/// The transform of the living girl nearest to from, or null when none is alive.
	/// </summary>
	public Transform FindNearestPPGTo(Transform from)
	{
		Transform nearest = null;
		float nearestDistance = float.MaxValue;
		foreach (PPGirl girl in girls)
		{
			if (!girl || girl.isDead)
			{
				continue;
			}
			float distance = Vector3.Distance(girl.transform.position, from.position);
			if (distance < nearestDistance)
			{
				nearest = girl.transform;
				nearestDistance = distance;
			}
		}
		return nearest;
	}

	public static EnemyAIManager instance
	{
		get { return _instance; }
	}
}
