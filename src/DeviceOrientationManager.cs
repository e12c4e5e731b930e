using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Use this class to get the iOS and/or Android device's current orientation. This only works on iOS and Android devices.
/// This class relies on the Accelerometer instead of Input.deviceOrientation. Input.deviceOrientation is only useful
/// when: Input.orientation is set as "Auto Rotation" and the automatic rotation is locked or it is set as "Portrait", "Portrait Upside Down",
/// "Landscape Left", or "Landscape Right". In most cases however, "Auto Rotation can't be locked and it is useful to let the user rotate the device
/// 360 degrees for items such as turntables or slideshows.
/// </summary>
public class DeviceOrientationManager : MonoBehaviour {
	// Inspector options
	public float distanceThreshold = 0.75f;
	public bool showOrientationLabel;
	public bool showAccelerometerLabel;
	public bool showOrientationLockLabel;
	/// <summary>
	/// Seconds of unscaled time a new accelerometer reading must keep matching before it becomes
	/// the current orientation.
	/// </summary>
	public float checkDelay = 0.1f;
	public Color labelColor = Color.white;
	
	// Orientation properties
	private DeviceOrientation _curOrientation;
	private DeviceOrientation _prevOrientation;
	
	// Private variables
	private Vector3 lastAcceleration;
	private DeviceOrientation curPossible;
	private float checkDelayCounter;
	
	// Orientation lock variables
	private bool _isDeviceLockDetermined;
	/// <summary>
	/// Starts as locked. It only becomes false once Input.deviceOrientation is seen to change.
	/// </summary>
	private bool _isDeviceOrientationLocked = true;
	private DeviceOrientation _prevInputOrientation;
	
	/// The instance for the singleton.
	private static DeviceOrientationManager _instance;
	
	//=============================================================================================================================================
	// Delegates & Events
	//=============================================================================================================================================
	public event Action<DeviceOrientation> OrientationChanged;
	
	//=============================================================================================================================================
	// MonoBehavior Methods
	//=============================================================================================================================================
	void Awake () {
		// Singleton properties
		if (_instance != null) {
			Debug.LogWarning("An instance of DeviceOrientationManager already exists. Destroying this one.");
			// A second manager removes itself, so there is at most one instance.
			Destroy(gameObject);
			return;
		}
		_instance = this;
		// Survives scene loads, so the orientation is tracked across scenes.
		DontDestroyOnLoad(gameObject);
	}
	//---------------------------------------------------------------------------------------
	void Start () {
		// The cast relies on ScreenOrientation and DeviceOrientation sharing numeric values for
		// the portrait and landscape entries.
		_curOrientation = _prevOrientation = (DeviceOrientation)Screen.orientation;
		curPossible = DeviceOrientation.Unknown;
		_prevInputOrientation = Input.deviceOrientation;
	}
	//---------------------------------------------------------------------------------------
	void OnDestroy () {
		// Set the _instance to null when the DeviceOrientationManager has been destroyed
		if (_instance != null && _instance == this)
			_instance = null;
	}
	//---------------------------------------------------------------------------------------
	void OnApplicationPause (bool pauseStatus) {
		// Reset locking data so that everything checks fresh on resume
		if (!pauseStatus) {
			// Runs only on resume (pauseStatus false); the lock is worked out again because the
			// user may have changed it while away.
			_isDeviceOrientationLocked = true;		// Start as true because we only set it to false if we can determine that it is false
			_isDeviceLockDetermined = false;		// Determined if the orientation was locked (_isDeviceOrientationLocked) yet
			_prevInputOrientation = Input.deviceOrientation;
		}
	}
	//---------------------------------------------------------------------------------------
	void Update () {
		// Check if the lock need determined still
		if (_isDeviceLockDetermined == false) {
			// Check if the Input.deviceOrientation has changed
			if (!Input.deviceOrientation.Equals (_prevInputOrientation)) {
				_isDeviceLockDetermined = true;				// At this point we can determine if the device has locking enabled, so mark it as such
				_isDeviceOrientationLocked = false;			// The _prevInputOrientation and the Input.deviceOrientation are different, so the device orientation hasn't been locked
			}
			
			// Set up the next iteration
			_prevInputOrientation = Input.deviceOrientation;
		}
		
		// Check if the device orientation is locked
		if (_isDeviceOrientationLocked == false) {
			// If the device isn't locked, we can rely on the Input.deviceOrientation without using the accelerometer
			DeviceOrientation lastOrientation = _curOrientation;
			_curOrientation = Input.deviceOrientation;
			if (!_curOrientation.Equals (lastOrientation)) { _prevOrientation = lastOrientation; OnOrientationChanged (); }
		}
		else {
			//cache iphone's current acceleration position
			Vector3 currentAcceleration = Input.acceleration;
			// Stays Unknown when the reading is not close enough to any axis.
			DeviceOrientation checkOrientation = DeviceOrientation.Unknown;
			
			// Screen.orientation tells us which orientation the game is in
			// Since the accelerometer shows us where gravity is coming from, depending on how the game/device is oriented,
			// we can determine respective to the iphone screen's orientation, which direction it's in.
			if (lastAcceleration.Equals(currentAcceleration))
				return;
			
			// The same gravity vector means a different device orientation depending on how the
			// screen is currently rotated, so each screen orientation has its own table.
			switch (Screen.orientation) {
			case ScreenOrientation.LandscapeLeft:
				// Example: a reading of (0, -0.8, -0.5) is about 0.54 from (0, -1, 0), within the
				// 0.75 default. Axis targets are about 1.41 apart, so with a threshold above 0.71
				// a reading can fall within range of two of them; the first match in order wins.
				if (Vector3.Distance (currentAcceleration, new Vector3 (-1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.PortraitUpsideDown;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, 1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeRight;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.Portrait;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, -1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeLeft;
				break;
				
			case ScreenOrientation.LandscapeRight:
				if (Vector3.Distance (currentAcceleration, new Vector3 (-1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.Portrait;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, 1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeLeft;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.PortraitUpsideDown;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, -1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeRight;
				break;
				
			case ScreenOrientation.Portrait:
				if (Vector3.Distance (currentAcceleration, new Vector3 (-1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeLeft;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, 1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.PortraitUpsideDown;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeRight;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, -1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.Portrait;
				break;
				
			case ScreenOrientation.PortraitUpsideDown:
				if (Vector3.Distance (currentAcceleration, new Vector3 (-1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeRight;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, 1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.Portrait;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (1f, 0f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.LandscapeLeft;
				else if (Vector3.Distance (currentAcceleration, new Vector3 (0f, -1f, 0f)) <= distanceThreshold)
					checkOrientation = DeviceOrientation.PortraitUpsideDown;
				break;
			}
			
			
			//if the iDevice acceleration is no where near any of the target accelerations
			//don't do anything
			if (checkOrientation.Equals (DeviceOrientation.Unknown)) {
				// A reading near no axis cancels any pending change and restarts the wait.
				curPossible = DeviceOrientation.Unknown;
				checkDelayCounter = 0;
			}
			//if the check orientation and the currently set possible orientation are equal
			//we wish to check whether or not we have waited long enough for the
			//check orientation to be valid to be set as the current orientation
			else if (checkOrientation.Equals (curPossible)) {
				// Update returns early when the reading has not changed, so this countdown only
				// advances on frames with a new reading. Unscaled time keeps it running while
				// timeScale is 0.
				checkDelayCounter -= Time.unscaledDeltaTime;
				if (checkDelayCounter <= 0) {
					//set new orientation
					_prevOrientation = _curOrientation;
					// The old value is kept in _prevOrientation so the getter can fall back on it.
					_curOrientation = checkOrientation;
					if (!_curOrientation.Equals (_prevOrientation)) OnOrientationChanged ();
					
					//reset variables
					curPossible = DeviceOrientation.Unknown;
					checkDelayCounter = 0;
				}
			}
			else {
				//set a orientation, and delay to check it
				curPossible = checkOrientation;
				// A different candidate restarts the wait at checkDelay.
				checkDelayCounter = checkDelay;
			}
			
			//save acceleration for next check
			lastAcceleration = currentAcceleration;
		}
	}
	//---------------------------------------------------------------------------------------
	/// <summary>
	///	Displays the current device's orientation on the GUI Screen
	/// If by chance you use the OnGUI function for your game, put this function in yours
	/// Otherwise just attach this script to an object and play to see the results
	/// </summary>
	void OnGUI () {
		if (!Application.isPlaying)
			return;
		
		// Prepare for label drawing
		GUI.color = labelColor;
		// Each shown label moves the next one down 20 pixels, so enabled labels stack without
		// gaps.
		Rect r = new Rect (10f, 6f, 200f, 200f);
		
		// Draw labels according to inspector options
		if (showOrientationLabel) {
			GUI.Label (r, _curOrientation.ToString());
			r.y += 20f;
		}
		if (showAccelerometerLabel) {
			GUI.Label (r, "Acceleration: " + Input.acceleration.ToString());
			r.y += 20f;
		}
		if (showOrientationLockLabel) {
			// Shows "Unknown" until a change in Input.deviceOrientation has settled whether the
			// lock is on.
			GUI.Label (r, "Orientation Locked: " + (_isDeviceLockDetermined ? _isDeviceOrientationLocked.ToString() : "Unknown"));
			r.y += 20f;
		}
		
		// Reset so later GUI drawing is not tinted by labelColor.
		GUI.color = Color.white;
	}
	
	//=============================================================================================================================================
	// Protected methods
	//=============================================================================================================================================
	/// <summary>
	/// We're seperating this out in case we ever need to use List<> for our delegates
	/// </summary>
	protected void OnOrientationChanged () {
		// Null check because invoking an event with no subscribers would throw.
		if (OrientationChanged != null)
			OrientationChanged(_curOrientation);
	}
	
	//=============================================================================================================================================
	// Public methods
	//=============================================================================================================================================
	
	/// <summary>
	/// Call to instantiate a DeviceOrientationManager
	/// </summary>
	public static void Init () {
		if (_instance != null) {
			Debug.LogWarning("The DeviceOrientationManager has already been initialized");
			return;
		}
		// Awake runs as the component is added and registers the instance, so a later Init call
		// sees it.
		new GameObject("DeviceOrientationManager", typeof(DeviceOrientationManager));
	}
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// Call to instantiate a DeviceOrientationManager with an Inspector variable changed
	/// </summary>
	/// <param name="distanceThreshold">Distance threshold to use for the orientation accuracy</param>
	public static void Init (float distanceThreshold) {
		if (_instance != null) {
			Debug.LogWarning("The DeviceOrientationManager has already been initialized");
			return;
		}
		// The fields are set after Awake has run but before Start and the first Update, which is
		// where they are read.
		DeviceOrientationManager orientManager = new GameObject("DeviceOrientationManager").AddComponent<DeviceOrientationManager>();
		orientManager.distanceThreshold = distanceThreshold;
	}
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// Call to instantiate a DeviceOrientationManager with an Inspector variable changed
	/// </summary>
	/// <param name="showOrientationLabel">Show a label displaying the current orientation?</param>
	/// <param name="showAccelerometerLabel">Show a label displaying the iOS/Android accelerator results?</param>
	public static void Init (bool showOrientationLabel, bool showAccelerometerLabel, bool showOrientationLockLabel) {
		if (_instance != null) {
			Debug.LogWarning("The DeviceOrientationManager has already been initialized");
			return;
		}
		DeviceOrientationManager orientManager = new GameObject("DeviceOrientationManager").AddComponent<DeviceOrientationManager>();
		orientManager.showOrientationLabel = showOrientationLabel;
		orientManager.showAccelerometerLabel = showAccelerometerLabel;
		orientManager.showOrientationLockLabel = showOrientationLockLabel;
	}
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// Call to instantiate a DeviceOrientationManager with ALL Inspector variable changed
	/// </summary>
	/// <param name="distanceThreshold">Distance threshold to use for the orientation accuracy</param>
	/// <param name="showOrientationLabel">Show a label displaying the current orientation?</param>
	/// <param name="showAccelerometerLabel">Show a label displaying the iOS/Android accelerator results?</param>
	public static void Init (float distanceThreshold, bool showOrientationLabel, bool showAccelerometerLabel, bool showOrientationLockLabel) {
		if (_instance != null) {
			Debug.LogWarning("The DeviceOrientationManager has already been initialized");
			return;
		}
		DeviceOrientationManager orientManager = new GameObject("DeviceOrientationManager").AddComponent<DeviceOrientationManager>();
		orientManager.distanceThreshold = distanceThreshold;
		orientManager.showOrientationLabel = showOrientationLabel;
		orientManager.showAccelerometerLabel = showAccelerometerLabel;
		orientManager.showOrientationLockLabel = showOrientationLockLabel;
	}
	
	//=============================================================================================================================================
	// Properties
	//=============================================================================================================================================
	
	/// <summary>
	/// Gets information about the current device orientation on iOS and Android
	/// </summary>
	public static DeviceOrientation deviceOrientation {
		get {
			if (_instance == null)
				return DeviceOrientation.Unknown;
			
			// Face up, face down and unknown carry no usable screen orientation. The previous
			// value is returned instead, and when it is unusable too, both are forced to Portrait.
			if (_instance._curOrientation == DeviceOrientation.FaceDown
			|| _instance._curOrientation == DeviceOrientation.FaceUp
			|| _instance._curOrientation == DeviceOrientation.Unknown) {
				
				if (_instance._prevOrientation == DeviceOrientation.FaceDown
				|| _instance._prevOrientation == DeviceOrientation.FaceUp
				|| _instance._prevOrientation == DeviceOrientation.Unknown) {
					_instance._curOrientation = DeviceOrientation.Portrait;
					_instance._prevOrientation = DeviceOrientation.Portrait;
				}
				return _instance._prevOrientation;
			}
				
			return _instance._curOrientation;
		}
	}
	//---------------------------------------------------------------------------------------
	/// <summary>
	/// Gets the instance for this singleton class
	/// </summary>
	public static DeviceOrientationManager instance {
		get { return _instance; }
	}
}
