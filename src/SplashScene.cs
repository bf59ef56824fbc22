using UnityEngine;

/// <summary>
/// Splash scene script.

/// Usage:
/// 	new SplashScene(nextScene)

/// First-level script that's rendered for 2 seconds when the app is first
/// open. This script manipulates the frames sequentially at a certain frame
/// duration.

/// Logic:
/// 	1. Create all the assets needed.
/// 	2. Render animation for 2 seconds.
/// 	3. Load next scene.

/// Class-specific description:
/// Extends the Scene class.
/// </summary>
public class SplashScene : Scene
{
	const string			SPLASH_CUBEY_PATH = "Source/Splash/splash_cubey";	/// Path to the frames for the splash animation.
	/// <summary>
	/// At 10 frames per second, 2 seconds gives about 20 frame changes, cycling the 4 frames
	/// roughly five times.
	/// </summary>
	const float				LOAD_TIME = 2.0f;	/// Amount of time the animation runs for.
	const float				FRAMES_PER_SEC = 10.0f;	/// Number of frames per second when running the animation.
	/// <summary>
	/// Must not exceed the number of sprites found under SPLASH_CUBEY_PATH, or the frame lookup
	/// goes out of range.
	/// </summary>
	const int				NUM_FRAMES = 4;	/// Number of frames that is rendered during the animation.
	
	Scene					m_initialScene;	/// Initial scene loaded when the animation ends.
	
	Sprite[]				m_splashSprites;	/// Array of sprites used for the animation.
	GameObject				m_splashPrefab;	/// Prefab of the background.
	GameObject				m_splashBg;	/// Background gameobject.
	SpriteRenderer			m_splashRdr;	/// Sprite renderer of the current frame being used for the animation.
	
	float					m_totalTime;	/// Total elapsed time.
	float					m_frameTime;	/// Elapsed time per frame.
	int						m_frameIndex;	/// Index of the current frame being used.

	/// <summary>
	/// Initializes a new instance of the <see cref="SplashScene"/> class.
	/// </summary>
	/// <param name="firstScene">Next scene to be displayed after the animation ends.</param>
	public SplashScene(Scene firstScene)
	{
		m_initialScene = firstScene;
	}

	/// <summary>
	/// Gets the splash bg path, dependent on the screen's orientation.
	/// </summary>
	/// <value>The splash bg path.</value>
	string SPLASH_BG_PATH {
		get {
			// A square screen counts as landscape.
			if (Screen.height > Screen.width) {
				return "Prefabs/Splash/SplashScreenPortrait";	// Splash screen BG prefab for portrait mode.
			}
			else {	
				return "Prefabs/Splash/SplashScreenLandscape";	 // Splash screen BG prefab for landscape mode.
			}
		}
	}

	/// <summary>
	/// Determines whether this instance is initialized.
	/// This function is for the boot-up Initialize check in the main gameloop, and
	/// shares similar use to Manager's HasInitialized.
	/// </summary>
	/// <value><c>true</c> if this instance is initialized; otherwise, <c>false</c>.</value>
	public override bool IsInitialized
	{
		get {
			// Reports true from READY onward, so the manager does not call Initialize again once
			// loading has started.
			return m_state != State.NONE && m_state != State.INITIALIZING;
		}
	}

	/// <summary>
	/// Perform all heavy load times (i.e. Resources.Load()'s) here, and not in Update().
	/// </summary>
	/// Comes after the Scene constructor but before Update.
	public override void Initialize()
	{
		// Loading here rather than in Update keeps the frame-by-frame animation free of disk
		// loads.
		m_splashSprites = Resources.LoadAll<Sprite>(SPLASH_CUBEY_PATH);
		m_splashPrefab = Resources.Load(SPLASH_BG_PATH) as GameObject;
		m_state = State.INITIALIZING;	// Sets the state of this scene to INITIALIZING.
	}

	/// <summary>
	/// Wait until the objects have been loaded, then start the animation.
	/// Load the background, and when the background has been loaded,
	/// the script enters the RUNNING state.
	/// 
	/// RUNNING: Process the current frame, or in brief, "render" it.
	/// </summary>
	/// <param name="dt">Delta time.</param>
	public override void Update(float dt)
	{
		switch (m_state) {
		case State.INITIALIZING:
			// Stays in INITIALIZING every frame until both the prefab and the sprites are
			// non-null.
			if (!_HasInitialized()) {	// Instantiate the assets that will be used for the animation.
				break;
			}
			
			m_state = State.READY;
			break;
			
		case State.READY:
			// Stays in READY and retries each frame if the prefab or its Root/Cubey renderer is
			// missing.
			if (!_HasCreatedSplashScreen()) {	// Create the background to be used, dependent on either landscape or portrait mode.
				break;
			}
			
			m_state = State.RUNNING;
			break;
			
		case State.RUNNING:
			_AnimateSplashScreen(dt);
			break;
		}
	}

	/// <summary>
	/// Raises the exit event. Called when the next scene is about to be loaded.
	/// </summary>
	public override void OnExit()
	{
		_DestroySplashScreen();
	}

	/// <summary>
	/// Determines whether this instance has initialized.
	/// </summary>
	/// <returns><c>true</c> if this instance has initialized; otherwise, <c>false</c>.</returns>
	private bool _HasInitialized()
	{
		if (m_splashPrefab == null) {
			return false;
		}
		
		if (m_splashSprites == null) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Creates the splash screen.
	/// </summary>
	/// <returns><c>true</c>, if splash screen was created, <c>false</c> otherwise.</returns>
	private bool _HasCreatedSplashScreen()
	{
		if (m_splashPrefab == null) {
			return false;
		}
		
		if (m_splashSprites == null) {
			return false;
		}
		
		m_splashBg = Object.Instantiate(m_splashPrefab) as GameObject;
		
		if (m_splashBg == null) {
			return false;
		}
		
		m_splashRdr = m_splashBg.transform.FindChild("Root/Cubey").GetComponent<SpriteRenderer>();
		
		if (m_splashRdr == null) {
			return false;
		}
		
		float scale_w = Main.Instance.ScaleWidth;
		float scale_h = Main.Instance.ScaleHeight;
		
		Transform bg = m_splashBg.transform.FindChild("BG");
		// BG is scaled to the screen size in pixels, while Root uses the Main scale factors so the
		// character keeps its proportions.
		bg.localScale = new Vector3(Screen.width, Screen.height, 1);
		bg.position = Vector3.zero;
		
		Transform root = m_splashBg.transform.FindChild("Root");
		root.localScale = new Vector3(scale_w, scale_h, 1);
		root.position = Vector3.zero;

		return true;
	}

	/// <summary>
	/// Animates the splash screen.
	/// </summary>
	/// <param name="dt">Dt.</param>
	private void _AnimateSplashScreen(float dt)
	{
		m_totalTime += dt;
		
		// The elapsed-time check comes before frame advance, so the last frame is not shown past
		// LOAD_TIME.
		if (m_totalTime >= LOAD_TIME) {
			// This disposes this scene through the manager, so nothing in this object may be used
			// after this call.
			SceneManager.Instance.ReplaceCurrentScene(m_initialScene);
			return;
		}
		
		m_frameTime += dt;
		
		// With a 0.1 s interval, a frame advances on the first update that goes past it; leftover
		// time is dropped, so frames can run a little slow.
		if (m_frameTime > (1.0f / FRAMES_PER_SEC)) {
			m_frameTime = 0.0f;
			// The frame index wraps with modulo, so frames go 1, 2, 3, 0, 1 and so on after the
			// starting sprite.
			m_frameIndex = (m_frameIndex + 1) % NUM_FRAMES;
			m_splashRdr.sprite = m_splashSprites[m_frameIndex];
		}
	}

	/// <summary>
	/// Destroys the splash screen.
	/// </summary>
	private void _DestroySplashScreen()
	{
		// Clears every reference so the loaded sprites and the prefab can be unloaded once the
		// scene is gone.
		ResourceLib.SafeDestroy(ref m_splashBg);
		m_splashBg = null;
		m_splashRdr = null;
		
		m_splashPrefab = null;
		m_splashSprites = null;
	}
}
