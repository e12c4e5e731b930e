using UnityEngine;
using System;

/// <summary>
/// The orientation the game is shown in. It follows the DeviceOrientationManager's portrait and
/// landscape readings; while locked it only reports them through LockedOrientationCheck
/// (required orientation, device reading), and unlocking applies the latest reading.
/// </summary>
public class ScreenOrientationManager : MonoBehaviour
{
	public event Action<DeviceOrientation> OrientationChanged;
	public event Action<DeviceOrientation, DeviceOrientation> LockedOrientationCheck;

	private DeviceOrientation _curOrientation = DeviceOrientation.Portrait;
	private DeviceOrientation _prevOrientation = DeviceOrientation.Portrait;
	private DeviceOrientation _latestReading = DeviceOrientation.Portrait;
	private bool _lockOrientation = false;
	private DeviceOrientationManager _deviceManager;

	private static ScreenOrientationManager _instance;

	private void Awake()
	{
		if (_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		_instance = this;
		DontDestroyOnLoad(gameObject);
		if (DeviceOrientationManager.instance == null)
		{
			DeviceOrientationManager.Init();
		}
		_deviceManager = DeviceOrientationManager.instance;
		_deviceManager.OrientationChanged += HandleDeviceOrientationChanged;
	}

	private void OnDestroy()
	{
		if (_deviceManager != null)
		{
			_deviceManager.OrientationChanged -= HandleDeviceOrientationChanged;
		}
		if (_instance != null && _instance == this)
		{
			_instance = null;
		}
	}

	private void HandleDeviceOrientationChanged(DeviceOrientation orientation)
	{
		// Face up, face down and unknown say nothing about how the screen is held.
		if (!IsPortrait(orientation) && !IsLandscape(orientation))
		{
			return;
		}
		_latestReading = orientation;
		if (_lockOrientation)
		{
			if (LockedOrientationCheck != null)
			{
				LockedOrientationCheck(_curOrientation, orientation);
			}
		}
		else
		{
			SetOrientation(orientation);
		}
	}

	private void SetOrientation(DeviceOrientation orientation)
	{
		if (orientation == _curOrientation)
		{
			return;
		}
		_prevOrientation = _curOrientation;
		_curOrientation = orientation;
		if (OrientationChanged != null)
		{
			OrientationChanged(_curOrientation);
		}
	}

	/// <summary>
	/// True when orientation and curOrientation are both portrait or both landscape.
	/// </summary>
	public bool IsAspectEqual(DeviceOrientation orientation)
	{
		return (IsPortrait(orientation) && IsPortrait(_curOrientation)) || (IsLandscape(orientation) && IsLandscape(_curOrientation));
	}

	private static bool IsPortrait(DeviceOrientation orientation)
	{
		return orientation == DeviceOrientation.Portrait || orientation == DeviceOrientation.PortraitUpsideDown;
	}

	private static bool IsLandscape(DeviceOrientation orientation)
	{
		return orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight;
	}

	public DeviceOrientation curOrientation
	{
		get { return _curOrientation; }
	}

	public DeviceOrientation prevOrientation
	{
		get { return _prevOrientation; }
	}

	public bool lockOrientation
	{
		get { return _lockOrientation; }
		set
		{
			_lockOrientation = value;
			if (!value)
			{
				SetOrientation(_latestReading);
			}
		}
	}

	public static ScreenOrientationManager instance
	{
		get { return _instance; }
	}
}
