/*
 * Exercises the puzzle grid through a loaded stage: pathfinding around spots a spawner leaves out,
 * tile and piece layout, loop padding and portals, danger marking by owner, wrapping, swapping and
 * stacking. Each test loads a fresh scene and then reads the static GameGrid.instance, or a second
 * GameGrid that LoopingBoard builds beside the stage's own. The expected coordinates assume a 5 by
 * 5 board whose cell 0,0 sits at world -200, 200, with cells 100 units apart and grid y growing as
 * world y falls.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoardTests : PlayTest
{
	/// <summary>
	/// Builds a spawner whose invalidSpots hold the given cells and loads Stage_1-1 with it.
	/// stageID and spawnerAsset are static and are assigned before LoadLevel. Run(0.1f) then plays
	/// 6 frames (0.1 / (1/60), rounded) so the board is laid out before the test reads it.
	/// </summary>
	private void LoadBoardWithout(params Vector2[] invalidSpots)
	{
		Spawner spawner = ScriptableObject.CreateInstance<Spawner>();
		spawner.invalidSpots.AddRange(invalidSpots);
		SpawnerManager.stageID = Stage.ID_01_01;
		Loading.spawnerAsset = spawner;
		Application.LoadLevel("Stage_1-1");
		Run(0.1f);
	}

	[Fact]
	public void APathGoesAroundTheSpotsTheStageLeavesOut()
	{
		// Column 2 is closed for rows 0 to 3, which leaves 2,4 as the only gap between the start
		// at 0,0 and the end at 4,0.
		LoadBoardWithout(new Vector2(2, 0), new Vector2(2, 1), new Vector2(2, 2), new Vector2(2, 3));
		Grid2D grid = GameGrid.instance.grid;
		List<Vector3> path = GameGrid.instance.GetPath(new Point(0, 0), new Point(4, 0));

		// Nine points make 8 steps, and the midpoint at index 4 must be the gap cell. A step under
		// 1.5 tiles allows a straight move (1 tile) or a diagonal one (about 1.41 tiles), but no
		// jump.
		Assert.Equal(9, path.Count);
		Assert.Equal(grid.GridToWorldPosition(0, 0), path[0]);
		Assert.Equal(grid.GridToWorldPosition(2, 4), path[4]);
		Assert.Equal(grid.GridToWorldPosition(4, 0), path[8]);
		for (int i = 1; i < path.Count; i++)
		{
			Assert.True(Vector3.Distance(path[i - 1], path[i]) < Scenes.TILE_SIZE * 1.5f);
		}
	}

	[Fact]
	public void AWalledOffEndHasNoPath()
	{
		// All five cells of column 2 are closed here, so the right half cannot be reached.
		LoadBoardWithout(new Vector2(2, 0), new Vector2(2, 1), new Vector2(2, 2), new Vector2(2, 3), new Vector2(2, 4));
		Assert.Empty(GameGrid.instance.GetPath(new Point(0, 0), new Point(4, 0)));
		// A neighbouring diagonal cell still gets a path of two points, the start and the end.
		Assert.Equal(2, GameGrid.instance.GetPath(new Point(0, 0), new Point(1, 1)).Count);
	}

	[Fact]
	public void TheBoardLaysOutCheckeredTilesAndPlacesPiecesOnThem()
	{
		LoadStage(Stage.ID_01_01);
		GameGrid grid = GameGrid.instance;
		// The 25 tile objects are one for each cell of the 5 by 5 board.
		Assert.Equal(25, Find("GameController/GameGrid/Tiles").transform.childCount);
		// Colours alternate with x + y: 0,0 is even and white, and 1,0 is odd and black.
		Assert.Equal(Color.white, grid.GetDataAtGridPosition(new Point(0, 0)).tile.color);
		Assert.Equal(Color.black, grid.GetDataAtGridPosition(new Point(1, 0)).tile.color);
		Assert.Equal(new Vector3(-200, 200, 0), grid.grid.GridToWorldPosition(0, 0));
		// 149 - (-200) = 349 is 3.49 cells across, and 200 - (-1) = 201 is 2.01 cells down, so the
		// point lies inside cell 3,2.
		Assert.Equal(new Point(3, 2), grid.grid.WorldToGridPosition(new Vector3(149, -1, 0)));
		// A world move right and up becomes +1 in x and -1 in grid y, because the vertical axis is
		// flipped.
		Assert.Equal(new Point(1, -1), grid.grid.WorldToGridDirection(new Vector3(120, 80, 0)));

		GameGridObject blossom = Find<GameGridObject>("GameController/Board/Blossom");
		Assert.Same(blossom, grid.GetObjectAtGridPosition(new Point(1, 4)));
		Assert.Equal(grid.grid.GridToWorldPosition(1, 4), blossom.transform.position);
		Assert.Equal(-0.04f, blossom.transform.FindChild("Anim").localPosition.z, 4);
		// homePosition is the world point of cell 1,4: -200 + 100 across and 200 - 4 * 100 down.
		Assert.Equal(new Vector3(-100, -200, 0), blossom.homePosition);
		Assert.Equal(4, grid.GetAllObjectsInRadiusOfPosition(new Point(1, 3), 1).Length);

		// A placed piece is not placed a second time elsewhere.
		grid.AddToGrid(blossom, new Point(0, 0));
		// The abort is logged as an error, and TakeErrors removes it so that Dispose does not fail
		// the test for it.
		Assert.Equal(1, TakeErrors("AddToGrid aborted"));
		Assert.Null(grid.GetObjectAtGridPosition(new Point(0, 0)));
		Assert.Equal(new Point(1, 4), blossom.gridPosition);

		// Clearing the board keeps a never-removed piece, still placed.
		blossom.neverRemoveObj = true;
		grid.Clear();
		// Clear empties ordinary cells such as 1,1, while blossom stays recorded at 1,4, so the
		// second AddToGrid aborts just as the first did.
		Assert.Null(grid.GetObjectAtGridPosition(new Point(1, 1)));
		grid.AddToGrid(blossom, new Point(0, 0));
		Assert.Equal(1, TakeErrors("AddToGrid aborted"));
		Assert.Same(blossom, grid.GetObjectAtGridPosition(new Point(1, 4)));
	}

	/// <summary>A second board beside the stage's, padded one cell deep on each axis.</summary>
	private GameGrid LoopingBoard(GameGridLoopMode mode, params Point[] portalPairs)
	{
		LoadStage(Stage.ID_01_01);
		GameObject go = new GameObject("LoopingGrid");
		// The object is inactive while the component is added, so its fields are set before Unity
		// runs Awake and OnEnable on activation.
		go.SetActive(false);
		GameGrid grid = go.AddComponent<GameGrid>();
		grid.tileSize = new Vector2(Scenes.TILE_SIZE, Scenes.TILE_SIZE);
		grid.loopMode = mode;
		// A depth of 1 gives one padding cell on each side, columns -1 and 5, for looping row 2.
		grid.rowLoopDepth = 1;
		grid.columnLoopDepth = 1;
		grid.loopingRows.Add(2);
		for (int i = 0; i < portalPairs.Length; i++)
		{
			// Consecutive points pair up: i / 2 makes indices 0 and 1 portal 0, and indices 2 and
			// 3 portal 1.
			grid.AddPortalPosition(portalPairs[i], i / 2);
		}
		go.SetActive(true);
		Run(FRAME);
		return grid;
	}

	[Fact]
	public void OnlyALoopingRowHasPaddingCellsAndItsEndsWrapIntoThem()
	{
		GameGrid grid = LoopingBoard(GameGridLoopMode.RowColumn);
		// The true argument admits padding cells. -1,2 is padding of looping row 2, while 6,2 lies
		// beyond a depth of 1.
		Assert.True(grid.IsGridPositionInBounds(new Point(-1, 2), true));
		Assert.False(grid.IsGridPositionInBounds(new Point(-1, 2)));
		Assert.False(grid.IsGridPositionInBounds(new Point(6, 2), true));
		// No column loops, so there is no padding above or below.
		Assert.False(grid.IsGridPositionInBounds(new Point(2, -1), true));
		// Leaving column 0 to the left lands in the far padding cell 5,2 rather than on column 4,
		// and the mirror case lands on -1,2.
		Assert.Equal(new Point(5, 2), grid.GetLoopResult(new Point(0, 2), GridDirection.left).position);
		Assert.Equal(new Point(-1, 2), grid.GetLoopResult(new Point(4, 2), GridDirection.right).position);

		GameGridObject piece = new GameObject("Piece").AddComponent<GameGridObject>();
		// Row 1 does not loop, so the add is refused and the piece gets no grid.
		grid.AddToGrid(piece, new Point(-1, 1));
		Assert.Null(piece.gameGrid);
		grid.AddToGrid(piece, new Point(5, 2));
		Assert.Same(piece, grid.GetObjectAtGridPosition(new Point(5, 2), true));
		// A piece in padding is found only when the padding flag is passed.
		Assert.Null(grid.GetObjectAtGridPosition(new Point(5, 2)));
	}

	[Fact]
	public void APortalSendsAPieceOutOfItsPartnerMovingBackOntoTheBoard()
	{
		// Portal 0 pairs -1,1 with 3,5, and portal 1 pairs 5,0 with 1,-1; all four points lie in
		// padding.
		GameGrid grid = LoopingBoard(GameGridLoopMode.Portal, new Point(-1, 1), new Point(3, 5), new Point(5, 0), new Point(1, -1));
		Assert.Equal(0, grid.GetPortalIDByPosition(new Point(3, 5)));
		Assert.Equal(1, grid.GetPortalIDByPosition(new Point(5, 0)));
		Assert.Equal(-1, grid.GetPortalIDByPosition(new Point(-1, 0)));

		// The exit direction points back onto the board from the partner's side: leaving left
		// through -1,1, the piece comes out of 3,5 moving up.
		GameGridLoopResult result = grid.GetLoopResult(new Point(-1, 1), GridDirection.left);
		Assert.Equal(new Point(3, 5), result.position);
		Assert.Equal(GridDirection.up, result.direction);
		result = grid.GetLoopResult(new Point(3, 5), GridDirection.down);
		Assert.Equal(new Point(-1, 1), result.position);
		Assert.Equal(GridDirection.right, result.direction);
		result = grid.GetLoopResult(new Point(5, 0), GridDirection.right);
		Assert.Equal(new Point(1, -1), result.position);
		Assert.Equal(GridDirection.down, result.direction);

		// Beside the portals the padding holds nothing.
		GameGridObject piece = new GameObject("Piece").AddComponent<GameGridObject>();
		grid.AddToGrid(piece, new Point(-1, 0));
		Assert.Null(piece.gameGrid);
		grid.AddToGrid(piece, new Point(-1, 1));
		Assert.Same(piece, grid.GetObjectAtGridPosition(new Point(-1, 1), true));

		// Portals cleared and laid anew pair by their new IDs alone.
		grid.ClearPortalPositions();
		grid.AddPortalPosition(new Point(-1, 3), 2);
		grid.AddPortalPosition(new Point(3, -1), 2);
		// UpdatePortalPosition runs after the new points are added. The old 3,5 then has no ID
		// (-1), and the two new points are joined by ID 2.
		grid.UpdatePortalPosition();
		Assert.Equal(-1, grid.GetPortalIDByPosition(new Point(3, 5)));
		Assert.Equal(2, grid.GetPortalIDByPosition(new Point(-1, 3)));
		result = grid.GetLoopResult(new Point(-1, 3), GridDirection.left);
		Assert.Equal(new Point(3, -1), result.position);
		Assert.Equal(GridDirection.down, result.direction);
	}

	[Fact]
	public void ATileStaysDangerousWhileAnyOwnerListsItAndAModeChangeClearsAll()
	{
		LoadStage(Stage.ID_01_01);
		GameGrid grid = GameGrid.instance;
		// shared is listed by both owners, and single by the first owner only.
		GameGridTileData shared = grid.GetDataAtGridPosition(new Point(2, 2));
		GameGridTileData single = grid.GetDataAtGridPosition(new Point(3, 3));
		object first = new object();
		object second = new object();
		grid.SetTilesDangerous(first, new List<GameGridTileData> { shared, single });
		grid.SetTilesDangerous(second, new List<GameGridTileData> { shared });

		// Removal by one owner leaves a tile dangerous while another owner still lists it.
		grid.RemoveTilesAsDangerous(first);
		Assert.True(shared.tile.isDangerous);
		Assert.False(single.tile.isDangerous);
		grid.RemoveTilesAsDangerous(second);
		Assert.False(shared.tile.isDangerous);

		grid.SetTilesDangerous(first, new List<GameGridTileData> { shared });
		// Thirty landscape frames change the game mode. The test expects that change to clear the
		// danger and restore the checker colour of 2,2, which is even and so white.
		Run(0.5f, LANDSCAPE);
		Assert.False(shared.tile.isDangerous);
		Assert.Equal(Color.white, shared.tile.color);
	}

	[Fact]
	public void LeavingTheBoardWrapsToTheOtherEdge()
	{
		LoadStage(Stage.ID_01_01);
		// The stage's own board has no padding, so leaving column 0 to the left lands on column 4
		// and keeps the direction.
		GameGridLoopResult left = GameGrid.instance.GetLoopResult(new Point(0, 2), GridDirection.left);
		Assert.Equal(new Point(4, 2), left.position);
		Assert.Equal(GridDirection.left, left.direction);
		// Moving down from the bottom row 4 wraps to row 0.
		Assert.Equal(new Point(1, 0), GameGrid.instance.GetLoopResult(new Point(1, 4), GridDirection.down).position);
	}

	[Fact]
	public void SwappingMovesAPieceAndTakingTheTopLeavesTheOneBelow()
	{
		LoadStage(Stage.ID_01_01);
		GameGrid grid = GameGrid.instance;
		GameGridObject enemy = Find<GameGridObject>("GameController/Board/Enemy");
		// The swap moves the enemy from 1,1 into the empty 1,2 and records the cell it came from.
		grid.SwapObjects(new Point(1, 1), new Point(1, 2));
		Assert.Equal(new Point(1, 2), enemy.gridPosition);
		Assert.Equal(new Point(1, 1), enemy.prevGridPosition);
		Assert.Null(grid.GetObjectAtGridPosition(new Point(1, 1)));

		GameGridObject green = Find<GameGridObject>("GameController/Board/GreenEnemy");
		grid.RemoveFromGrid(green);
		// With false as the third argument, green is placed on 1,2 even though the enemy already
		// holds that cell.
		grid.AddToGrid(green, new Point(1, 2), false);
		// RemoveFromGrid by cell takes and returns the piece added last, which leaves the enemy
		// below it in place.
		Assert.Same(green, grid.RemoveFromGrid(new Point(1, 2)));
		Assert.Same(enemy, grid.GetObjectAtGridPosition(new Point(1, 2)));
	}
}
