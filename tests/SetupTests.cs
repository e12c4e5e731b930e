/*
 * Checks three setup rules on the first stage. GameSettings is the single Resources asset, and a
 * second instance logs an error and is gone a frame later. A new StagePath joins the spawner only
 * after its first frame and reports where its nodes stand when asked. A DebugButton removes itself
 * after one frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SetupTests : PlayTest
{
	[Fact]
	public void TheStageRunsOnTheOneSettingsAssetAndRefusesASecond()
	{
		LoadStage(Stage.ID_01_01);
		GameSettings settings = GameSettings.instance;
		Assert.Same(Resources.Load<GameSettings>("GameSettings"), settings);
		Assert.Equal(1, settings.maxLoops);

		GameSettings copy = ScriptableObject.CreateInstance<GameSettings>();
		// TakeErrors returns how many logged errors carried this message; exactly one is expected.
		Assert.Equal(1, TakeErrors("There is already a GameSettings asset"));
		Assert.Same(settings, GameSettings.instance);
		Run(FRAME);
		// Unity's == null is true for a destroyed object, which shows the copy was removed.
		Assert.True(copy == null);
	}

	[Fact]
	public void AStagePathJoinsTheSpawnerAfterItsFirstFrameAndGivesItsNodesWhereTheyStand()
	{
		LoadStage(Stage.ID_01_01);
		StagePath path = new GameObject("Path").AddComponent<StagePath>();
		for (int i = 0; i < 2; i++)
		{
			GameObject node = new GameObject("Node");
			node.transform.position = new Vector3(i * 100, 50, 0);
			path.path.Add(node);
		}
		Assert.DoesNotContain(path, SpawnerManager.instance.stagePaths);
		Run(FRAME);
		Assert.Contains(path, SpawnerManager.instance.stagePaths);

		// The node is moved after the path has registered, so getPathNodes must read positions at
		// call time rather than cache them.
		path.path[1].transform.position = new Vector3(7, 8, 0);
		Assert.Equal(new List<Vector3> { new Vector3(0, 50, 0), new Vector3(7, 8, 0) }, path.getPathNodes());
	}

	[Fact]
	public void ADebugButtonIsGoneAfterItsFirstFrame()
	{
		LoadStage(Stage.ID_01_01);
		GameObject button = new GameObject("DebugButton", typeof(tk2dUIItem), typeof(DebugButton));
		Run(FRAME);
		Assert.True(button == null);
	}
}
