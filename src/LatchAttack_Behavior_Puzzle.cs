/*
 * Lunge-and-bite attack on the grid. Enter aims at the target's grid direction and plays the intro
 * clip. From intro frame 17, Move steps tile by tile while Update carries the actor toward each
 * destination. Reaching a living player hands control to the AttackSequence coroutine, which
 * tweens onto the target, bites for 1 damage, tweens back and returns to idle. Any other stop goes
 * through StopMove, which plays Idle, kills a spawning enemy on the same tile and returns to idle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class LatchAttack_Behavior_Puzzle : State
{
    private EnemyActor actor;
    private GameGridObject gridObject;
    private Point direction;
    private Vector3 destination;
    private Vector3 worldDirection;
    /// <summary>
    /// Units per second for the grid steps. AttackSequence also uses it as the DOTween speed,
    /// because SetSpeedBased reads the duration argument as units per second.
    /// </summary>
    private float moveSpeed = 300f;
    private DamageInfo damageInfo;
    private Transform attackTarget;
    private bool allowMovement;
    private bool playSuccessOnArrival;

    public LatchAttack_Behavior_Puzzle(EnemyActor actor)
    {
        this.actor = actor;
        this.gridObject = actor.GetComponent<GameGridObject>();
        // Each bite deals 1 damage, with this actor's gameObject as the source.
        damageInfo = new DamageInfo(1, actor.gameObject);
    }

    public override void Enter(params object[] args)
    {
        PuzzleModeController.AddNonIdleState(this);
        PuzzleModeController.ResetLoopCount();
        attackTarget = (Transform)args[0];
        // The grid direction comes from the world vector pointing at the target.
        direction = GameGrid.instance.grid.WorldToGridDirection(attackTarget.position - actor.transform.position);
        allowMovement = true;
        actor.animationController.Play("AttackIntro");
        actor.animationController.AddToQueue("AttackLoop");
        // The actor stays still until intro frame 17. Then the handler unsubscribes itself so the
        // lunge starts only once; Exit unsubscribes it too, in case the state is left before.
        actor.animationController.animator.EnterFrame += OnIntroEnterFrame;
    }

    private void OnIntroEnterFrame(int currentFrame)
    {
        if (currentFrame >= 17)
        {
            actor.animationController.animator.EnterFrame -= OnIntroEnterFrame;
            Move(direction);
        }
    }

    private void Move(Point direction)
    {
        this.direction = direction;
        // The tile cases match the dash's Move, except that a living player starts AttackSequence
        // instead of dealing damage directly.
        GameGridTileData nextTileData = gridObject.gameGrid.GetDataAtGridPosition(gridObject.gridPosition + direction);
        if (nextTileData == null)
        {
            StopMove();
        }
        else if (nextTileData.topObject == null)
        {
            PlaySuccess(direction);
            destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                          new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
            worldDirection = (destination - actor.transform.position).normalized;
            gridObject.gameGrid.SwapObjects(gridObject.gridPosition, nextTileData.gridPosition);
        }
        else if (nextTileData.topObject.tag.Equals("Enemy") && !nextTileData.topObject.isStatic || nextTileData.topObject.tag.Equals("Interactable"))
        {
            PlaySuccess(direction);
            destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                          new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
            worldDirection = (destination - actor.transform.position).normalized;
            gridObject.RemoveFromGrid();
            GameGrid.instance.AddToGrid(gridObject, nextTileData.gridPosition, false);
        }
        else if (nextTileData.topObject.tag.Equals("Collectible"))
        {
            nextTileData.topObject.GetComponent<Collectible>().Collect(actor);
            PlaySuccess(direction);
            destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                          new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
            worldDirection = (destination - actor.transform.position).normalized;
            gridObject.gameGrid.SwapObjects(gridObject.gridPosition, nextTileData.gridPosition);
        }
        else if (nextTileData.topObject.tag.Equals("Player") && !nextTileData.topObject.GetComponent<PPGirl>().isDead)
        {
            PlaySuccess(direction);
            // The coroutine runs on GameController's instance, so it keeps running on its own. The
            // grid entry is not moved onto the player's tile, and homePosition is passed as the
            // return point.
            GameController.instance.StartCoroutine(AttackSequence(nextTileData.topObject.transform, gridObject.homePosition));
        }
        else if (nextTileData.topObject.tag.Equals("TileEffector"))
        {
            bool keepMoving = true;
            TileEffector tileEffector = nextTileData.topObject.GetComponent<TileEffector>();
            if (tileEffector is JelloBounceTile)
            {
                this.direction = ((JelloBounceTile)tileEffector).MoveDirection;
            }
            else if (tileEffector is SpikeTile && ((SpikeTile)tileEffector).SpikesActive)
            {
                keepMoving = false;
                StopMove();
            }
            tileEffector.AffectActor(actor);
            if (keepMoving)
            {
                if (!(tileEffector is JelloBounceTile))
                {
                    PlaySuccess(direction);
                }
                else
                {
                    playSuccessOnArrival = true;
                }
                destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                              new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
                worldDirection = (destination - actor.transform.position).normalized;
                gridObject.RemoveFromGrid();
                GameGrid.instance.AddToGrid(gridObject, nextTileData.gridPosition, false);
            }
        }
        else
        {
            StopMove();
        }
    }

    private void StopMove()
    {
        actor.ResetAnimationControllerRotation();
        actor.animationController.Play("Idle");
        GameGridTileData gridTileData = gridObject.gameGrid.GetDataAtGridPosition(gridObject.gridPosition);
        // Finds an enemy on the actor's current tile whose puzzle state machine is in SPAWN. If
        // there is one, it is killed with Die(true).
        GameGridObject spawnObject = gridTileData.gridObjects.Find((obj) =>
        {
            return obj.tag.Equals("Enemy") && obj.GetComponent<Actor>().puzzleStateMachine.activeStateName.Equals(PPGirlAIStateNames.SPAWN);
        });
        if (spawnObject != null)
        {
            spawnObject.GetComponent<EnemyActor>().Die(true);
        }
        ChangeState(PPGirlAIStateNames.IDLE);
    }

    public override void Update()
    {
        if (!allowMovement)
        {
            return;
        }
        // For example, dt = 0.02 gives 6 units per frame. Arrival within that distance snaps the
        // actor onto the destination and resolves the next tile.
        float distanceMoved = moveSpeed * Time.deltaTime;
        if (distanceMoved >= Vector3.Distance(actor.transform.position, destination))
        {
            actor.transform.position = destination;
            if (playSuccessOnArrival)
            {
                playSuccessOnArrival = false;
                PlaySuccess(direction);
            }
            Move(direction);
        }
        else
        {
            actor.transform.position += worldDirection * distanceMoved;
        }
    }

    private void PlaySuccess(Vector2 direction)
    {
        actor.FacePosition(actor.transform.position + ((Vector3)direction));
    }

    private IEnumerator AttackSequence(Transform target, Vector3 originalPosition)
    {
        // With speed-based tweening the duration is distance / 300, so 150 units take 0.5 s.
        // ForceInit computes that value so WaitForSeconds can use it, and allowMovement = false
        // keeps Update from stepping in the meantime.
        Tweener moveTween = actor.transform.DOMove(target.position, moveSpeed).SetSpeedBased();
        moveTween.ForceInit();
        allowMovement = false;
        yield return new WaitForSeconds(moveTween.Duration());
        // The bite starts at frame 57. Damage waits until frame 102 or until the clip changes away
        // from BiteLoop.
        actor.animationController.PlayFromFrame("BiteLoop", 57, true);
        while (actor.animationController.animator.currentFrame < 102 && actor.animationController.currentClip.name.Equals("BiteLoop"))
        {
            yield return null;
        }
        ReactToDamage reactToDamage = target.GetComponent<ReactToDamage>();
        if (reactToDamage != null)
        {
            reactToDamage.React(damageInfo);
        }
        // Pauses about 4 frames at 60 fps before returning.
        yield return new WaitForSeconds(0.0667f);
        actor.animationController.Play("Idle");
        // The return tween starts and the state changes to idle in the same step, so the trip home
        // plays out while the actor is idle.
        Tweener returnTween = actor.transform.DOMove(originalPosition, moveSpeed).SetSpeedBased();
        moveTween.ForceInit();
        actor.FacePosition(originalPosition);
        allowMovement = true;
        ChangeState(PPGirlAIStateNames.IDLE);
    }

    public override void Exit()
    {
        PuzzleModeController.RemoveNonIdleState(this);
        actor.animationController.animator.EnterFrame -= OnIntroEnterFrame;
        actor.CancelChosenToAct();
    }

    public override void LateUpdate()
    {
    }
}
