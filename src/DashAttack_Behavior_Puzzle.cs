/*
 * Runs a green enemy's dash across the puzzle grid, one tile at a time. If the actor is away from
 * its home position, Enter first sends it back there; otherwise it starts stepping in the given
 * direction at once. Each frame, Update moves the actor toward the current destination. On arrival
 * it calls Move again, so the dash goes on until Move meets the grid edge, a blocking object,
 * active spikes or a living player. Move chooses the next world destination and updates grid
 * occupancy before the actor reaches that tile. StopMove ends the dash by having the actor take
 * damage equal to its max health.
 */
using UnityEngine;

public class DashAttack_Behavior_Puzzle : State
{
    private EnemyGreenActor greenActor;
    private GameGridObject gridObject;
    private Point direction;
    private Vector3 destination;
    private Vector3 worldDirection;
    /// <summary>
    /// Distance in world units per second. At 60 fps one frame covers about 500 / 60 ≈ 8.3 units.
    /// </summary>
    private float moveSpeed = 500f;
    private DamageInfo damageInfo;
    /// <summary>
    /// Tilt in degrees given to the DashForward clip on diagonal steps. Its sign depends on screen
    /// orientation and on direction.y.
    /// </summary>
    public float rotateAngle = 45f;
    /// <summary>
    /// Set when the actor steps onto a jello tile. The facing and clip for the bounce direction
    /// then wait until the actor reaches that tile.
    /// </summary>
    private bool playSuccessOnArrival;

    public DashAttack_Behavior_Puzzle(Actor actor, DamageInfo dashDamageInfo)
    {
        // The cast throws if the actor passed in is not an EnemyGreenActor.
        greenActor = (EnemyGreenActor)actor;
        gridObject = greenActor.GetComponent<GameGridObject>();
        damageInfo = dashDamageInfo;
    }

    public override void Enter(params object[] args)
    {
        // Exit removes this state from the same non-idle registry.
        PuzzleModeController.AddNonIdleState(this);
        PuzzleModeController.ResetLoopCount();
        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_npc_green_dash", GFAudioManager.SFX_GROUP, string.Empty, 1f);
        // When the actor is off home, the first leg only returns it to homePosition. The stored
        // direction lets Update's arrival call Move(direction), which starts the real dash from
        // home.
        if (greenActor.transform.position != gridObject.homePosition)
        {
            direction = (Point)args[0];
            destination = gridObject.homePosition;
            worldDirection = (destination - greenActor.transform.position).normalized;
        }
        else
        {
            Move((Point)args[0]);
        }
    }

    private void Move(Point direction)
    {
        this.direction = direction;
        // With no grid there is no next tile, so the dash ends at once and the actor is killed.
        if (gridObject == null || gridObject.gameGrid == null)
        {
            StopMove();
            return;
        }
        // The next tile is the current grid position plus direction. For example, (2,3) with
        // direction (1,-1) checks (3,2). A null result means the tile is off the grid, so the dash
        // stops.
        GameGridTileData nextTileData = gridObject.gameGrid.GetDataAtGridPosition(gridObject.gridPosition + direction);
        if (nextTileData == null)
        {
            StopMove();
        }
        else if (nextTileData.topObject == null)
        {
            PlaySuccess(direction);
            // The destination is the tile's world position plus positionOffset scaled per axis by
            // the grid's offsetMultiplier. For example, an offset of (0,10) with a multiplier of
            // (1,1.5) adds (0,15).
            destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                          new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
            worldDirection = (destination - greenActor.transform.position).normalized;
            // The swap moves the grid entry now, so gridPosition already holds the new tile when
            // Move runs on arrival.
            gridObject.gameGrid.SwapObjects(gridObject.gridPosition, nextTileData.gridPosition);
        }
        else if (nextTileData.topObject.tag.Equals("Enemy") && !nextTileData.topObject.isStatic || nextTileData.topObject.tag.Equals("Interactable"))
        {
            PlaySuccess(direction);
            destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                          new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
            worldDirection = (destination - greenActor.transform.position).normalized;
            gridObject.RemoveFromGrid();
            GameGrid.instance.AddToGrid(gridObject, nextTileData.gridPosition, false);
        }
        else if (nextTileData.topObject.tag.Equals("Collectible"))
        {
            // The collectible is collected as the actor starts moving onto its tile, before the
            // swap.
            nextTileData.topObject.GetComponent<Collectible>().Collect(greenActor);
            PlaySuccess(direction);
            destination = gridObject.gameGrid.grid.GridToWorldPosition(nextTileData.gridPosition) +
                          new Vector3(gridObject.positionOffset.x * gridObject.gameGrid.offsetMultiplier.x, gridObject.positionOffset.y * gridObject.gameGrid.offsetMultiplier.y);
            worldDirection = (destination - greenActor.transform.position).normalized;
            gridObject.gameGrid.SwapObjects(gridObject.gridPosition, nextTileData.gridPosition);
        }
        else if (nextTileData.topObject.tag.Equals("Player") && !nextTileData.topObject.GetComponent<PPGirl>().isDead)
        {
            PlaySuccess(direction);
            ReactToDamage reactToDamage = nextTileData.topObject.GetComponent<ReactToDamage>();
            if (reactToDamage != null)
            {
                reactToDamage.React(damageInfo);
            }
            nextTileData.topObject.GetComponent<PPGirl>().AddStatusEffect(StatusEffectType.GreenSlow);
            StopMove();
        }
        else if (nextTileData.topObject.tag.Equals("TileEffector"))
        {
            bool keepMoving = true;
            TileEffector tileEffector = nextTileData.topObject.GetComponent<TileEffector>();
            if (tileEffector is JelloBounceTile)
            {
                // Only the stored direction changes. The current leg still lands on the jello
                // tile, and the next Move after arrival continues in the bounce direction.
                this.direction = ((JelloBounceTile)tileEffector).MoveDirection;
            }
            else if (tileEffector is SpikeTile && ((SpikeTile)tileEffector).SpikesActive)
            {
                // Active spikes stop the dash, but AffectActor below still runs on the actor.
                keepMoving = false;
                StopMove();
            }
            tileEffector.AffectActor(greenActor);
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
                worldDirection = (destination - greenActor.transform.position).normalized;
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
        greenActor.ResetAnimationControllerRotation();
        // The flag is set before the lethal damage is applied.
        greenActor.destroyedBySuicide = true;
        greenActor.health.TakeDamage(greenActor.health.MaxHealth);
    }

    public override void Update()
    {
        // For example, at dt = 0.02 the step is 10 units. If the destination is within 10 units,
        // the actor snaps onto it without overshooting and the next tile is resolved. Otherwise
        // the actor advances along worldDirection.
        float distanceMoved = moveSpeed * Time.deltaTime;
        if (distanceMoved >= Vector3.Distance(greenActor.transform.position, destination))
        {
            greenActor.transform.position = destination;
            if (playSuccessOnArrival)
            {
                playSuccessOnArrival = false;
                PlaySuccess(direction);
            }
            Move(direction);
        }
        else
        {
            greenActor.transform.position += worldDirection * distanceMoved;
        }
    }

    private void PlaySuccess(Vector2 direction)
    {
        // The actor faces one grid step away in world space. The direction is cast to Vector3 with
        // z = 0.
        greenActor.FacePosition(greenActor.transform.position + ((Vector3)direction));
        switch (GetActualScreenDirection(direction))
        {
            case Direction.Up:
                greenActor.animationController.Play("DashUp", true);
                greenActor.ResetAnimationControllerRotation();
                break;
            case Direction.Down:
                greenActor.animationController.Play("DashDown", true);
                greenActor.ResetAnimationControllerRotation();
                break;
            default:
                greenActor.animationController.Play("DashForward", true);
                // Diagonal steps tilt the clip. For direction (1,1), portrait gives z = -45 and
                // landscape gives +45.
                if (direction.x != 0 && direction.y != 0)
                {
                    Vector3 rotAngle = greenActor.animationController.transform.localRotation.eulerAngles;
                    if (ScreenOrientationManager.instance.curOrientation.Equals(DeviceOrientation.Portrait))
                    {
                        rotAngle.z = direction.y > 0 ? -rotateAngle : rotateAngle;
                    }
                    else
                    {
                        rotAngle.z = direction.y > 0 ? rotateAngle : -rotateAngle;
                    }
                    greenActor.animationController.transform.localRotation = Quaternion.Euler(rotAngle);
                }
                else
                {
                    greenActor.ResetAnimationControllerRotation();
                }
                break;
        }
    }
    /// <summary>
    /// Portrait keeps the grid's sense, while landscape mirrors both axes. For example, (-1,0)
    /// gives Left in portrait and Right in landscape, and (0,1) gives Up or Down. A zero vector
    /// gives Down in portrait and Up in landscape.
    /// </summary>
    private Direction GetActualScreenDirection(Vector2 gridDirection)
    {
        if (ScreenOrientationManager.instance.curOrientation == DeviceOrientation.Portrait)
        {
            if (gridDirection.x < 0)
            {
                return gridDirection.y == 0 ? Direction.Left : (gridDirection.y > 0 ? Direction.UpLeft : Direction.DownLeft);
            }
            else if (gridDirection.x > 0)
            {
                return gridDirection.y == 0 ? Direction.Right : (gridDirection.y > 0 ? Direction.UpRight : Direction.DownRight);
            }
            return gridDirection.y > 0 ? Direction.Up : Direction.Down;
        }
        else
        {
            if (gridDirection.x < 0)
            {
                return gridDirection.y == 0 ? Direction.Right : (gridDirection.y > 0 ? Direction.DownRight : Direction.UpRight);
            }
            else if (gridDirection.x > 0)
            {
                return gridDirection.y == 0 ? Direction.Left : (gridDirection.y > 0 ? Direction.DownLeft : Direction.UpLeft);
            }
            return gridDirection.y > 0 ? Direction.Down : Direction.Up;
        }
    }

    public override void Exit()
    {
        PuzzleModeController.RemoveNonIdleState(this);
        greenActor.FinishedAllActions();
    }

    public override void LateUpdate()
    {
    }
}
