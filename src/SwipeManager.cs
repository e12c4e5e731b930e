using UnityEngine;

/// <summary>
/// The stage's swipe input object; the results screen switches it off.
/// </summary>
public class SwipeManager : MonoBehaviour
{
	private static SwipeManager _instance;

	public static SwipeManager instance
	{
		get { return _instance; }
	}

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
}
