/*
 * Blue freezer attack: plays AttackOutro, then queues AttackHold. Two TimerManager callbacks
 * follow: one creates the freeze aura after 0.1 s, and the other marks the actor finished and
 * returns it to idle after 1 s.
 */
using UnityEngine;
using DG.Tweening;

public class FreezeAttack_Behavior_Puzzle : State
{
    private EnemyBlueFreezerActor actor;

    public FreezeAttack_Behavior_Puzzle(EnemyBlueFreezerActor actor)
    {
        this.actor = actor;
    }

    public override void Enter(params object[] args)
    {
        actor.animationController.Play("AttackOutro", true);
        actor.animationController.AddToQueue("AttackHold");

        TimerManager.StartTimer(0.1f, () =>
        {
            actor.CreateFreezeAura();
        });
        // Exit does not cancel these timers, so they fire even if the state has already been left.
        TimerManager.StartTimer(1f, () =>
        {
            actor.FinishedAllActions();
            ChangeState(PPGirlAIStateNames.IDLE);
        });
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
