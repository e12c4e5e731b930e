// Stand-in for the Colorful image effects' Glitch: a camera effect the game only switches off.
using UnityEngine;

namespace Colorful
{
	public class Glitch : MonoBehaviour { }
}
