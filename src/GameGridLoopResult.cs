public enum GameGridLoopMode
{
	RowColumn,
	Portal
}

/// <summary>
/// Where an object leaving the board re-enters it, and the direction it moves on in.
/// </summary>
public class GameGridLoopResult
{
	public Point position;
	public Point direction;
}
