// Stand-in for 2D Toolkit's animation adapter: a component the game only switches off.
using UnityEngine;

public class tk2dAnimationAdapter : MonoBehaviour { }
