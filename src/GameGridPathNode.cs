using System.Collections.Generic;

/// <summary>
/// A walkable cell of the grid, for AStarSearch.
/// </summary>
public class GameGridPathNode : IPathNode
{
	public Point gridPosition;

	public IPathNode InitNode()
	{
		gScore = 0;
		hScore = 0;
		parent = null;
		return this;
	}

	public Point position
	{
		get { return gridPosition; }
	}

	public int gScore { get; set; }

	public int hScore { get; set; }

	public int fScore
	{
		get { return gScore + hScore; }
	}

	public IPathNode parent { get; set; }
}

/// <summary>
/// Finds the neighbours of a node: the nodes of the list one step away in any of 8 directions.
/// The list is kept by reference, so nodes added to it later take part.
/// </summary>
public class GameGridPathNeighborChecker
{
	private List<GameGridPathNode> _nodes;

	public GameGridPathNeighborChecker(List<GameGridPathNode> nodes)
	{
		_nodes = nodes;
	}

	public List<IPathNode> GetNeighbors(IPathNode node)
	{
		List<IPathNode> neighbors = new List<IPathNode>();
		foreach (GameGridPathNode other in _nodes)
		{
			Point dif = other.gridPosition - node.position;
			if (dif != Point.zero && System.Math.Abs(dif.x) <= 1 && System.Math.Abs(dif.y) <= 1)
			{
				neighbors.Add(other);
			}
		}
		return neighbors;
	}
}
