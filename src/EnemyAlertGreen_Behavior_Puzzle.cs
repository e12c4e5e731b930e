/*
 * Wind-up before a green enemy's dash. It picks a target grid point, plays a direction-specific
 * intro clip followed by its loop, and shows the danger tiles. Once the intro's length has passed,
 * it sets HasFinishedAllActions. The Timer only advances when Update feeds it deltaTime. An
 * orientation change replays only the loop clip for the same target, and Exit unsubscribes and
 * hides the danger tiles.
 */
using UnityEngine;

public class EnemyAlertGreen_Behavior_Puzzle : State
{
    public EnemyGreenActor greenActor;
    public GameGridObject greenActorGridObj;
    public Transform ppgTarget;
    public GameGridObject ppgTargetGridObj;

    private Timer alertTimer;

    private Point targetPoint;

    public EnemyAlertGreen_Behavior_Puzzle(EnemyGreenActor actor)
    {
        greenActor = actor;
        greenActorGridObj = greenActor.GetComponent<GameGridObject>();
    }

    public override void Enter(params object[] args)
    {
        // args[0] must be a Transform or null. Any other type makes the cast throw.
        ppgTarget = (Transform)args[0];
        targetPoint = Point.zero;
        if (ScreenOrientationManager.instance != null)
        {
            ScreenOrientationManager.instance.OrientationChanged += HandleOrientationChanged;
        }
        if (ppgTarget != null)
        {
            GameGridObject gridObj = ppgTarget.GetComponent<GameGridObject>();
            targetPoint = gridObj.gridPosition;
        }
        else
        {
            // With no target, it aims at the move position toward the nearest PPG instead.
            targetPoint = greenActor.GetMovePositionTowardTarget_Puzzle(EnemyAIManager.instance.FindNearestPPGTo(greenActor.transform));
        }
        // The intro clip's length becomes the timer duration.
        float alertDuration = PlayAlertAnimations(targetPoint);
        GFAudioManager.instance.PlayClipFromResources("Audio/Sound/sfx_npc_green_chargeup", GFAudioManager.SFX_GROUP, string.Empty, 1f);
        greenActor.SetDangerTiles(true);
        alertTimer = new Timer(alertDuration, FinishAlert, false);
    }

    private void HandleOrientationChanged(DeviceOrientation curOrientation)
    {
        PlayAlertAnimations(targetPoint, true);
    }

    private float PlayAlertAnimations(Point targetPos, bool onlyUpdatingAlertAnim = false)
    {
        string introClip = "DashForwardIntro";
        string loopClip = "DashForwardIntroLoop";
        float duration = 1f;

        // In landscape, grid y runs the opposite way on screen. For example, dif (0,-2) gives
        // DashUp in portrait, but in landscape -2 × -1 = 2 gives DashDown.
        int yFlip = ScreenOrientationManager.instance.curOrientation == DeviceOrientation.Portrait ? 1 : -1;
        Point dif = targetPos - greenActorGridObj.gridPosition;
        // Only a purely horizontal target turns the actor to face it. Diagonal or zero differences
        // keep the forward clips without changing facing.
        if (dif.x != 0 && dif.y == 0)
        {
            greenActor.FacePosition(GameGrid.instance.grid.GridToWorldPosition(targetPos));
            introClip = "DashForwardIntro";
            loopClip = "DashForwardIntroLoop";
        }
        else if (dif.x == 0 && (dif.y * yFlip) < 0)
        {
            introClip = "DashUpIntro";
            loopClip = "DashUpIntroLoop";
        }
        else if (dif.x == 0 && (dif.y * yFlip) > 0)
        {
            introClip = "DashDownIntro";
            loopClip = "DashDownIntroLoop";
        }
        if (onlyUpdatingAlertAnim)
        {
            greenActor.animationController.Play(loopClip, true);
        }
        else
        {
            greenActor.animationController.Play(introClip, true);
            greenActor.animationController.AddToQueue(loopClip);
        }
        // Returns the intro clip's duration, or 1 second if the clip or its animation is missing.
        // The orientation handler ignores this value.
        AEClip clip = greenActor.animationController.GetClipByName(introClip);
        if (clip != null && clip.animation != null)
        {
            duration = clip.animation.duration;
        }
        return duration;
    }

    private void FinishAlert()
    {
        greenActor.HasFinishedAllActions = true;
    }

    public override void Update()
    {
        if (alertTimer != null)
        {
            alertTimer.UpdateTimer(Time.deltaTime);
        }
    }

    public override void Exit()
    {
        if (ScreenOrientationManager.instance != null)
        {
            ScreenOrientationManager.instance.OrientationChanged -= HandleOrientationChanged;
        }
        greenActor.SetDangerTiles(false);
    }

    public override void LateUpdate()
    {
    }
}
