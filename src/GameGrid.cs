using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

/// <summary>
/// This holds all the objects that are on the grid, AKA every GameGridObject
/// </summary>
public class GameGrid : MonoBehaviour
{
    /// <summary>
    /// The logical size of the tiles in PPU, this size is not to scale
    /// </summary>
    public Vector2 tileSize;
    /// <summary>
    /// The actual size of each tile in PPU
    /// </summary>
    public Vector2 tileDisplaySize;
    [HideInInspector]
    public GameGridLoopMode loopMode = GameGridLoopMode.RowColumn;
    [HideInInspector]
    public List<int> loopingRows;
    [HideInInspector]
    public List<int> loopingColumns;
    /// <summary>
    /// When looping on a row, this is the number of tiles outside of the bounds at which point an object is moved to the other side
    /// </summary>
    [Tooltip("When looping on a row, this is the number of tiles outside of the bounds at which point an object is moved to the other side")]
    [Range(0, 10)]
    public int rowLoopDepth = 0;
    /// <summary>
    /// When looping on a column, this is the number of tiles outside of the bounds at which point an object is moved to the other side
    /// </summary>
    [Range(0, 10)]
    [Tooltip("When looping on a column, this is the number of tiles outside of the bounds at which point an object is moved to the other side")]
    public int columnLoopDepth = 0;
    [HideInInspector]
    public List<Point> portalPositions;
    [HideInInspector]
    public List<int> portalIDs;

    private Grid2D _grid;
    private List<List<GameGridTileData>> _gridData;
    private List<GameGridObject> _gridObjects;
    private Transform _tileHolder;
    private Dictionary<Point, int> portalPositionToID;
    private Dictionary<int, List<Point>> portalIDToPositions;
    private AStarSearch<GameGridPathNode> aStar;
    private bool registeredWithScreenOrientation = false;

    //Tile coloring
    #region Tile Coloring
    /// <summary>
    /// The initial number of rows. This can be changed via the SetGridSize method
    /// </summary>
    public int initialRows = 5;
    /// <summary>
    /// The initial number of columns. This can be changed via the SetGridSize method
    /// </summary>
    public int initialColumns = 5;
    /// <summary>
    /// The first color of each tile
    /// </summary>
    public Color tileColor1 = Color.white;
    /// <summary>
    /// The second color of each tile
    /// </summary>
    public Color tileColor2 = Color.black;
    /// <summary>
    /// The color when tiles are considered dangerous
    /// </summary>
    private Color tileDangerColor1 = new Color(1, 0, 0, 0.235f);
    /// <summary>
    /// The color when tiles are considered dangerous
    /// </summary>
    private Color tileDangerColor2 = new Color(1, 0, 0, 0.235f);
    /// <summary>
    /// The primary color for darkened tiles
    /// </summary>
    private Color tileDarkenedColor1 = new Color(0.212f, 0.278f, 0.337f, 0.208f);
    /// <summary>
    /// The Second color for darkened tiles
    /// </summary>
    private Color tileDarkenedColor2 = new Color(0.212f, 0.278f, 0.337f, 0.051f);

    #endregion

    /// <summary>
    /// The offset multiplier based on the screen orientation
    /// </summary>
    private Vector2 _offsetMultiplier = Vector2.one;

    /// <summary>
    /// The loop offset
    /// </summary>
    Point loopOffset = Point.zero;

    /// <summary>
    /// Collection of all path nodes that represent the entire gameGrid
    /// </summary>
    private List<GameGridPathNode> pathNodes = new List<GameGridPathNode>();

    private List<Point> extraTileData = new List<Point>();

    private Dictionary<object, List<GameGridTileData>> dangerousTiles = new Dictionary<object, List<GameGridTileData>>();

    private static GameGrid _instance;
    private int _rows = 3;
    private int _columns = 3;

    private void Awake()
    {
        _instance = this;

        // Grid2D is anchored at this transform's position. Bounds and width checks below treat
        // that point as the top-left corner, with y decreasing downward.
        _grid = new Grid2D(transform.position, tileSize);
        _gridData = new List<List<GameGridTileData>>();
        _gridObjects = new List<GameGridObject>();

        // A zero display size means "same as the logical size".
        if (tileDisplaySize == Vector2.zero)
        {
            tileDisplaySize = tileSize;
        }

        _tileHolder = new GameObject("Tiles").transform;
        _tileHolder.parent = this.transform;

        _rows = initialRows;
        _columns = initialColumns;

        portalPositionToID = new Dictionary<Point, int>();
        portalIDToPositions = new Dictionary<int, List<Point>>();
        // Row and column looping ignores depth on an axis that has no looping lines. Portal mode
        // keeps both depths, because the padding cells are reserved from them.
        if (loopMode == GameGridLoopMode.RowColumn)
        {
            if (loopingRows.Count == 0)
            {
                rowLoopDepth = 0;
            }
            if (loopingColumns.Count == 0)
            {
                columnLoopDepth = 0;
            }
        }
        else
        {
            for (int i = 0; i < portalPositions.Count; i++)
            {
                // Dictionary.Add throws on a duplicate position, so each portal position may
                // appear only once. portalIDs must be at least as long as portalPositions.
                portalPositionToID.Add(portalPositions[i], portalIDs[i]);
                if (portalIDToPositions.ContainsKey(portalIDs[i]))
                {
                    portalIDToPositions[portalIDs[i]].Add(portalPositions[i]);
                }
                else
                {
                    portalIDToPositions.Add(portalIDs[i], new List<Point>() { portalPositions[i] });
                }
            }
        }
        // loopOffset must be set before SetupExtraTileData, because every storage index is
        // computed from it.
        loopOffset.x = rowLoopDepth;
        loopOffset.y = columnLoopDepth;
        SetupExtraTileData();

        // The orientation manager may not exist yet during Awake. Start performs the same
        // registration if this branch did not run.
        if (ScreenOrientationManager.instance != null)
        {
            registeredWithScreenOrientation = true;
            ScreenOrientationManager.instance.OrientationChanged += HandleOrientationChanged;
            HandleOrientationChanged(ScreenOrientationManager.instance.curOrientation);
        }
    }

    public void ChangeTilesToLayer(int layer)
    {
        _tileHolder.gameObject.SetLayerRecursively(layer);
    }

    private void SetupExtraTileData(bool initialSetup = true)
    {
        GameGridTile tile = null;
        GameObject gridTilePrefab = Resources.Load<GameObject>("Prefabs/GameGridTile");
        // Storage is padded by columnLoopDepth rows above and below and by rowLoopDepth columns
        // left and right. A 5x5 board with depth 1 on both axes therefore holds 7x7 cells, and
        // every index into _gridData must add loopOffset.
        for (int y = 0; y < _rows + columnLoopDepth * 2; y++)
        {
            // Row lists are created only on the first pass. Later calls with initialSetup false
            // rewrite existing slots and never append, so the list shape stays fixed after Awake.
            if (initialSetup)
            {
                _gridData.Add(new List<GameGridTileData>());
            }
            for (int x = 0; x < _columns + rowLoopDepth * 2; x++)
            {
                //Fill in the base grid data
                if (x >= loopOffset.x && x < _columns + loopOffset.x && y >= loopOffset.y && y < _rows + loopOffset.y)
                {
                    if (initialSetup)
                    {
                        tile = GameObject.Instantiate(gridTilePrefab).GetComponent<GameGridTile>();
                        tile.sprite.scale = new Vector3(tileDisplaySize.x / 4.0f, tileDisplaySize.y / 4.0f, 1.0f);
                        // Checkerboard parity is taken on padded storage indices, not logical
                        // ones. UpdateTileColors uses the same storage x and y, so both places
                        // agree on which tiles are colour 1.
                        tile.color = ((x + y) % 2 == 0) ? tileColor1 : tileColor2;
                        tile.transform.position = _grid.GridToWorldPosition(x - loopOffset.x, y - loopOffset.y);
                        tile.transform.parent = _tileHolder;
                        _gridData[y].Add(new GameGridTileData(y - loopOffset.y, x - loopOffset.x, tile));
                    }
                }
                //Looping pieces
                else if (loopMode == GameGridLoopMode.RowColumn && (loopingRows.Contains(y - loopOffset.y) || loopingColumns.Contains(x - loopOffset.x)))
                {
                    if (initialSetup)
                    {
                        _gridData[y].Add(new GameGridTileData(y - loopOffset.y, x - loopOffset.x));
                    }
                }
                else if (loopMode == GameGridLoopMode.Portal && portalPositions.Contains(new Point(x - loopOffset.x, y - loopOffset.y)))
                {
                    Point curCheckPos = new Point(x - loopOffset.x, y - loopOffset.y);
                    Point checkDirection = new Point();
                    int checkCount = 0;
                    // The portal's side of the board sets the direction in which padding cells are
                    // reserved outward from it. The first matching edge wins, so a corner cell is
                    // treated as a left or right edge cell.
                    if (curCheckPos.x < 0)
                    {
                        checkDirection.x = -1;
                        checkCount = rowLoopDepth;
                    }
                    else if (curCheckPos.x >= _columns)
                    {
                        checkDirection.x = 1;
                        checkCount = rowLoopDepth;
                    }
                    else if (curCheckPos.y < 0)
                    {
                        checkDirection.y = -1;
                        checkCount = columnLoopDepth;
                    }
                    else
                    {
                        checkDirection.y = 1;
                        checkCount = columnLoopDepth;
                    }
                    // Reserves checkCount cells starting at the portal and stepping away from the
                    // board. With depth 0, nothing is reserved.
                    for (int i = 0; i < checkCount; i++)
                    {
                        extraTileData.Add(curCheckPos);
                        curCheckPos += checkDirection;
                    }

                    // The portal cell is written as null here and only receives tile data in the
                    // pass below, once extraTileData has been collected.
                    if (initialSetup)
                    {
                        _gridData[y].Add(null);
                    }
                }
                //all pieces that have nothing on them
                else if (initialSetup)
                {
                    _gridData[y].Add(null);
                }
            }
        }
        //add all of our required extra piece data
        int extraCount = extraTileData.Count;
        // Runs after the scan so that reserved cells overwrite the null slots written above.
        // extraTileData is never cleared here, so repeated calls re-add the same points.
        for (int i = 0; i < extraCount; i++)
        {
            Point curData = extraTileData[i];
            // Padded storage index: a logical point is offset by the loop depths, so a point with
            // x = -1 and rowLoopDepth 2 lands in storage column 1. This slot must already exist,
            // so SetupExtraTileData has to have built every row list first.
            _gridData[curData.y + columnLoopDepth][curData.x + rowLoopDepth] = new GameGridTileData(curData.y, curData.x);
        }
    }

    public void AddGridTileData(Point position)
    {
        // The slot is always replaced with empty tile data, so any objects already stacked on that
        // square are dropped from the data.
        _gridData[position.y + loopOffset.y][position.x + loopOffset.x] = new GameGridTileData(position.y, position.x);
    }

    public void AddPortalPosition(Point position, int portalID)
    {
        portalPositions.Add(position);
        portalIDs.Add(portalID);
    }

    public void ClearPortalPositions()
    {
        int extraCount = extraTileData.Count;
        for (int i = 0; i < extraCount; i++)
        {
            Point curData = extraTileData[i];
            _gridData[curData.y + columnLoopDepth][curData.x + rowLoopDepth] = null;
        }
        extraTileData.Clear();
        extraTileData.TrimExcess();
        portalPositions.Clear();
        portalPositions.TrimExcess();
        portalIDs.Clear();
        portalPositionToID.Clear();
        portalIDToPositions.Clear();
    }

    /// <summary>
    /// Updates the portal position.
    /// </summary>
    public void UpdatePortalPosition()
    {
        for (int i = 0; i < portalPositions.Count; i++)
        {
            // Existing entries are replaced by key here. The ID-to-positions lists, however, are
            // appended to rather than rebuilt, so calling this twice without ClearPortalPositions
            // lists each position again.
            if (portalPositionToID.ContainsKey(portalPositions[i]))
            {
                portalPositionToID.Remove(portalPositions[i]);
            }
            portalPositionToID.Add(portalPositions[i], portalIDs[i]);
            if (portalIDToPositions.ContainsKey(portalIDs[i]))
            {
                portalIDToPositions[portalIDs[i]].Add(portalPositions[i]);
            }
            else
            {
                portalIDToPositions.Add(portalIDs[i], new List<Point>() { portalPositions[i] });
            }
        }
        SetupExtraTileData(false);
    }

    /// <summary>
    /// Updates the portal position at the end of frame.
    /// </summary>
    public void UpdatePortalPositionAtEOF()
    {
        StartCoroutine("UpdatePortalPositionDelay");
    }

    /// <summary>
    /// Waits for WaitForEndOfFrame so that portal changes made earlier in the frame are all applied
    /// before the rebuild.
    /// </summary>
    IEnumerator UpdatePortalPositionDelay()
    {
        yield return new WaitForEndOfFrame();
        UpdatePortalPosition();
    }

    void Start()
    {
        //If we weren't registered on Awake we need to register here
        if (!registeredWithScreenOrientation)
        {
            registeredWithScreenOrientation = true;
            ScreenOrientationManager.instance.OrientationChanged += HandleOrientationChanged;
            HandleOrientationChanged(ScreenOrientationManager.instance.curOrientation);
        }
        GameModeManager.instance.GameModeChanged += HandleGameModeChanged;
    }

    void OnDestroy()
    {
        ScreenOrientationManager.instance.OrientationChanged -= HandleOrientationChanged;
        // Only the current singleton clears the static reference, so destroying an older grid does
        // not null out a newer one.
        if (_instance != null && _instance == this)
        {
            _instance = null;
        }
    }

    /// <summary>
    /// Gets the node at a specified point in the grid, if a node exists at that point.
    /// </summary>
    /// <returns>The GameGridPathNode or null if it doesn't exist in the graph.</returns>
    /// <param name="p">P.</param>
    GameGridPathNode GameGridPathNodeAtPoint(Point p)
    {
        foreach (GameGridPathNode node in pathNodes)
        {
            if (p.x == node.gridPosition.x && p.y == node.gridPosition.y)
            {
                return node;
            }
        }
        return null;
    }

    /// <summary>
    /// Setups the path nodes for the entire grid.
    /// </summary>
    public void SetupPathNodes()
    {
        for (int y = 0; y < _rows; y++)
        {
            for (int x = 0; x < _columns; x++)
            {
                // Cells listed in the spawner's invalidSpots get no node, so paths route around
                // them. This runs over logical cells only; padding cells are never pathable.
                if (!SpawnerManager.instance.spawner.invalidSpots.Contains(new Vector2(x, y)))
                {
                    GameGridPathNode node = new GameGridPathNode();
                    node.gridPosition = new Point(x, y);
                    pathNodes.Add(node);
                }
            }
        }
        // Each call appends to pathNodes without clearing it, so a second call duplicates nodes.
        aStar = new AStarSearch<GameGridPathNode>(new GameGridPathNeighborChecker(pathNodes));
    }

    GameGridPathNode GetClosestNode(Point point)
    {
        GameGridPathNode closest = null;
        float closestMag = 0.0f;
        for (int i = 0; i < pathNodes.Count; i++)
        {
            GameGridPathNode pn = pathNodes[i];
            // The distance is measured in world space, so non-square tiles weigh the two axes
            // differently. A zero distance is treated as "no best yet", so a node exactly at the
            // point can be replaced by any later node.
            float testMag = Mathf.Abs((_grid.GridToWorldPosition(point) - _grid.GridToWorldPosition(pn.gridPosition)).magnitude);
            if (closestMag == 0.0f || testMag < closestMag)
            {
                closest = pn;
                closestMag = testMag;
            }
        }
        return closest;
    }

    /// <summary>
    /// Gets the path from the start to end points
    /// </summary>
    /// <returns>The path.</returns>
    /// <param name="startPoint">Start point.</param>
    /// <param name="endPoint">End point.</param>
    public List<Vector3> GetPath(Point startPoint, Point endPoint)
    {
        GameGridPathNode start = GameGridPathNodeAtPoint(startPoint);
        GameGridPathNode end = GameGridPathNodeAtPoint(endPoint);

        // Endpoints without a node, such as invalid spots or padding, snap to the nearest node. If
        // pathNodes is empty, both stay null and an empty list is returned.
        if (start == null)
        {
            start = GetClosestNode(startPoint);
        }
        if (end == null)
        {
            end = GetClosestNode(endPoint);
        }

        List<Vector3> positions = new List<Vector3>();
        if (aStar == null)
        {
            aStar = new AStarSearch<GameGridPathNode>(new GameGridPathNeighborChecker(pathNodes));
        }
        if (start != null && end != null)
        {
            List<IPathNode> path = aStar.GetPath(start, end);
            if (path.Count > 0)
            {
                for (int i = 0; i < path.Count; i++)
                {
                    positions.Add(_grid.GridToWorldPosition(path[i].position));
                }
            }
        }
        return positions;
    }

    private void HandleOrientationChanged(DeviceOrientation orientation)
    {
        if (orientation == DeviceOrientation.Portrait)
        {
            _offsetMultiplier = Vector2.one;
        }
        else
        {
            _offsetMultiplier = new Vector2(-1.0f, -1.0f);
        }
        // Objects are re-placed only when the aspect matches the previous orientation and the new
        // orientation is not a landscape one.
        if (ScreenOrientationManager.instance.IsAspectEqual(ScreenOrientationManager.instance.prevOrientation))
        {
            if (orientation != DeviceOrientation.LandscapeLeft && orientation != DeviceOrientation.LandscapeRight)
            {
                GameGridObject curGridObject = null;
                int gridObjectCount = _gridObjects.Count;
                for (int i = 0; i < gridObjectCount; i++)
                {
                    curGridObject = _gridObjects[i];
                    curGridObject.ResetPosition();
                }
            }
        }
    }

    private void HandleGameModeChanged(GameMode gameMode)
    {
        RemoveAllTilesAsDangerous(false);
    }

    public void SetGridSize(Vector2 size)
    {
        // The size argument is not used; this only rebuilds Grid2D from the current transform and
        // tileSize, and leaves _rows and _columns unchanged.
        _grid = new Grid2D(transform.position, tileSize);
    }

    /// <summary>
    /// Clear this instance of all GameGridObjects that are not set to never remove
    /// </summary>
    public void Clear()
    {
        GameGridTileData tileData = null;
        GameGridObject gridObj = null;
        for (int y = 0; y < _rows + columnLoopDepth * 2; y++)
        {
            for (int x = 0; x < _columns + rowLoopDepth * 2; x++)
            {
                tileData = _gridData[y][x];
                // Objects are popped from the top of each stack until one marked neverRemoveObj is
                // reached. That object and everything beneath it stay on the tile and in
                // _gridObjects.
                while (tileData != null && tileData.gridObjects.Count > 0 && tileData.topObject != null && !tileData.topObject.neverRemoveObj)
                {
                    gridObj = tileData.gridObjects.Pop();
                    gridObj.gameGrid = null;
                    gridObj.gridPosition = Point.zero;
                    _gridObjects.Remove(gridObj);
                }
            }
        }
    }

    /// <summary>
    /// Add the specified GameGridObject to the GameGrid, This will position the object based on its position in the grid
    /// </summary>
    /// <param name="gridObject">Grid object.</param>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    public void AddToGrid(GameGridObject gridObject, int row, int column, bool setPosition = true, bool addTileData = false)
    {
        AddToGrid(gridObject, new Point(column, row), setPosition, addTileData);
    }

    /// <summary>
    /// Add the specified GameGridObject to the GameGrid, This will position the object based on its position in the grid
    /// </summary>
    /// <param name="gridObject">Grid object.</param>
    /// <param name="gridPos">Grid position.</param>
    public void AddToGrid(GameGridObject gridObject, Point gridPos, bool setPosition = true, bool addTileData = false)
    {
        // Padding cells are accepted here. Null tile data, which marks a cell with no square, is
        // rejected silently a few lines further on.
        if (!IsGridPositionInBounds(gridPos, true) || gridObject == null)
        {
            return;
        }
        if (addTileData)
        {
            AddGridTileData(gridPos);
        }
        GameGridTileData tileData = _gridData[gridPos.y + loopOffset.y][gridPos.x + loopOffset.x];
        if (tileData != null && !tileData.gridObjects.Contains(gridObject))
        {
            // An object may occupy only one square. It must be removed from its current square
            // before it is added to a new one.
            if (_gridObjects.Contains(gridObject))
            {
                Debug.LogError(string.Format("AddToGrid aborted! Object named {0} already exists somewhere else on the grid. You should consider removing this object from its current position before adding it here", gridObject.name));
                return;
            }
            tileData.gridObjects.Add(gridObject);
            gridObject.gameGrid = this;
            gridObject.gridPosition = gridPos;
            _gridObjects.Add(gridObject);
            if (setPosition)
            {
                gridObject.ResetPosition();
            }
        }
    }

    /// <summary>
    /// Removes a GameGridObject from the GameGrid based on its position in the grid
    /// </summary>
    /// <returns>The from grid.</returns>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    public GameGridObject RemoveFromGrid(int row, int column)
    {
        return RemoveFromGrid(new Point(column, row));
    }

    /// <summary>
    /// Removes a GameGridObject from the GameGrid based on its position in the grid
    /// </summary>
    /// <returns>The from grid.</returns>
    /// <param name="gridPos">Grid position.</param>
    public GameGridObject RemoveFromGrid(Point gridPos)
    {
        if (IsGridPositionInBounds(gridPos, true))
        {
            GameGridTileData tileData = _gridData[gridPos.y + loopOffset.y][gridPos.x + loopOffset.x];
            if (tileData != null)
            {
                // Takes the top object of the stack. Pop on a tile that holds no objects depends
                // on the GameGridTileData implementation.
                GameGridObject gridObject = _gridData[gridPos.y + loopOffset.y][gridPos.x + loopOffset.x].gridObjects.Pop();
                if (gridObject != null)
                {
                    gridObject.gameGrid = null;
                    gridObject.prevGridPosition = gridPos;
                    gridObject.gridPosition = Point.zero;
                    _gridObjects.Remove(gridObject);
                    return gridObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Removes a GameGridObject from the GameGrid
    /// </summary>
    /// <returns>The from grid.</returns>
    /// <param name="gridObject">Grid object.</param>
    public GameGridObject RemoveFromGrid(GameGridObject gridObject)
    {
        if (IsGridPositionInBounds(gridObject.gridPosition, true))
        {
            GameGridTileData tileData = _gridData[gridObject.gridPosition.y + loopOffset.y][gridObject.gridPosition.x + loopOffset.x];
            if (tileData != null)
            {
                // Removes this specific object wherever it sits in the stack, rather than only the
                // top one.
                int gridIndex = tileData.gridObjects.IndexOf(gridObject);
                if (gridIndex != -1)
                {
                    gridObject.gameGrid = null;
                    gridObject.prevGridPosition = gridObject.gridPosition;
                    gridObject.gridPosition = Point.zero;
                    tileData.gridObjects.RemoveAt(gridIndex);
                    _gridObjects.Remove(gridObject);
                    return gridObject;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Determines whether a world position is in bounds
    /// </summary>
    /// <returns><c>true</c> if is world position in bounds the specified worldPosition; otherwise, <c>false</c>.</returns>
    /// <param name="worldPosition">World position.</param>
    public bool IsWorldPositionInBounds(Vector3 worldPosition)
    {
        // Both edges are half-open: the left and top edges are inside, the right and bottom edges
        // are outside. height is subtracted because y decreases downward from the anchor.
        if (worldPosition.x < this.transform.position.x || worldPosition.x >= this.transform.position.x + width || worldPosition.y > this.transform.position.y || worldPosition.y <= this.transform.position.y - height)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Determines whether a GridPosition is in bounds
    /// </summary>
    /// <returns><c>true</c> if is grid position in bounds the specified gridPosition; otherwise, <c>false</c>.</returns>
    /// <param name="gridPosition">Grid position.</param>
    public bool IsGridPositionInBounds(Point gridPosition, bool includeOutOfBounds = false)
    {
        // The point is shifted into storage space first, so the padded range runs from 0 to size +
        // 2 * depth and the inner board starts at loopOffset.
        gridPosition += loopOffset;
        if (includeOutOfBounds)
        {
            if (gridPosition.x < 0 || gridPosition.x >= _columns + loopOffset.x * 2 || gridPosition.y < 0 || gridPosition.y >= _rows + loopOffset.y * 2)
            {
                return false;
            }
        }
        else
        {
            if (gridPosition.x < loopOffset.x || gridPosition.x >= _columns + loopOffset.x || gridPosition.y < loopOffset.y || gridPosition.y >= _rows + loopOffset.y)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Determines whether GameGripObject is static or not
    /// </summary>
    /// <returns><c>true</c> if is data can't be placed here, do it is static the specified data; otherwise, <c>false</c>.</returns>
    /// <param name="data">Data.</param>
    public bool isDataStatic(GameGridTileData data)
    {
        if (data != null && data.topObject != null && data.topObject.isStatic)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clamps a position so that it is within bounds of the grid
    /// </summary>
    /// <returns>The position in grid.</returns>
    /// <param name="worldPosition">World position.</param>
    public Vector3 ClampPositionInGrid(Vector3 worldPosition)
    {
        Vector3 newPos = worldPosition;
        if (worldPosition.x < this.transform.position.x)
        {
            newPos.x = this.transform.position.x;
        }
        else if (worldPosition.x > this.transform.position.x + width)
        {
            newPos.x = this.transform.position.x + width;
        }
        if (worldPosition.y < this.transform.position.y - height)
        {
            newPos.y = this.transform.position.y - height;
        }
        else if (worldPosition.y > this.transform.position.y)
        {
            newPos.y = this.transform.position.y;
        }
        return newPos;
    }

    /// <summary>
    /// Gets the object at a grid row and column
    /// </summary>
    /// <returns>The object at grid position.</returns>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    public GameGridObject GetObjectAtGridPosition(int row, int column)
    {
        return GetObjectAtGridPosition(new Point(column, row));
    }

    /// <summary>
    /// Gets the object at a grid row and column
    /// </summary>
    /// <returns>The object at grid position.</returns>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    public GameGridObject GetObjectAtGridPosition(int row, int column, bool includeOutOfBounds)
    {
        return GetObjectAtGridPosition(new Point(column, row), includeOutOfBounds);
    }

    /// <summary>
    /// Gets the object at a grid row and column
    /// </summary>
    /// <returns>The object at grid position.</returns>
    /// <param name="row">Row.</param>
    /// <param name="column">Column.</param>
    public T GetObjectAtGridPosition<T>(int row, int column) where T : Component
    {
        return GetObjectAtGridPosition<T>(new Point(column, row));
    }

    /// <summary>
    /// Gets the object at a GridPosition
    /// </summary>
    /// <returns>The object at grid position.</returns>
    /// <param name="gridPosition">Grid position.</param>
    public GameGridObject GetObjectAtGridPosition(Point gridPosition)
    {
        if (!IsGridPositionInBounds(gridPosition, false))
        {
            return null;
        }
        // Assumes every inner cell has tile data. A null slot here would throw, unlike the
        // includeOutOfBounds overload below, which checks for null.
        return _gridData[gridPosition.y + loopOffset.y][gridPosition.x + loopOffset.x].topObject;
    }

    /// <summary>
    /// Gets an object at a particular position
    /// </summary>
    /// <returns>The object at grid position.</returns>
    /// <param name="gridPosition">Grid position.</param>
    /// <param name="includeOutOfBounds">If set to <c>true</c> include out of bounds.</param>
    public GameGridObject GetObjectAtGridPosition(Point gridPosition, bool includeOutOfBounds)
    {
        if (!IsGridPositionInBounds(gridPosition, includeOutOfBounds))
        {
            return null;
        }
        GameGridTileData tileData = _gridData[gridPosition.y + loopOffset.y][gridPosition.x + loopOffset.x];
        if (tileData == null)
        {
            return null;
        }
        return tileData.topObject;
    }

    /// <summary>
    /// Gets the object at a GridPosition
    /// </summary>
    /// <returns>The object at grid position.</returns>
    /// <param name="gridPosition">Grid position.</param>
    public T GetObjectAtGridPosition<T>(Point gridPosition) where T : Component
    {
        if (!IsGridPositionInBounds(gridPosition, false))
        {
            return null;
        }
        GameGridObject obj = _gridData[gridPosition.y + loopOffset.y][gridPosition.x + loopOffset.x].topObject;
        if (obj != null)
        {
            return obj.GetComponent<T>();
        }
        return null;
    }

    public GameGridObject[] GetAllObjectsInRadiusOfPosition(Point gridPosition, int radiusTiles, bool includeOutOfBounds = false)
    {
        List<GameGridObject> objs = new List<GameGridObject>();
        // The scan is a square of side 2 * radius + 1 centred on the point. The lookup goes
        // through the static instance, not through this grid.
        for (int x = gridPosition.x - radiusTiles; x <= gridPosition.x + radiusTiles; x++)
        {
            for (int y = gridPosition.y - radiusTiles; y <= gridPosition.y + radiusTiles; y++)
            {
                GameGridObject obj = instance.GetObjectAtGridPosition(new Point(x, y), includeOutOfBounds);
                if (obj != null)
                {
                    objs.Add(obj);
                }
            }
        }
        return objs.ToArray();
    }

    /// <summary>
    /// Gets the data at GridPosition
    /// </summary>
    /// <returns>The data at grid position.</returns>
    /// <param name="gridPosition">Grid position.</param>
    public GameGridTileData GetDataAtGridPosition(Point gridPosition)
    {
        if (!IsGridPositionInBounds(gridPosition, false))
        {
            return null;
        }
        return _gridData[gridPosition.y + loopOffset.y][gridPosition.x + loopOffset.x];
    }

    /// <summary>
    /// Gets the data at GridPosition
    /// </summary>
    /// <returns>The data at grid position.</returns>
    /// <param name="gridPosition">Grid position.</param>
    public GameGridTileData GetDataAtGridPosition(Point gridPosition, bool includeOutOfBounds)
    {
        // This check is the same as IsGridPositionInBounds with padding, but it is done inline so
        // the already-offset point can index storage directly.
        if (includeOutOfBounds)
        {
            gridPosition += loopOffset;
            if (gridPosition.x < 0 || gridPosition.x >= _columns + loopOffset.x * 2 || gridPosition.y < 0 || gridPosition.y >= _rows + loopOffset.y * 2)
            {
                return null;
            }
            return _gridData[gridPosition.y][gridPosition.x];
        }
        else
        {
            return GetDataAtGridPosition(gridPosition);
        }
    }

    /// <summary>
    /// Swaps the objects.
    /// </summary>
    /// <param name="gridPosition1">Grid position1.</param>
    /// <param name="gridPosition2">Grid position2.</param>
    /// <param name="setPosition">If set to <c>true</c> set position.</param>
    public void SwapObjects(Point gridPosition1, Point gridPosition2, bool setPosition = false)
    {
        if (!IsGridPositionInBounds(gridPosition1, true) || !IsGridPositionInBounds(gridPosition2, true))
        {
            return;
        }
        // Both squares are emptied before either is refilled; otherwise AddToGrid would refuse,
        // because the object is still registered elsewhere. AddToGrid ignores a null object, so
        // swapping with an empty square simply moves the other object.
        GameGridObject obj1 = RemoveFromGrid(gridPosition1);
        GameGridObject obj2 = RemoveFromGrid(gridPosition2);
        if (obj1 != null)
        {
            obj1.prevGridPosition = gridPosition1;
        }
        if (obj2 != null)
        {
            obj2.prevGridPosition = gridPosition2;
        }
        AddToGrid(obj1, gridPosition2, setPosition);
        AddToGrid(obj2, gridPosition1, setPosition);
    }

    public int GetPortalIDByPosition(Point position)
    {
        if (loopMode == GameGridLoopMode.Portal && portalPositionToID.ContainsKey(position))
        {
            return portalPositionToID[position];
        }
        return -1;
    }

    public GameGridLoopResult GetLoopResult(Point startPosition, Point direction)
    {
        GameGridLoopResult res = new GameGridLoopResult();
        if (loopMode == GameGridLoopMode.RowColumn)
        {
            res.position = startPosition;
            if (direction.x != 0)
            {
                // Row and column wrap: moving left re-enters at the far right padding edge
                // (_columns + depth - 1), and moving right re-enters at -depth. With 5 columns and
                // depth 1, leaving to the left re-enters at x = 5.
                res.position.x = direction.x < 0 ? _columns + rowLoopDepth - 1 : -rowLoopDepth;
            }
            else
            {
                res.position.y = direction.y < 0 ? _rows + columnLoopDepth - 1 : -columnLoopDepth;
            }
            res.direction = direction;
        }
        else if (loopMode == GameGridLoopMode.Portal)
        {
            Point initialPos;
            // Walks back depth - 1 cells toward the board, to the portal cell itself. That cell
            // was registered on the board side of the reserved run, so with depth 2 an object at x
            // = -2 maps back to the portal at x = -1.
            if (startPosition.x < 0)
            {
                initialPos = startPosition + new Point(rowLoopDepth - 1, 0);
            }
            else if (startPosition.x >= _columns)
            {
                initialPos = startPosition + new Point(-(rowLoopDepth - 1), 0);
            }
            else if (startPosition.y < 0)
            {
                initialPos = startPosition + new Point(0, columnLoopDepth - 1);
            }
            else
            {
                initialPos = startPosition + new Point(0, -(columnLoopDepth - 1));
            }
            Point extraPiecePos;
            // Each portal ID is expected to have exactly two positions. The exit is whichever of
            // the two is not the entry portal.
            List<Point> portalPositions = portalIDToPositions[portalPositionToID[initialPos]];
            if (portalPositions[0].Equals(initialPos))
            {
                extraPiecePos = portalPositions[1];
            }
            else
            {
                extraPiecePos = portalPositions[0];
            }
            // The object is placed at the far end of the exit portal's padding run and set moving
            // back onto the board. For example, a left-edge exit moves right.
            if (extraPiecePos.x < 0)
            {
                res.position = extraPiecePos + new Point(-(rowLoopDepth - 1), 0);
                res.direction = GridDirection.right;
            }
            else if (extraPiecePos.x >= _columns)
            {
                res.position = extraPiecePos + new Point(rowLoopDepth - 1, 0);
                res.direction = GridDirection.left;
            }
            else if (extraPiecePos.y < 0)
            {
                res.position = extraPiecePos + new Point(0, -(columnLoopDepth - 1));
                res.direction = GridDirection.down;
            }
            else
            {
                res.position = extraPiecePos + new Point(0, columnLoopDepth - 1);
                res.direction = GridDirection.up;
            }
        }
        return res;
    }

    public void SetTilesDangerous(object targetObj, List<GameGridTileData> newDangerousTiles)
    {
        // Dictionary.Add throws if the same owner registers twice without first calling
        // RemoveTilesAsDangerous.
        dangerousTiles.Add(targetObj, newDangerousTiles);
        UpdateTileColors();
    }

    public void RemoveTilesAsDangerous(object targetObj)
    {
        dangerousTiles.Remove(targetObj);
        UpdateTileColors();
    }

    public void RemoveAllTilesAsDangerous(bool animate = true)
    {
        dangerousTiles.Clear();
        UpdateTileColors(animate);
    }

    public void SetAllTilesDarkened(bool isDarkened, bool animate)
    {
        for (int y = 0; y < _gridData.Count; y++)
        {
            for (int x = 0; x < _gridData[y].Count; x++)
            {
                GameGridTileData data = _gridData[y][x];
                if (data == null || data.tile == null)
                {
                    continue;
                }
                data.tile.isDarkened = isDarkened;
            }
        }
        UpdateTileColors(animate);
    }

    public void HideAllGridTiles()
    {
        for (int i = 0; i < _tileHolder.childCount; i++)
        {
            Transform child = _tileHolder.GetChild(i);
            tk2dSprite sprite = child.gameObject.GetComponent<tk2dSprite>();
            if (sprite != null)
            {
                // This fades the sprite alpha only and does not disable renderers. The fade is
                // targeted on the tile, so the DOTween.Kill in UpdateTileColors stops it.
                DOTween.To(()=>sprite.color, x=> sprite.color = x, new Color(sprite.color.r, sprite.color.g, sprite.color.b, 0), 0.8f).SetEase(Ease.Linear).SetTarget(child.GetComponent<GameGridTile>());
            }
        }
    }

    /// <summary>
    /// Updates the tile colors based on tiles that are dangerous.
    /// </summary>
    void UpdateTileColors(bool animate = true)
    {
        for (int y = 0; y < _gridData.Count; y++)
        {
            for (int x = 0; x < _gridData[y].Count; x++)
            {
                GameGridTileData gridTileData = _gridData[y][x];
                if (gridTileData == null)
                {
                    continue;
                }
                if (gridTileData.tile == null)
                {
                    continue;
                }
                bool prevDangerous = gridTileData.tile.isDangerous;
                bool isDangerous = false;
                bool requiresUpdate = false;
                // A tile is dangerous if any registered owner lists it. Removing one owner leaves
                // the tile dangerous while another owner still lists it.
                foreach (KeyValuePair<object, List<GameGridTileData>> kvp in dangerousTiles)
                {
                    if(kvp.Value.Contains(gridTileData))
                    {
                        isDangerous = true;
                        gridTileData.tile.isDangerous = true;
                        break;
                    }
                }
                if (!isDangerous)
                {
                    if(gridTileData.tile.isDangerous)
                    {
                        gridTileData.tile.isDangerous = false;
                    }
                }
                if(!gridTileData.tile.isDangerous)
                {
                    if(gridTileData.tile.isDarkened)
                    {
                        // Because of the "or", this is true for any colour unless the two darkened
                        // colours are equal, so a darkened tile is retinted on every call.
                        if(gridTileData.tile.color != tileDarkenedColor1 || gridTileData.tile.color != tileDarkenedColor2)
                        {
                            requiresUpdate = true;
                        }
                    }
                    else
                    {
                        if (gridTileData.tile.color == tileDarkenedColor1 || gridTileData.tile.color == tileDarkenedColor2)
                        {
                            requiresUpdate = true;
                        }
                    }
                }
                if (prevDangerous != gridTileData.tile.isDangerous || requiresUpdate)
                {
                    Color targetColor;
                    if(gridTileData.tile.isDangerous)
                    {
                        // The danger colours swap their parity compared with the normal and
                        // darkened colours. With the current values both danger colours are equal,
                        // so the swap has no visible effect.
                        targetColor = ((x + y) % 2 == 0) ? tileDangerColor2 : tileDangerColor1;
                    }
                    else if (gridTileData.tile.isDarkened)
                    {
                        targetColor = ((x + y) % 2 == 0) ? tileDarkenedColor1 : tileDarkenedColor2;
                    }
                    else
                    {
                        targetColor = ((x + y) % 2 == 0) ? tileColor1 : tileColor2;
                    }

                    // Tweens are targeted on the tile, so this kill stops both the running fade
                    // and any looping danger pulse before a new colour is applied.
                    DOTween.Kill(gridTileData.tile);
                    // The renderer is re-enabled before fading, because a tile faded to zero alpha
                    // earlier was disabled.
                    gridTileData.tile.GetComponent<Renderer>().enabled = true;
                    if (animate)
                    {
                        GameGridTile currentTile = gridTileData.tile;
                        // The pulse starts only after the fade completes, and only if the tile is
                        // still dangerous at that moment.
                        DOTween.To(() => currentTile.color, color => currentTile.color = color, targetColor, 0.5f).SetEase(Ease.InOutQuint).OnComplete(() =>
                        {
                            if (currentTile.color.a <= 0.001f)
                            {
                                currentTile.GetComponent<Renderer>().enabled = false;
                            }
                            if (currentTile.isDangerous)
                            {
                                // The pulse moves between the danger colour and a copy with
                                // doubled alpha, capped at 1. A 0.235 alpha pulses up to 0.47 and
                                // back, in a yoyo loop that never ends.
                                targetColor.a = Mathf.Min(1, targetColor.a * 2);
                                DOTween.To(() => currentTile.color, color => currentTile.color = color, targetColor, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetTarget(currentTile);
                            }
                        }).SetTarget(currentTile);
                    }
                    else
                    {
                        gridTileData.tile.color = targetColor;
                        if (gridTileData.tile.color.a <= 0.001f)
                        {
                            gridTileData.tile.GetComponent<Renderer>().enabled = false;
                        }
                        if (gridTileData.tile.isDangerous)
                        {
                            targetColor.a = Mathf.Min(1, targetColor.a * 2);
                            DOTween.To(() => gridTileData.tile.color, color => gridTileData.tile.color = color, targetColor, 1.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo).SetTarget(gridTileData.tile);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Gets the grid.
    /// </summary>
    /// <value>The grid.</value>
    public Grid2D grid
    {
        get
        {
            return _grid;
        }
    }

    /// <summary>
    /// Gets the rows.
    /// </summary>
    /// <value>The rows.</value>
    public int rows
    {
        get
        {
            return _rows;
        }
    }

    /// <summary>
    /// Gets the columns.
    /// </summary>
    /// <value>The columns.</value>
    public int columns
    {
        get
        {
            return _columns;
        }
    }

    /// <summary>
    /// Gets the width.
    /// </summary>
    /// <value>The width.</value>
    public float width
    {
        get
        {
            // width and height cover the logical board only; padding cells lie outside them.
            return _grid.tileWidth * _columns;
        }
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <value>The height.</value>
    public float height
    {
        get
        {
            return _grid.tileHeight * _rows;
        }
    }

    /// <summary>
    /// Gets the offset multiplier
    /// </summary>
    /// <value>The offset multiplier</value>
    public Vector2 offsetMultiplier
    {
        get
        {
            return _offsetMultiplier;
        }
    }

    /// <summary>
    /// Gets the size of the half tiles
    /// </summary>
    public float halfTileSizeX
    {
        get
        {
            return tileSize.x * 0.5f;
        }
    }

    /// <summary>
    /// Gets the size of the half tiles
    /// </summary>
    public float halfTileSizeY
    {
        get
        {
            return tileSize.y * 0.5f;
        }
    }

    /// <summary>
    /// Gets the size of the diagonal of a tile, AKA sqrt(x^2 + y^2)
    /// </summary>
    /// <value>The size of the tile diagonal.</value>
    public float tileSizeDiagonal
    {
        get
        {
            return Mathf.Sqrt((tileSize.x * tileSize.x) + (tileSize.y * tileSize.y));
        }
    }

    /// <summary>
    /// Gets half of the tileSizeDiagonal
    /// </summary>
    /// <value>The size of half tile diagonal.</value>
    public float halfTileSizeDiagonal
    {
        get
        {
            return tileSizeDiagonal * 0.5f;
        }
    }
    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <value>The instance.</value>
    public static GameGrid instance
    {
        get
        {
            return _instance;
        }
    }
}
