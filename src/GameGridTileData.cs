using System.Collections.Generic;

/// <summary>
/// One cell of the grid: its tile (null for padding cells) and the objects stacked on it, the
/// last one on top.
/// </summary>
public class GameGridTileData
{
	public Point gridPosition;
	public GameGridTile tile;
	public List<GameGridObject> gridObjects = new List<GameGridObject>();

	public GameGridTileData(int row, int column, GameGridTile tile = null)
	{
		gridPosition = new Point(column, row);
		this.tile = tile;
	}

	public GameGridObject topObject
	{
		get { return gridObjects.Count > 0 ? gridObjects[gridObjects.Count - 1] : null; }
	}
}

public static class ListExtensions
{
	/// <summary>
	/// Removes and returns the last item, or default when the list is empty.
	/// </summary>
	public static T Pop<T>(this List<T> list)
	{
		if (list.Count == 0)
		{
			return default(T);
		}
		T last = list[list.Count - 1];
		list.RemoveAt(list.Count - 1);
		return last;
	}
}
