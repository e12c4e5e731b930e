/*
 * Overrides the orientation handler to copy one of two serialized rotation and scale pairs onto
 * the transform, picked by whether the orientation is landscape.
 */
using UnityEngine;

/// <summary>
/// Sets its transform's local rotation and scale for portrait or landscape.
/// </summary>
public class TransformOrientationReactor : OrientationReactor
{
	public Vector3 portraitRotation;
	public Vector3 landscapeRotation;
	public Vector3 portraitScale = Vector3.one;
	public Vector3 landscapeScale = Vector3.one;

	protected override void HandleOrientationChanged(DeviceOrientation orientation, bool animate = true)
	{
		// Every other value, face up, face down and unknown included, gets the portrait pair.
		bool landscape = orientation == DeviceOrientation.LandscapeLeft || orientation == DeviceOrientation.LandscapeRight;
		transform.localRotation = Quaternion.Euler(landscape ? landscapeRotation : portraitRotation);
		transform.localScale = landscape ? landscapeScale : portraitScale;
	}
}
