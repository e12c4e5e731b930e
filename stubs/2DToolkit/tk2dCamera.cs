// Stand-in for 2D Toolkit's camera: a marker component, nothing is rendered here.
using UnityEngine;

public class tk2dCamera : MonoBehaviour { }
