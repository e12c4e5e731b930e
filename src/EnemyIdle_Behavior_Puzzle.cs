/*
 * Idle state for enemies. On Enter in puzzle mode it snaps the actor back to its grid home
 * position. MojoMissileActor, MojoFist and BigBuddyActor instances, and actors whose grid position
 * equals Point.zero, are left where they are.
 */
using UnityEngine;

public class EnemyIdle_Behavior_Puzzle : State
{
    private EnemyActor _actor;

    public EnemyIdle_Behavior_Puzzle(EnemyActor actor)
    {
        _actor = actor;
        // PPGThrownBy is cleared once, when the state is built, not on each Enter.
        _actor.PPGThrownBy = null;
    }

    public override void Enter(params object[] args)
    {
        if (_actor != null && _actor.GameGridObject != null && GameModeManager.instance.gameMode == GameMode.Puzzle &&
            !(_actor is MojoMissileActor) && !(_actor is MojoFist) && !(_actor is BigBuddyActor) && !_actor.GameGridObject.gridPosition.Equals(Point.zero))
        {
            _actor.gameObject.transform.position = _actor.GameGridObject.homePosition;
        }
    }

    public override void Update()
    {
    }

    public override void LateUpdate()
    {
    }

    public override void Exit()
    {
    }
}
