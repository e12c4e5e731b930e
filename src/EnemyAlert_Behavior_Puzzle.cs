/*
 * Generic enemy alert: plays an intro clip, then queues a loop clip, plays the alert sound and
 * shows the danger tiles. After the intro's length, a TimerManager timer sets
 * HasFinishedAllActions.
 */
using UnityEngine;

public class EnemyAlert_Behavior_Puzzle : State
{
    private EnemyActor actor;
    private GameGridObject gridObject;
    private Timer finishTimer;

    public EnemyAlert_Behavior_Puzzle(EnemyActor actor)
    {
        this.actor = actor;
        this.gridObject = actor.GetComponent<GameGridObject>();
    }

    public override void Enter(params object[] args)
    {
        string introName = "AlertIntro";
        string loopName = "AlertLoop";
        // args[0] overrides the intro clip name and args[1] the loop clip name. For example,
        // Enter("X") plays X and then AlertLoop.
        if (args.Length > 0)
        {
            introName = (string)args[0];
        }
        if (args.Length > 1)
        {
            loopName = (string)args[1];
        }
        actor.animationController.Play(introName, true);
        actor.animationController.AddToQueue(loopName);
        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_npc_purple_angryalert", GFAudioManager.SFX_GROUP, string.Empty, 1f);
        AEClip clip = actor.animationController.GetClipByName(introName);
        if (clip != null)
        {
            finishTimer = TimerManager.StartTimer(clip.animation.duration, FinishAlert);
        }
        else
        {
            // Falls back to 1 second when the intro clip is not found.
            finishTimer = TimerManager.StartTimer(1f, FinishAlert);
        }
        // The danger tiles stay shown until Exit clears them. Exit also cancels the timer.
        actor.SetDangerTiles(true);
    }

    private void FinishAlert()
    {
        actor.HasFinishedAllActions = true;
    }

    public override void Update()
    {
    }

    public override void LateUpdate()
    {
    }

    public override void Exit()
    {
        // Cancelling stops FinishAlert from firing after the state has been left.
        finishTimer.Cancel();
        actor.SetDangerTiles(false);
    }
}
