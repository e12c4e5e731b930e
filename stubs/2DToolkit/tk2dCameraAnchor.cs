// Stand-in for 2D Toolkit's camera anchor: keeps the camera it anchors to.
using UnityEngine;

public class tk2dCameraAnchor : MonoBehaviour
{
	[SerializeField] private Camera _anchorCamera;

	public Camera AnchorCamera { get { return _anchorCamera; } set { _anchorCamera = value; } }
}
