/*
 * Keeps an enemy stunned for a number of enemy turns, counting down on TurnController's
 * onEnemyTurn event and returning to idle when the count runs out. Turtles play Dizzy, lose their
 * mortar bullseyes and become non-static. Other enemies loop part of the Transition clip from
 * Update, if that clip exists.
 */
using UnityEngine;

public class Dizzy_Behavior_Puzzle : State
{
    private EnemyActor _actor;
    public event System.Action EnteredDizzy;

    private bool isTurtle;
    private int turnsRemaining;

    public Dizzy_Behavior_Puzzle(EnemyActor actor)
    {
        _actor = actor;
        isTurtle = actor is EnemyTurtleActor;
    }

    public override void Enter(params object[] args)
    {
        if (EnteredDizzy != null)
        {
            EnteredDizzy();
        }
        _actor.CancelChosenToAct();
        if (isTurtle)
        {
            _actor.animationController.Play("Dizzy", true);
            ((EnemyTurtleActor)_actor).DestroyAllMortarBullseye();
            // A dizzy turtle becomes non-static, so dashes and latches can pass through its tile
            // until Exit makes it static again.
            _actor.GetComponent<GameGridObject>().isStatic = false;
        }
        else if (_actor.animationController.GetClipByName("Transition") != null)
        {
            _actor.animationController.PlayFromFrame("Transition", 88, true);
        }
        TurnController.instance.onEnemyTurn += HandleOnEnemyTurn;
        // The count defaults to 2 when no argument is given. With 2, the second enemy turn after
        // Enter ends the stun. Because the counter is decremented before it is checked, a value of
        // 0 or less still lasts one turn.
        turnsRemaining = args.Length > 0 ? (int)args[0] : 2;
    }

    public override void Update()
    {
        if (isTurtle)
        {
            return;
        }
        // Loops the Transition clip from frame 88: once frame 135 is reached, playback restarts at
        // 88.
        if (_actor.animationController.animator.currentFrame >= 135 && _actor.animationController.GetClipByName("Transition") != null)
        {
            _actor.animationController.PlayFromFrame("Transition", 88, true);
        }
    }

    public override void LateUpdate()
    {
    }

    public override void Exit()
    {
        TurnController.instance.onEnemyTurn -= HandleOnEnemyTurn;
        if (isTurtle)
        {
            _actor.GetComponent<GameGridObject>().isStatic = true;
        }
    }

    private void HandleOnEnemyTurn()
    {
        turnsRemaining--;

        if (turnsRemaining <= 0)
        {
            // Turtles switch to Idle at once, while other enemies queue Idle after their current
            // clip.
            ChangeState(PPGirlAIStateNames.IDLE);
            if (isTurtle)
            {
                _actor.animationController.Play("Idle");
            }
            else
            {
                _actor.animationController.AddToQueue("Idle");
            }
        }
    }
}
