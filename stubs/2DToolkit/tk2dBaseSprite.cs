// Stand-in for 2D Toolkit's sprites: keeps the sprite name, colour and scale a renderer would draw.
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] private string _spriteName = "";
	[SerializeField] private Color _color = Color.white;
	[SerializeField] private Vector3 _scale = Vector3.one;

	public string spriteName { get { return _spriteName; } }
	public Color color { get { return _color; } set { _color = value; } }
	public Vector3 scale { get { return _scale; } set { _scale = value; } }

	public void SetSprite(string newSpriteName)
	{
		_spriteName = newSpriteName;
	}
}
