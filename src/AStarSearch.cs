using System.Collections.Generic;

public interface IPathNode
{
	/// <summary>
	/// Clears the scores and the parent before a search.
	/// </summary>
	IPathNode InitNode();
	Point position { get; }
	int gScore { get; set; }
	int hScore { get; set; }
	int fScore { get; }
	IPathNode parent { get; set; }
}

/// <summary>
/// A* over the grid's path nodes, moving one step in any of 8 directions. A straight step costs 10
/// and a diagonal one 14; the estimate is the octile distance, so the path found is a shortest one.
/// </summary>
public class AStarSearch<T> where T : class, IPathNode
{
	private const int STRAIGHT_COST = 10;
	private const int DIAGONAL_COST = 14;

	private GameGridPathNeighborChecker _neighborChecker;

	public AStarSearch(GameGridPathNeighborChecker neighborChecker)
	{
		_neighborChecker = neighborChecker;
	}

	/// <summary>
	/// The nodes from start to end, both included, or an empty list when end cannot be reached.
	/// </summary>
	public List<IPathNode> GetPath(T start, T end)
	{
		List<IPathNode> path = new List<IPathNode>();
		List<IPathNode> open = new List<IPathNode>();
		HashSet<IPathNode> seen = new HashSet<IPathNode>();
		HashSet<IPathNode> closed = new HashSet<IPathNode>();
		start.InitNode();
		start.hScore = Cost(start, end);
		open.Add(start);
		seen.Add(start);
		while (open.Count > 0)
		{
			// Lowest total cost first; on a tie the one nearer the end.
			IPathNode current = open[0];
			foreach (IPathNode node in open)
			{
				if (node.fScore < current.fScore || (node.fScore == current.fScore && node.hScore < current.hScore))
				{
					current = node;
				}
			}
			if (current == end)
			{
				for (IPathNode node = current; node != null; node = node.parent)
				{
					path.Insert(0, node);
				}
				return path;
			}
			open.Remove(current);
			closed.Add(current);
			foreach (IPathNode neighbor in _neighborChecker.GetNeighbors(current))
			{
				if (closed.Contains(neighbor))
				{
					continue;
				}
				int gScore = current.gScore + Cost(current, neighbor);
				// Nodes are reset the first time this search reaches them.
				if (seen.Add(neighbor))
				{
					neighbor.InitNode();
					neighbor.hScore = Cost(neighbor, end);
					open.Add(neighbor);
				}
				else if (gScore >= neighbor.gScore)
				{
					continue;
				}
				neighbor.gScore = gScore;
				neighbor.parent = current;
			}
		}
		return path;
	}

	/// <summary>
	/// The cost of the cheapest 8-direction walk between two nodes on an open board.
	/// </summary>
	private static int Cost(IPathNode a, IPathNode b)
	{
		int dx = System.Math.Abs(a.position.x - b.position.x);
		int dy = System.Math.Abs(a.position.y - b.position.y);
		int diagonal = System.Math.Min(dx, dy);
		return DIAGONAL_COST * diagonal + STRAIGHT_COST * (dx + dy - 2 * diagonal);
	}
}
