/*
 * Turtle alert: plays HideIntro, queues HideIdle and plays the alert sound. Once Time.time passes
 * the intro's end, Update sets HasFinishedAllActions, and checkingTimer makes sure this happens
 * only once per Enter.
 */
using UnityEngine;

public class EnemyAlertTurtle_Behavior_Puzzle : State
{
    private EnemyActor actor;
    private GameGridObject gridObject;
    private bool checkingTimer;
    private float finishedTimer;

    public EnemyAlertTurtle_Behavior_Puzzle(EnemyActor actor)
    {
        this.actor = actor;
        this.gridObject = actor.GetComponent<GameGridObject>();
    }

    public override void Enter(params object[] args)
    {
        actor.animationController.Play("HideIntro", true);
        actor.animationController.AddToQueue("HideIdle");
        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_npc_purple_angryalert", GFAudioManager.SFX_GROUP, string.Empty, 1f);
        checkingTimer = true;
        // The HideIntro clip must exist, because its animation duration sets the deadline.
        finishedTimer = Time.time + actor.animationController.GetClipByName("HideIntro").animation.duration;
    }

    public override void Update()
    {
        if (checkingTimer && Time.time > finishedTimer)
        {
            checkingTimer = false;
            actor.HasFinishedAllActions = true;
        }
    }

    public override void LateUpdate()
    {
    }

    public override void Exit()
    {
    }
}
