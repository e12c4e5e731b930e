using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// The Everything Nice meter: fills from 0 to max while it is allowed to fill.
/// </summary>
public class EverythingNiceBar : MonoBehaviour
{
	public float max = 100f;

	public GameObject bar;

	/// <summary>
	/// Its local x scale shows the fill, from 0 (empty) to 1 (full).
	/// </summary>
	public tk2dSprite fillSprite;

	/// <summary>
	/// Pickups on the board that fill the bar; removed when the stage ends.
	/// </summary>
	public List<GameObject> everythingNiceItems = new List<GameObject>();

	private float currentEN;
	private bool allowedToFill = true;

	private static EverythingNiceBar _instance;

	public static EverythingNiceBar instance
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

	/// <summary>
	/// Clamped to 0..max; it does not rise while the bar is not allowed to fill.
	/// </summary>
	public float CurrentEN
	{
		get { return currentEN; }
		set
		{
			if (value > currentEN && !allowedToFill)
			{
				return;
			}
			currentEN = Mathf.Clamp(value, 0f, max);
		}
	}

	public void ShowBar(bool animate = true)
	{
		bar.SetActive(true);
		UpdateBarFill();
		if (animate)
		{
			bar.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0f), 0.4f, 6, 1f);
		}
	}

	public void HideBar()
	{
		bar.SetActive(false);
	}

	public void UpdateBarFill()
	{
		Vector3 scale = fillSprite.transform.localScale;
		scale.x = max > 0f ? currentEN / max : 0f;
		fillSprite.transform.localScale = scale;
	}

	public void RemoveEverythingNiceItems()
	{
		foreach (GameObject item in everythingNiceItems)
		{
			if (item != null)
			{
				Destroy(item);
			}
		}
		everythingNiceItems.Clear();
	}

	public void SetAllowedToFill(bool allowed)
	{
		allowedToFill = allowed;
	}
}
