/*
 * Ties a scene object to a cell of the game grid and lets it act as a pathfinding node. Setting
 * the grid position stores it and raises GridPositionChanged. The world-space home position is
 * derived from that cell through the grid, plus a scaled offset. Off-grid objects snap to their
 * nearest cell center at Start. Destroying the object asks its grid, if one is set, to remove it
 * from its cell. The path scores and parent link are plain storage that a search fills in after
 * InitNode resets them.
 */
using UnityEngine;
using System;

public class GameGridObject : MonoBehaviour, IEquatable<IPathNode>, IPathNode
{
	[HideInInspector]
	public GameGrid gameGrid;

	[Tooltip("Offset from the center of the tile this object occupies that this object will be positioned")]
	[HideInInspector]
	public Vector2 positionOffset;

	[HideInInspector]
	public bool isMultiSpaceObj = false;

	[HideInInspector]
	public int tileSize;

	[HideInInspector]
	public bool neverRemoveObj = false;

	public event Action<GameGridObject> GridPositionChanged;

	public bool isStatic = false;

	public bool isOffGrid = false;

	private Point _gridPosition;

	private Point _prevGridPosition;

	private GameGridObjectSorter _sorter;

	private void Awake()
	{
		_sorter = GetComponentInChildren<GameGridObjectSorter>();
	}

	private void Start()
	{
		if (isOffGrid)
		{
			// Round-trips the current position through grid coordinates, which snaps it to the
			// center of the nearest cell before the offset is added.
			Vector3 worldPos = GameController.instance.gameGrid.grid.GridToWorldPosition(GameController.instance.gameGrid.grid.WorldToGridPosition(gameObject.transform.position));
			worldPos += (Vector3)positionOffset;
			transform.position = worldPos;
		}
	}

	private void OnDestroy()
	{
		RemoveFromGrid();
	}

	public void RemoveFromGrid()
	{
		if (gameGrid != null)
		{
			gameGrid.RemoveFromGrid(_gridPosition);
		}
	}

	public void ResetPosition()
	{
		if (gameGrid != null)
		{
			transform.position = this.homePosition;
		}
	}

	protected void OnGridPositionChanged()
	{
		if (GridPositionChanged != null)
		{
			GridPositionChanged(this);
		}
	}

	public virtual Vector3 homePosition
	{
		get
		{
			if (gameGrid == null && GameGrid.instance != null)
			{
				gameGrid = GameGrid.instance;
			}

			// The offset is scaled per axis by the grid's multiplier: an offset of (0.5, 1) with a
			// multiplier of (2, 3) adds (1, 3) to the cell's world position.
			return worldGridPosition + new Vector3(positionOffset.x * gameGrid.offsetMultiplier.x, positionOffset.y * gameGrid.offsetMultiplier.y);
		}
	}

	public virtual Vector3 worldGridPosition
	{
		get
		{
			if (gameGrid == null && GameGrid.instance != null)
			{
				gameGrid = GameGrid.instance;
			}
			
			return gameGrid.grid.GridToWorldPosition(_gridPosition);
		}
	}

	public Point gridPosition
	{
		get { return _gridPosition; }
		set
		{
			// Raises the change event on every assignment, even when the new cell equals the old
			// one.
			_gridPosition = value;
			OnGridPositionChanged();
		}
	}

	public Point prevGridPosition
	{
		get { return _prevGridPosition; }
		set { _prevGridPosition = value; }
	}

	public GameGridObjectSorter sorter
	{
		get { return _sorter; }
	}

	#region IPathNode implementation

	public IPathNode InitNode()
	{
		gScore = 0;
		hScore = 0;
		parent = null;



		return this;
	}

	public bool Equals(IPathNode pathNode)
	{
		return pathNode.position == position;
	}

	public Point position
	{
		get { return new Point(_gridPosition.x, _gridPosition.y); }
	}

	public int gScore
	{
		get;
		set;
	}

	public int hScore
	{
		get;
		set;
	}

	public IPathNode parent
	{
		get;
		set;
	}

	public int fScore
	{
		get { return gScore + hScore; }
	}

	#endregion
}
