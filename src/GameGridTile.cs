/*
 * Holds a grid tile's sprite, its danger and darkened flags, and a tint color that is pushed to
 * the sprite only when the value actually changes.
 */
using UnityEngine;

public class GameGridTile : MonoBehaviour
{
	public tk2dSprite sprite;

	public bool isDangerous = false;

	public bool isDarkened = false;

	private GameGridTileOrientationReactor _orientationReactor;

	[SerializeField]
	private Color _color;

	public GameGridTileOrientationReactor orientationReactor
	{
		get
		{
			if (_orientationReactor == null)
			{
				_orientationReactor = GetComponent<GameGridTileOrientationReactor>();
			}
			return _orientationReactor;
		}
	}

	public Color color
	{
		get { return _color; }
		set
		{
			// Skips redundant sprite updates when the same color is assigned again.
			if (value == _color)
			{
				return;
			}
			_color = value;
			sprite.color = value;
		}
	}
}
