using UnityEngine;

/// <summary>
/// Maps grid cells to world space. The origin is the top-left corner of cell (0, 0); columns grow
/// in +x and rows grow downward, so world y falls as the row rises.
/// </summary>
public class Grid2D
{
	private Vector3 _origin;
	private Vector2 _tileSize;

	public Grid2D(Vector3 origin, Vector2 tileSize)
	{
		_origin = origin;
		_tileSize = tileSize;
	}

	public float tileWidth
	{
		get { return _tileSize.x; }
	}

	public float tileHeight
	{
		get { return _tileSize.y; }
	}

	public Vector3 GridToWorldPosition(Point gridPosition)
	{
		return GridToWorldPosition(gridPosition.x, gridPosition.y);
	}

	/// <summary>
	/// The centre of the tile at column x, row y.
	/// </summary>
	public Vector3 GridToWorldPosition(int x, int y)
	{
		return new Vector3(_origin.x + (x + 0.5f) * tileWidth, _origin.y - (y + 0.5f) * tileHeight, _origin.z);
	}

	public Point WorldToGridPosition(Vector3 worldPosition)
	{
		return new Point(Mathf.FloorToInt((worldPosition.x - _origin.x) / tileWidth), Mathf.FloorToInt((_origin.y - worldPosition.y) / tileHeight));
	}

	/// <summary>
	/// One grid step (-1, 0 or 1 per axis) along a world offset. Components under half a tile
	/// count as 0; world up is grid up (-y).
	/// </summary>
	public Point WorldToGridDirection(Vector3 worldDelta)
	{
		return new Point(Step(worldDelta.x, tileWidth), Step(-worldDelta.y, tileHeight));
	}

	private static int Step(float delta, float size)
	{
		if (Mathf.Abs(delta) < size * 0.5f)
		{
			return 0;
		}
		return delta > 0 ? 1 : -1;
	}
}
