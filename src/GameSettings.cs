/*
 * Global tuning switches for matching, looping, combos and input styles, held in a single asset
 * that registers itself as the static instance when enabled. Init loads the asset from Resources
 * by name. The load's return value is not kept, because the asset's own OnEnable assigns the
 * instance. A second asset that enables while one is registered logs an error and destroys itself,
 * so the first one stays in use.
 */
using UnityEngine;

public class GameSettings : ScriptableObject
{
	[Tooltip("If TRUE, Powerpuff Girls are able to fly offscreen in Puzzle Mode and loop back around, just like when enemies are thrown offscreen")]
	public bool girlLoopingEnabled = false;

	[Tooltip("If TRUE, moving a Powerpuff Girl into another Powerpuff Girl will enter Matrix Mode in Puzzle Mode, enabling movement for that new girl")]
	public bool girlSwappingEnabled = false;

	public bool bumpBeforeMatch = true;

	/// <summary>
	/// The range runs from one frame at 60 frames per second up to one full second.
	/// </summary>
	[Range(1f / 60f, 1f)]
	public float bumpDelay = 1f / 60f;

	[Range(1f / 60f, 1f)]
	public float otherBumpDelay = 0.1f;

	public bool squeezingEnabled = true;

	[Tooltip("Maximum number of bounces off a wall for enemies when moving diagonally in Puzzle Mode")]
	public int maxBounces = 1;

	/// <summary>
	/// With the defaults, a touching group of three like-colored enemies matches, and a group of
	/// four or more also counts as a bonus match.
	/// </summary>
	[Tooltip("Minimum number of like-colored enemies that need to touch to be considered a match")]
	public int minMatchCount = 3;

	[Tooltip("Minimum number of like-colored enemies that need to touch to be considered a bonus match that will spawn awesome beams")]
	public int minBonusMatch = 4;

	[Tooltip("Number of points given when an extra match is activated by a chain reaction (match beam or bomb)")]
	public int chainMatchBonusPoints = 200;

	[Tooltip("Maximum number of loops that can occur each turn")]
	public int maxLoops = 1;

	[Tooltip("If TRUE, match beams will detonate bombs if they hit them")]
	public bool beamCanDetonate = false;

	/// <summary>
	/// With the defaults, the three tiers rise at 10, 30 and 50 combo.
	/// </summary>
	[Tooltip("The amount of Combo necessary to trigger the Super Combo Effect on the corresponding PPG.")]
	public int superComboThresholdTier1 = 10;

	[Tooltip("The amount of Combo necessary to trigger the Super Combo Effect on the corresponding PPG.")]
	public int superComboThresholdTier2 = 30;

	[Tooltip("The amount of Combo necessary to trigger the Super Combo Effect on the corresponding PPG.")]
	public int superComboThresholdTier3 = 50;

	[Tooltip("If TRUE, you will not be able to select a Powerpuff girl directly. All PPGs are AI Controlled. Manual Attacks will be executed by tapping the target of an Auto Attacking PPG. Swipe movement works normally.")]
	public bool nonSelectionGameMode = false;

	[Tooltip("If TRUE, when doing manual attacks the Powerpuff girl/girls will fix their positions to be next to their attack target")]
	public bool allowAttackPosCorrection = false;

	[Tooltip("DEPRECATED")]
	public bool tapOnEnemyToAttack;

	public bool alwaysGroupDash = true;
	public bool allowUnselectedGirlAutoTarget = true;
	public bool requireManualDeployToAutoAttack = true;
	public bool manualAttackOn = true;
	public bool swipeDashCrit = true;
	public bool tapToDash_NoFloatMode;
	public bool tapToFloat_SwipeToDashMode;
	public bool joystickMode;
	public bool smartGroupDash;
	public bool groupDashExceptGirlsInCombat;
	public bool onlyAllowSwipeMoveOnGirls;

	[Tooltip("If TRUE, play the game only as Blossom.")]
	public bool onlyBlossomMode = false;
	public bool allowSelectedGirlAutoAttack;

	[Tooltip("If TRUE, dashing at or attacking a Dizzy Enemies makes that character automatically Throw the Target")]
	public bool dashingDizzyTargetsEntersThrow;
	public bool slowMoAttackOnDash;
	public bool dashTriggersCounters;
    public bool swipeTestingMode;

    private static GameSettings _instance;

	/// <summary>
	/// Does nothing once an instance is registered, so it can be called repeatedly.
	/// </summary>
	public static void Init()
	{
		if (_instance == null)
		{
			Resources.Load<GameSettings>("GameSettings");
		}
	}	

	private void OnEnable()
	{
		if (_instance != null && _instance != this)
		{
			Debug.LogError("There is already a GameSettings asset");
			Destroy(this);
			return;
		}
		_instance = this;
	}	

	public static GameSettings instance
	{
		get { return _instance; }
	}
}
