/*
 * Drives the state machines of the enemies and the death ball on Stage_1-1, by calling ChangeState
 * directly, starting enemy turns, swiping and playing frames. The tests then check animation
 * clips, grid cells, tile danger and whose turn it is. Pieces are looked up by name under
 * GameController/Board. The expected cells assume that stage's layout, with the biter starting on
 * 1,1 and Blossom standing on 1,4. Once an attack ends, PuzzleModeController.nonIdleStates is
 * expected to be empty again.
 */
using UnityEngine;
using Xunit;

public class EnemyTests : PlayTest
{
	/// <summary>
	/// Find asserts that an object with that name exists under the board, and GetComponent gives
	/// null when the object lacks a T.
	/// </summary>
	private static T Piece<T>(string name) where T : Component
	{
		return Find<T>("GameController/Board/" + name);
	}

	/// <summary>
	/// Reads the tile at a cell of the current GameGrid.instance, so it can only be called after a
	/// stage has loaded.
	/// </summary>
	private static GameGridTile Tile(int x, int y)
	{
		return GameGrid.instance.GetDataAtGridPosition(new Point(x, y)).tile;
	}

	[Fact]
	public void EnemiesStartIdleAndAnAlertMarksTheTilesAroundUntilItEnds()
	{
		LoadStage(Stage.ID_01_01);
		// All four enemies begin in IDLE.
		foreach (string name in new[] { "Enemy", "GreenEnemy", "BlueEnemy", "TurtleEnemy" })
		{
			Assert.Equal(PPGirlAIStateNames.IDLE, Piece<EnemyActor>(name).puzzleStateMachine.activeStateName);
		}
		EnemyActor enemy = Piece<EnemyActor>("Enemy");
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.ALERT);
		Assert.Equal("AlertIntro", enemy.animationController.currentClip.name);
		// The biter on 1,1 marks 0,0, 2,2 and 1,2, but not its own cell and not 3,3, two cells
		// away.
		Assert.True(Tile(0, 0).isDangerous && Tile(2, 2).isDangerous && Tile(1, 2).isDangerous);
		Assert.False(Tile(1, 1).isDangerous || Tile(3, 3).isDangerous);
		// 1.1 s is 66 frames, which is past the AlertIntro clip.
		Run(1.1f);
		Assert.Equal("AlertLoop", enemy.animationController.currentClip.name);
		// Faded to the danger red, now pulsing its alpha.
		Assert.Equal(1f, Tile(0, 0).color.r, 3);
		Assert.Equal(0f, Tile(0, 0).color.g, 3);
		Assert.InRange(Tile(0, 0).color.a, 0.235f, 0.47f);

		// Going idle clears the danger at once, but the colours need up to 0.6 s to return to the
		// checker pattern.
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.IDLE);
		Assert.False(Tile(0, 0).isDangerous);
		Run(0.6f);
		Assert.Equal(Color.white, Tile(0, 0).color);
		Assert.Equal(Color.black, Tile(1, 0).color);
	}

	[Fact]
	public void ADizzyEnemySitsOutTwoEnemyTurns()
	{
		LoadStage(Stage.ID_01_01);
		EnemyActor enemy = Piece<EnemyActor>("Enemy");
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.DIZZY);
		// Entering DIZZY starts the animator at frame 88, and 2.5 s later the animator is still
		// within 88 to 135.
		Assert.Equal(88, enemy.animationController.animator.currentFrame);
		Run(2.5f);
		Assert.InRange(enemy.animationController.animator.currentFrame, 88, 135);

		// The enemy stays dizzy through the first turn and counts as done, is idle by the second
		// turn, and has actions left at the third.
		TurnController.instance.StartEnemyTurn();
		Assert.Equal(PPGirlAIStateNames.DIZZY, enemy.puzzleStateMachine.activeStateName);
		Assert.True(enemy.HasFinishedAllActions);
		TurnController.instance.StartEnemyTurn();
		Assert.Equal(PPGirlAIStateNames.IDLE, enemy.puzzleStateMachine.activeStateName);

		TurnController.instance.StartEnemyTurn();
		Assert.False(enemy.HasFinishedAllActions);
	}

	[Fact]
	public void GoingIdleSnapsAnEnemyHomeOnlyInPuzzleMode()
	{
		LoadStage(Stage.ID_01_01);
		EnemyActor enemy = Piece<EnemyActor>("Enemy");
		Vector3 away = new Vector3(33, 44, 0);
		enemy.transform.position = away;
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.DIZZY);
		// In puzzle mode, the return to IDLE puts the enemy back at its GameGridObject
		// homePosition.
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.IDLE);
		Assert.Equal(enemy.GameGridObject.homePosition, enemy.transform.position);

		// After 30 landscape frames the game is in action mode, and the same state change leaves
		// the moved enemy where it is.
		Run(0.5f, LANDSCAPE);
		enemy.transform.position = away;
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.DIZZY);
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.IDLE);
		Assert.Equal(away, enemy.transform.position);
	}

	[Fact]
	public void ADizzyTurtleDropsItsTargetsAndLetsAttacksThrough()
	{
		LoadStage(Stage.ID_01_01);
		EnemyTurtleActor turtle = Piece<EnemyTurtleActor>("TurtleEnemy");
		GameObject bullseye = new GameObject("Bullseye");
		turtle.mortarBullseyes.Add(bullseye);
		turtle.GameGridObject.isStatic = true;

		turtle.puzzleStateMachine.ChangeState(PPGirlAIStateNames.DIZZY, 1);
		Run(FRAME);
		// Unity's == treats a destroyed object as null, so this checks that the bullseye was
		// destroyed within one frame.
		Assert.True(bullseye == null);
		Assert.False(turtle.GameGridObject.isStatic);
		Assert.Equal("Dizzy", turtle.animationController.currentClip.name);
		// An enemy turn ends the dizzy spell and makes the turtle static again.
		TurnController.instance.StartEnemyTurn();
		Assert.Equal("Idle", turtle.animationController.currentClip.name);
		Assert.True(turtle.GameGridObject.isStatic);
	}

	[Fact]
	public void TheTurtleHidesForTheLengthOfItsIntro()
	{
		LoadStage(Stage.ID_01_01);
		EnemyTurtleActor turtle = Piece<EnemyTurtleActor>("TurtleEnemy");
		TurnController.instance.StartEnemyTurn();
		Assert.Equal("HideIntro", turtle.animationController.currentClip.name);
		// 0.8 s (48 frames) is too short and 1.2 s (72 frames) is long enough, so the hiding ends
		// somewhere between the two.
		Run(0.8f);
		Assert.False(turtle.HasFinishedAllActions);
		Run(0.4f);
		Assert.True(turtle.HasFinishedAllActions);
		Assert.Equal("HideIdle", turtle.animationController.currentClip.name);
	}

	[Fact]
	public void TheGreenAlertAimsAtTheNearestGirlAndTurnsWithTheScreen()
	{
		LoadStage(Stage.ID_01_01);
		EnemyGreenActor green = Piece<EnemyGreenActor>("GreenEnemy");
		// Bubbles is marked dead so that she is left out of the choice of target.
		Piece<PPGirl>("Bubbles").isDead = true;
		green.puzzleStateMachine.ChangeState(PPGirlAIStateNames.ALERT, new object[] { null });
		// The alert opens with a downward dash intro and marks 3,2 as dangerous.
		Assert.Equal("DashDownIntro", green.animationController.currentClip.name);
		Assert.True(Tile(3, 2).isDangerous);

		Run(0.5f, LANDSCAPE);
		// After 30 landscape frames the screen has turned, and the same alert plays the upward
		// clip.
		Assert.Equal("DashUpIntroLoop", green.animationController.currentClip.name);
		Run(0.6f);
		Assert.True(green.HasFinishedAllActions);
	}

	[Fact]
	public void TheGreenDashHitsTheGirlInItsLineAndEndsTheDasher()
	{
		LoadStage(Stage.ID_01_01);
		EnemyGreenActor green = Piece<EnemyGreenActor>("GreenEnemy");
		PPGirl buttercup = Piece<PPGirl>("Buttercup");
		// The GridDirection argument aims the dash down, and while the dash runs its state is
		// listed in nonIdleStates.
		green.puzzleStateMachine.ChangeState(PPGirlAIStateNames.ATTACK, GridDirection.down);
		Assert.Equal(PPGirlAIStateNames.ATTACK, green.puzzleStateMachine.activeStateName);
		Assert.NotEmpty(PuzzleModeController.nonIdleStates);
		Run(1.5f);

		Assert.True(green == null);
		// green == null uses Unity's check for destroyed objects, yet the C# reference can still
		// read destroyedBySuicide.
		Assert.True(green.destroyedBySuicide);
		Assert.Empty(PuzzleModeController.nonIdleStates);
		Assert.Null(GameGrid.instance.GetObjectAtGridPosition(new Point(3, 3)));
		Assert.Contains(StatusEffectType.GreenSlow, buttercup.statusEffects);
		Assert.False(buttercup.isDead);
		// Buttercup is slowed but alive, and a DamageInfo of 2 then kills her.
		buttercup.GetComponent<ReactToDamage>().React(new DamageInfo(2, null));
		Assert.True(buttercup.isDead);
	}

	[Fact]
	public void TheBiterLungesBitesTheGirlAndSettlesBesideHer()
	{
		LoadStage(Stage.ID_01_01);
		EnemyActor enemy = Piece<EnemyActor>("Enemy");
		PPGirl blossom = Piece<PPGirl>("Blossom");
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.ATTACK, blossom.transform);
		// After 0.3 s (18 frames) of the attack, the biter has not yet left 1,1.
		Run(0.3f);
		Assert.Equal(new Point(1, 1), enemy.GameGridObject.gridPosition);
		// Left before the intro's lunge frame, the lunge never starts.
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.IDLE);
		Run(1f);
		Assert.Equal(new Point(1, 1), enemy.GameGridObject.gridPosition);
		enemy.puzzleStateMachine.ChangeState(PPGirlAIStateNames.ATTACK, blossom.transform);
		// 4.3 s (258 frames) lets the second attack finish. The biter ends idle on 1,3, beside
		// Blossom on 1,4, snapped to that cell's world point.
		Run(4.3f);

		Assert.Equal(PPGirlAIStateNames.IDLE, enemy.puzzleStateMachine.activeStateName);
		Assert.Equal(new Point(1, 3), enemy.GameGridObject.gridPosition);
		Assert.Equal(GameGrid.instance.grid.GridToWorldPosition(1, 3), enemy.transform.position);
		Assert.Equal(-0.03f, enemy.animationController.transform.localPosition.z, 4);
		Assert.Empty(PuzzleModeController.nonIdleStates);
		// Each React with a damage of 1 counts: the first leaves Blossom alive and the second
		// kills her.
		blossom.GetComponent<ReactToDamage>().React(new DamageInfo(1, null));
		Assert.False(blossom.isDead);
		blossom.GetComponent<ReactToDamage>().React(new DamageInfo(1, null));
		Assert.True(blossom.isDead);
	}

	[Fact]
	public void TheFreezerLeavesAnAuraAndEndsItsTurn()
	{
		LoadStage(Stage.ID_01_01);
		EnemyBlueFreezerActor freezer = Piece<EnemyBlueFreezerActor>("BlueEnemy");
		TurnController.instance.StartEnemyTurn();
		// The turn is started first, and the attack then opens straight on AttackOutro.
		freezer.puzzleStateMachine.ChangeState(PPGirlAIStateNames.ATTACK);
		Assert.Equal("AttackOutro", freezer.animationController.currentClip.name);
		Run(0.2f);
		// The aura is found by its clone name and must sit at the freezer's position.
		GameObject aura = EngineHost.Find("FreezeAura (Clone)");
		Assert.True(aura != null);
		Assert.Equal(freezer.transform.position, aura.transform.position);
		// The freezer's turn is still running 0.2 s in, and it ends within the next second with
		// the freezer back in IDLE.
		Assert.False(freezer.HasFinishedAllActions);
		Run(1f);
		Assert.True(freezer.HasFinishedAllActions);
		Assert.Equal(PPGirlAIStateNames.IDLE, freezer.puzzleStateMachine.activeStateName);
	}

	[Fact]
	public void AThrownDeathBallLoopsOnceAtTheEdgeAndAGirlCatchesIt()
	{
		LoadStage(Stage.ID_01_01);
		// The loop count is reset once here, and not between the two throws below.
		PuzzleModeController.ResetLoopCount();
		DeathBall ball = Piece<DeathBall>("DeathBall");
		GameGrid.instance.RemoveFromGrid(ball.GetComponent<GameGridObject>());
		GameGrid.instance.AddToGrid(ball.GetComponent<GameGridObject>(), new Point(4, 4));
		// Thrown right from 4,4, the ball wraps past the right edge to 0,4 and is caught there
		// within 2 s (120 frames).
		ball.puzzleStateMachine.ChangeState(PPGirlAIStateNames.THROWN, GridDirection.right);
		Run(2f);
		Assert.Equal(PPGirlAIStateNames.CAUGHT, ball.puzzleStateMachine.activeStateName);
		Assert.Equal(new Point(0, 4), ball.GetComponent<GameGridObject>().gridPosition);
		Assert.Equal("Catch", ball.animationController.currentClip.name);

		GameGrid.instance.RemoveFromGrid(ball.GetComponent<GameGridObject>());
		GameGrid.instance.AddToGrid(ball.GetComponent<GameGridObject>(), new Point(2, 3));
		// Thrown left from 2,3, the ball is expected to be in THROWN_LOOP after 3 s, stopped on
		// 0,3 at that cell's world point.
		ball.puzzleStateMachine.ChangeState(PPGirlAIStateNames.THROWN, GridDirection.left);
		Run(3f);
		Assert.Equal(PPGirlAIStateNames.THROWN_LOOP, ball.puzzleStateMachine.activeStateName);
		Assert.Equal(new Point(0, 3), ball.GetComponent<GameGridObject>().gridPosition);
		Assert.Equal(GameGrid.instance.grid.GridToWorldPosition(0, 3), ball.transform.position);
	}

	[Fact]
	public void ASwipeThrowsTheBallThroughAnEnemyThenTheEnemiesAreAlertedAndNextTurnAttack()
	{
		LoadStage(Stage.ID_01_01);
		DeathBall ball = Piece<DeathBall>("DeathBall");
		EnemyActor blue = Piece<EnemyActor>("BlueEnemy");
		EnemyActor biter = Piece<EnemyActor>("Enemy");
		EnemyGreenActor green = Piece<EnemyGreenActor>("GreenEnemy");
		// Swipes are given in world space; Swipe converts them to screen points through the
		// camera.
		Vector3 down = new Vector3(0, -Scenes.TILE_SIZE, 0);
		// A swipe from an empty tile, or a tap on the ball, does nothing.
		Swipe(Tile(0, 0).transform.position, Tile(0, 0).transform.position + down);
		Swipe(ball.transform.position, ball.transform.position);
		Assert.Equal(PPGirlAIStateNames.IDLE, ball.puzzleStateMachine.activeStateName);

		// In the real throw, the ball moves down and stuns the freezer in its path into DIZZY,
		// then ends caught on 2,3. The other enemies turn to ALERT as the enemy turn begins.
		Swipe(ball.transform.position, ball.transform.position + down);
		Run(0.7f);
		Assert.Equal(PPGirlAIStateNames.CAUGHT, ball.puzzleStateMachine.activeStateName);
		Assert.Equal(new Point(2, 3), ball.GetComponent<GameGridObject>().gridPosition);
		Assert.Equal(PPGirlAIStateNames.DIZZY, blue.puzzleStateMachine.activeStateName);
		Assert.Equal(PPGirlAIStateNames.ALERT, biter.puzzleStateMachine.activeStateName);
		Assert.Equal(PPGirlAIStateNames.ALERT, green.puzzleStateMachine.activeStateName);
		Assert.True(Tile(0, 0).isDangerous);
		Assert.False(TurnController.instance.playerTurn);
		// During the enemy turn a swipe on the ball does nothing.
		Swipe(ball.transform.position, ball.transform.position + down);
		Assert.Equal(PPGirlAIStateNames.CAUGHT, ball.puzzleStateMachine.activeStateName);
		// One more second (60 frames) finishes the enemy turn.
		Run(1f);
		Assert.True(TurnController.instance.playerTurn);

		// Thrown left, it loops back through the stunned freezer, which does not survive a second hit.
		Swipe(ball.transform.position, ball.transform.position - new Vector3(Scenes.TILE_SIZE, 0, 0));
		// 2.5 s later the biter is attacking during the enemy turn. After 3 s more, the freezer
		// and the green enemy are destroyed and the biter ends idle on 1,3.
		Run(2.5f);
		Assert.Equal(PPGirlAIStateNames.ATTACK, biter.puzzleStateMachine.activeStateName);
		Assert.False(TurnController.instance.playerTurn);
		Run(3f);
		Assert.True(blue == null);
		Assert.True(green == null);
		Assert.Equal(PPGirlAIStateNames.IDLE, biter.puzzleStateMachine.activeStateName);
		Assert.Equal(new Point(1, 3), biter.GameGridObject.gridPosition);
		// The freezer, dying off the board as the turn began, sat it out and left no danger behind.
		Assert.DoesNotContain(Object.FindObjectsOfType<GameGridTile>(), tile => tile.isDangerous);
		Assert.True(TurnController.instance.playerTurn);
	}
}
