using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BoardTests : PlayTest
{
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
		LoadBoardWithout(new Vector2(2, 0), new Vector2(2, 1), new Vector2(2, 2), new Vector2(2, 3));
		Grid2D grid = GameGrid.instance.grid;
		List<Vector3> path = GameGrid.instance.GetPath(new Point(0, 0), new Point(4, 0));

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
		LoadBoardWithout(new Vector2(2, 0), new Vector2(2, 1), new Vector2(2, 2), new Vector2(2, 3), new Vector2(2, 4));
		Assert.Empty(GameGrid.instance.GetPath(new Point(0, 0), new Point(4, 0)));
		Assert.Equal(2, GameGrid.instance.GetPath(new Point(0, 0), new Point(1, 1)).Count);
	}

	[Fact]
	public void TheBoardLaysOutCheckeredTilesAndPlacesPiecesOnThem()
	{
		LoadStage(Stage.ID_01_01);
		GameGrid grid = GameGrid.instance;
		Assert.Equal(25, Find("GameController/GameGrid/Tiles").transform.childCount);
		Assert.Equal(Color.white, grid.GetDataAtGridPosition(new Point(0, 0)).tile.color);
		Assert.Equal(Color.black, grid.GetDataAtGridPosition(new Point(1, 0)).tile.color);
		Assert.Equal(new Vector3(-200, 200, 0), grid.grid.GridToWorldPosition(0, 0));
		Assert.Equal(new Point(3, 2), grid.grid.WorldToGridPosition(new Vector3(149, -1, 0)));
		Assert.Equal(new Point(1, -1), grid.grid.WorldToGridDirection(new Vector3(120, 80, 0)));

		GameGridObject blossom = Find<GameGridObject>("GameController/Board/Blossom");
		Assert.Same(blossom, grid.GetObjectAtGridPosition(new Point(1, 4)));
		Assert.Equal(grid.grid.GridToWorldPosition(1, 4), blossom.transform.position);
		Assert.Equal(-0.04f, blossom.transform.FindChild("Anim").localPosition.z, 4);
		Assert.Equal(new Vector3(-100, -200, 0), blossom.homePosition);
	}

	[Fact]
	public void LeavingTheBoardWrapsToTheOtherEdge()
	{
		LoadStage(Stage.ID_01_01);
		GameGridLoopResult left = GameGrid.instance.GetLoopResult(new Point(0, 2), GridDirection.left);
		Assert.Equal(new Point(4, 2), left.position);
		Assert.Equal(GridDirection.left, left.direction);
		Assert.Equal(new Point(1, 0), GameGrid.instance.GetLoopResult(new Point(1, 4), GridDirection.down).position);
	}

	[Fact]
	public void SwappingMovesAPieceAndTakingTheTopLeavesTheOneBelow()
	{
		LoadStage(Stage.ID_01_01);
		GameGrid grid = GameGrid.instance;
		GameGridObject enemy = Find<GameGridObject>("GameController/Board/Enemy");
		grid.SwapObjects(new Point(1, 1), new Point(1, 2));
		Assert.Equal(new Point(1, 2), enemy.gridPosition);
		Assert.Equal(new Point(1, 1), enemy.prevGridPosition);
		Assert.Null(grid.GetObjectAtGridPosition(new Point(1, 1)));

		GameGridObject green = Find<GameGridObject>("GameController/Board/GreenEnemy");
		grid.RemoveFromGrid(green);
		grid.AddToGrid(green, new Point(1, 2), false);
		Assert.Same(green, grid.RemoveFromGrid(new Point(1, 2)));
		Assert.Same(enemy, grid.GetObjectAtGridPosition(new Point(1, 2)));
	}
}
