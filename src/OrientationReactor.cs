using UnityEngine;

/// <summary>
/// Base for components that follow the screen orientation. Subclasses keep Awake and OnDestroy
/// for themselves; the subscription lives in OnEnable and OnDisable.
/// </summary>
public abstract class OrientationReactor : MonoBehaviour
{
	protected virtual void OnEnable()
	{
		ScreenOrientationManager.instance.OrientationChanged += OnOrientationChanged;
		HandleOrientationChanged(ScreenOrientationManager.instance.curOrientation, false);
	}

	protected virtual void OnDisable()
	{
		if (ScreenOrientationManager.instance != null)
		{
			ScreenOrientationManager.instance.OrientationChanged -= OnOrientationChanged;
		}
	}

	private void OnOrientationChanged(DeviceOrientation orientation)
	{
		HandleOrientationChanged(orientation);
	}

	protected abstract void HandleOrientationChanged(DeviceOrientation orientation, bool animate = true);
}
