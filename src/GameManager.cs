/*
 * Runs one survival round as a state machine stepped by UpdateManager. Initialize builds the scene
 * prefab, wheels, HP bar, timer, indicators, results and, when enabled, the tutorial, then sets
 * INITIALIZING; updates wait until _HasInitialized passes before moving to TUTORIAL or READY.
 * READY plays a countdown. RUNNING spins the wheels from stick input, rerolls two target
 * directions every two seconds and drains HP while the sticks disagree with them. An empty bar
 * leads to FINISHED and the results panel, and Retry and the tutorial end both reset the round and
 * return to READY.
 */
using UnityEngine;

// Used to manage the game overall
public class GameManager : Manager
{
  #region CONSTANTS
  // Used to fix the scaling of the wheel
  private const float FIXER                   = (0.1f * 2f);
  // Used to set the max scale of the TUTORIAL
  private const float TUTORIAL_SCALE_LIMIT    = 12f;
  // Used to count down how long till you can click on the button in the other textures
  private const float BUTTON_PRESS_TIME_OUT   = 1f;
  // Used to count down how long till the countdown changes
  private const float CHANGE_TIME             = 0.6648f;
  // Used to set the distance of the object from the table
  private const float TABLE_DISTANCE          = 385f;
  // Rotation speed of the wheels
  private const float ROTATION_SPEED          = 250f;
  // The amount of seconds between indicator changes
  private const int CHANGE_INCREMENT          = 2;
  // HP penalty per second when the input is wrong
  private const float HP_PENALTY              = 0.2f;
  // How long to wait before you lose life
  private const float HP_DECREASE_DELAY       = 0.7f;
  // Puts an ad every x games
  private const int AD_EVERY_X_GAMES          = 3;
  #endregion CONSTANTS

  #region VARIABLES
  // Where in the game the current state of the game is
  private GameManager.State m_currentState    = GameManager.State.FINISHED;
  // The UI camera to change the ScreenToWorldPoint
  private Camera            m_uiCamera        = null;
  // Used to save a snapshot of the scale
  private Vector3           m_scale           = Vector3.zero;
  // Sound of the hamster changing speed
  private InGameSoundObject m_sound           = null;
  // Timer used as a temporary
  private float             m_tempTimer       = 0f;
  #endregion VARIABLES

  #region TUTORIAL
  // Tutorial root transform
  Transform m_tutorialRoot                    = null;
  // Left highlight
  private Transform m_tutorialLeftHighlight   = null;
  // Right highlight
  private Transform m_tutorialRightHighlight  = null;
  // Left indicator
  private Transform m_tutorialLeftIndicator   = null;
  // Right indicator
  private Transform m_tutorialRightIndicator  = null;
  // Great
  private Transform m_tutorialGreat           = null;
  // Tutorial
  private Transform m_tutorialText            = null;
  // High score of beating the record
  GameObject m_highScoreRoot                  = null;
  #endregion TUTORIAL

  #region RESULTS
  // Result menu components
  private Transform   m_resultsRoot           = null;
  /// <summary>
  /// Receives the final time on game over, and is moved up or down depending on whether a new high
  /// score was set.
  /// </summary>
  private TextMesh    m_resultsScoreText      = null;
  /// <summary>
  /// Child of the score text that shows the gap to the high score, or is emptied when the record is
  /// beaten.
  /// </summary>
  private TextMesh    m_resultsSecondText     = null;
  /// <summary>
  /// The three result buttons are TapButton components added at runtime by _InitializeButton, and
  /// _HasResultsInitialized needs all three.
  /// </summary>
  private TapButton   m_facebookButton        = null;
  private TapButton   m_homeButton            = null;
  private TapButton   m_retryButton           = null;
  /// <summary>
  /// Seconds since the last accepted result button tap. It starts just above BUTTON_PRESS_TIME_OUT
  /// so the first tap is accepted, it only advances in the FINISHED state, and a tap handler acts
  /// only when it is at least BUTTON_PRESS_TIME_OUT.
  /// </summary>
  private float       m_buttonTimer           = BUTTON_PRESS_TIME_OUT + 0.1f;
  private InGameSoundObject m_resultsSound    = null;
  /// <summary>
  /// True when game over turned SFX on only so the results sound could play with BGM enabled and
  /// SFX disabled; _HideResults and the home handler turn SFX off again.
  /// </summary>
  private bool        m_resultsSettingsChanged = false;
  private InGameSoundObject m_highScoreSound  = null;
  private float m_highScoreSaveTimer          = 0f;
  #endregion RESULTS

  #region COUNTDOWN
  // Countdown components
  private InGameSoundObject m_soundCountdown  = null;
  /// <summary>
  /// True when a countdown start forced SFX on because BGM is on but SFX is off. RUNNING turns SFX
  /// off again once m_soundCountdown is null, and the button pop sound is held back while it is
  /// set.
  /// </summary>
  private bool              m_settingsChanged = false;
  private Transform         m_countdownRoot   = null;
  private GameObject        m_countdownGo     = null;
  private SpriteRenderer    m_countdownRenderer = null;
  private Sprite            m_countdownOne    = null;
  private Sprite            m_countdownTwo    = null;
  private Sprite            m_countdownThree  = null;

  /// <summary>
  /// Seconds since the countdown last stepped; each CHANGE_TIME interval of 0.6648 s decrements
  /// m_currentNumber.
  /// </summary>
  private float  m_changeAnimationTimeElapsed = 0f;
  /// <summary>
  /// Countdown value: 3, 2 and 1 show their sprites, 0 and -1 show Go, and any value below -1 means
  /// the countdown has finished.
  /// </summary>
  private int    m_currentNumber              = 3;
  #endregion COUNTDOWN

  #region SCENE OBJECT
  // Scene components
  private GameObject  m_gameSceneObj          = null;
  /// <summary>
  /// Root child of the instantiated scene prefab. The HP bar, time text and indicators are parented
  /// to it, and its parent is searched for the countdown and results roots, so it must exist before
  /// those are built.
  /// </summary>
  private Transform   m_sceneRoot             = null;
  private Transform   m_leftWheel             = null;
  private Transform   m_rightWheel            = null;

  /// <summary>
  /// After _InitializeScore this points at the Root/Life child, not the prefab root; its local X
  /// scale is the HP, 1 when full and 0 at game over.
  /// </summary>
  private Transform   m_hpBar                 = null;

  /// <summary>
  /// Each indicator is a prefab copy with a game_indicator child for a direction and a
  /// game_indicator_stop child for NONE.
  /// </summary>
  private Transform   m_leftIndicator         = null;
  private Transform   m_rightIndicator        = null;

  /// <summary>
  /// The left trio is loaded from the ccw resources and the right trio from the cw resources. Each
  /// trio is passed to _RandomizeIndicator as arrow, word and fake, and both renderers share these
  /// sprites.
  /// </summary>
  private Sprite      m_leftWord              = null;
  private Sprite      m_leftArrow             = null;
  private SpriteRenderer  m_leftRenderer      = null;
  
  private Sprite      m_rightWord             = null;
  private Sprite      m_rightArrow            = null;
  private SpriteRenderer  m_rightRenderer     = null;
  
  private Sprite      m_leftFake              = null;
  private Sprite      m_rightFake             = null;

  /// <summary>
  /// Renderer of the Life sprite, set to green or red on every running frame by _CheckCorrectInput.
  /// </summary>
  private SpriteRenderer  m_hpSpriteRenderer  = null;
  private Sprite      m_greenHP               = null;
  private Sprite      m_redHP                 = null;
  #endregion SCENE OBJECT

  #region SCORE
  // Score/Time
  private TextMesh    m_timeMinutesText       = null;
  /// <summary>
  /// Hundredths digits of the running time; m_timeMinutesText holds the minutes, the seconds and
  /// the dot.
  /// </summary>
  private TextMesh    m_timeText              = null;
  /// <summary>
  /// Survival time in seconds for the current round. It drives the displayed time, the indicator
  /// schedule, the sprite difficulty, the high score and the leaderboard score.
  /// </summary>
  private float       m_timePassed            = 0f;
  /// <summary>
  /// Direction the player must currently turn each stick; NONE means the stick must show no
  /// rotation.
  /// </summary>
  private Analogstick.RotationDirection m_leftIndicatorDirection = Analogstick.RotationDirection.NONE;
  private Analogstick.RotationDirection m_rightIndicatorDirection = Analogstick.RotationDirection.NONE;
  /// <summary>
  /// Whole second of m_timePassed at which the indicators are rerolled next; each reroll moves it
  /// on by CHANGE_INCREMENT.
  /// </summary>
  private int         m_nextChangeTime        = 0;
  /// <summary>
  /// Seconds since the last reroll, compared with HP_DECREASE_DELAY to give a grace period before
  /// HP drains.
  /// </summary>
  private float       m_timeAfterChange       = 0f;
  #endregion SCORE

  #region GAME_LOGIC
  // The speed factor of the rotation
  private float       m_speedFactor           = 1.0f;
  #endregion GAME_LOGIC

  #region POSITIONS
  // Position of the HP bar
  private Vector2 HP_BAR_POSITION    { get { return new Vector2(Screen.width * .5f, Screen.height * 0.75f); } }
  // Position of the time text
  private Vector2 TIME_POSITION      { get { return new Vector2(Screen.width * .5f, Screen.height * .635f); } }
  // Position of the left indicator
  private Vector2 LEFT_INDICATOR_POSITION  { get { return new Vector2(Screen.width * .15f, Screen.height * .6f); } }
  // Position of the right indicator
  private Vector2 RIGHT_INDICATOR_POSITION { get { return new Vector2(Screen.width * .85f, Screen.height * .6f); } }
  #endregion POSITIONS

  /// <summary>
  /// Static, so it counts finished rounds across GameManager instances; _OnGameOver uses it to
  /// space out ads.
  /// </summary>
  private static int m_playCounter = 0;

  // States of the game
  private enum State
  {
    INITIALIZING,
    TUTORIAL,
    READY,
    RUNNING,
    /// <summary>
    /// START_PAUSE and END_PAUSE each last one update, after which they move on to PAUSED and
    /// RUNNING.
    /// </summary>
    START_PAUSE,
    PAUSED,
    END_PAUSE,
    /// <summary>
    /// Also the starting value of m_currentState, until Initialize sets INITIALIZING.
    /// </summary>
    FINISHED,
  }

  #region PUBLIC FUNCTIONS
  #region MANAGERS
  // Used to initialize class variables
  public override void Initialize()
  {
    // Each public Manager override forwards to a private underscore method that holds the logic.
    _Initialize();
  }

  // Used to update every frame
  public override void UpdateManager( float dt )
  {
    _UpdateManager( dt );
  }
  
  // Used to pause the game
  public override void PauseManager()
  {
    _PauseManager();
  }

  // Used to unpause the game
  public override void UnpauseManager()
  {
    _UnpauseManager();
  }

  // Used to clean up the object
  public override void DisposeManager()
  {
    _DisposeManager();
  }
  
  // Has all the Assets been loaded
  public override bool HasInitialized()
  {
    return _HasInitialized();
  }
  #endregion MANAGERS

  // Used to start the game
  private bool _StartGame()
  {
    // Check if you are in the ready state
    if ( m_currentState == GameManager.State.READY )
    {
      // Set to the starting of the game
      m_currentState = GameManager.State.RUNNING;
      
      // Start the game
      return true;
    }

    // Outside READY it returns false and leaves the state unchanged, so a second call in the same
    // round has no effect.
    return false;
  }

  /// <summary>
  /// Set in Awake to the latest instance and read through Instance; _DisposeManager destroys the
  /// GameObject it refers to.
  /// </summary>
  private static GameManager s_gameManager = null;
  public static GameManager Instance
  {
    get
    {
      return s_gameManager;
    }
  }
  #endregion PUBLIC FUNCTIONS

  #region MONOBEHAVIOUR FUNCTIONS
  // Use this for initialization before game starts
  private void Awake()
  {
    s_gameManager = this;
  }
  #endregion MONOBEHAVIOUR FUNCTIONS

  #region MANAGERS
  // Used to initialize the components
  private void _Initialize()
  {
    // Snapshot of the screen scale from Main with Z set to 0. The HP bar, time text, indicators
    // and results root use it as their local scale.
    m_scale = new Vector3( Main.Instance.ScaleWidth, Main.Instance.ScaleHeight, 0 );

    // INITIALIZING makes _UpdateManager poll _HasInitialized every frame before any tutorial or
    // countdown starts.
    m_currentState = GameManager.State.INITIALIZING;

    // Retrieve the UI camera
    if( UIManager.Instance != null )
    {
      m_uiCamera = UIManager.Instance.UICamera;
    }
    
    // Check if the UI camera is valid
    if( m_uiCamera == null )
    {
      Debug.LogError( "Cannot find UICamera GameObject" );
    }
    
    // Order matters here. The scene prefab provides m_sceneRoot, which the score and results steps
    // parent to and search from, and the countdown lookup below uses its parent.
    _InitializeScenePrefab();
    _InitializeWheels();
    _InitializeScore();
    _InitializeResults();

    // The tutorial prefab is only built when it is enabled, and _HasInitialized only waits for it
    // in that case.
    if ( DataManager.Instance != null && DataManager.Instance.IsTutorialEnabled == true )
    {
      _InitializeTutorial();
    }

    SoundManager.Instance.StopBGM();

    // Countdown
    m_countdownRoot = m_sceneRoot.parent.FindChild("Countdown Root");
    // The countdown root is a sibling of the scene Root. Go starts hidden, and the three number
    // sprites are loaded for _AnimateCountDown.
    if ( m_countdownRoot != null )
    {
      m_countdownGo       = m_countdownRoot.FindChild("Go").gameObject;
      m_countdownGo.SetActive(false);

      Transform numberTransform   = m_countdownRoot.FindChild("Number");
      if( numberTransform != null )
      {
        m_countdownRenderer       = numberTransform.GetComponent<SpriteRenderer>();

        m_countdownOne            = Resources.Load<Sprite>("Source/InGame/Countdown/1");
        m_countdownTwo            = Resources.Load<Sprite>("Source/InGame/Countdown/2");
        m_countdownThree          = Resources.Load<Sprite>("Source/InGame/Countdown/3");
      }
    }
    
    // The countdown stays hidden until _ResetCountdown shows it.
    m_countdownRoot.gameObject.SetActive(false);
  }
  
  private void _UpdateManager( float dt )
  {
    // Dispatch on the round state. Each case does one frame of work and may move the round to
    // another state.
    switch ( m_currentState )
    {
      case GameManager.State.INITIALIZING:
        {
          // Check if the manager has initalized
          if ( _HasInitialized() == true )
          {
            // Both resets run on every frame while this state waits out its short delay, so the
            // scene is already in its starting layout when the curtains open.
            _ResetCountdown();
            _ResetGame();

            // m_tempTimer only grows here, so the state change waits until more than 0.2 s of
            // frames have passed after loading, about 13 frames at 60 fps.
            m_tempTimer += dt;
            if ( m_tempTimer <= 0.2f )
            {
              break;
            }

            if ( CurtainManager.Instance != null )
            {
              CurtainManager.Instance.PartCurtains();
            }

            // Check whether there is a tutorial
            if ( DataManager.Instance != null && DataManager.Instance.IsTutorialEnabled == true )
            {
              // For the tutorial, the countdown shown by _ResetCountdown is hidden again and both
              // indicators show their target. The left one gets the cw arrow (m_rightArrow) and
              // the right one the ccw arrow (m_leftArrow), which match the directions
              // _CheckTutorialEnd waits for.
              m_countdownRoot.gameObject.SetActive(false);

              _ChangeIndicator( ref m_leftIndicator, Analogstick.RotationDirection.CLOCKWISE );
              m_leftRenderer.sprite   = m_rightArrow;

              _ChangeIndicator( ref m_rightIndicator, Analogstick.RotationDirection.COUNTER_CLOCKWISE );
              m_rightRenderer.sprite  = m_leftArrow;

              m_currentState = GameManager.State.TUTORIAL;
            }
            else
            {
              // When BGM is on but SFX is off, SFX is turned on just for the countdown sound, and
              // m_settingsChanged records this so RUNNING can turn it off again. With BGM off no
              // countdown sound plays.
              if ( DataManager.Instance.IsBGMPlaying == true )
              {
                if ( DataManager.Instance.IsSFXPlaying == false )
                {
                  SoundManager.Instance.ToggleSFXOnOff(true);
                  m_settingsChanged = true;
                }

                m_soundCountdown = SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.Countdown_Four ); 
              }

              // Set to ready
              m_currentState = GameManager.State.READY;
            }
          }
          break;
        }
      case GameManager.State.TUTORIAL:
        {
          _AnimateTutorial( dt );

          _CheckTutorialEnd();
          break;
        }
      case GameManager.State.READY:
        {
          // The finish check comes before the countdown advances, so the frame that steps the
          // number past -1 still runs as READY and the round starts on the next frame.
          if ( _HasCountdownFinished() == true )
          {
            // The game music starts only when the round starts; _Initialize stopped the previous
            // music.
            SoundManager.Instance.PlayBGM( SoundManager.GameSoundName.Bgm );

            m_countdownRoot.gameObject.SetActive(false);
            _StartGame();
          }

          _AnimateCountDown( dt );
          break;
        }
      case GameManager.State.RUNNING:
        {
          // Undoes the temporary SFX switch made for the countdown, once m_soundCountdown is null.
          if ( m_settingsChanged == true && m_soundCountdown == null )
          {
            SoundManager.Instance.ToggleSFXOnOff(false);
            m_settingsChanged = false;
          }

          // Increase the time
          _RotateWheelsByInput( dt );

          // Time advances before the indicators are rerolled so the reroll sees this frame's time,
          // and the input check then runs against the new targets.
          _UpdateTime( dt );

          _RandomizeIndicators();

          _CheckCorrectInput( dt );
          break;
        }
      case GameManager.State.START_PAUSE:
        {
          // Pausing takes two steps: _PauseManager only moves RUNNING to START_PAUSE, and this
          // update completes it, since _IsStartPausingDone is true in that state.
          if ( _IsStartPausingDone() == true )
          {
            m_currentState = GameManager.State.PAUSED;
          }
          break;
        }
      case GameManager.State.PAUSED:
        {
          // Returns without doing any work, so time, HP and wheels stay frozen until
          // UnpauseManager.
          return;
        }
      case GameManager.State.END_PAUSE:
        {
          // The END_PAUSE check always passes in this state, so the round resumes on the first
          // update after UnpauseManager.
          if ( _EndPauseTransition() == true )
          {
            m_currentState = GameManager.State.RUNNING;
          }
          break;
        }
      case GameManager.State.FINISHED:
        {
          // After a round ends, only the result buttons and the Escape key are handled.
          _UpdateResultButtons( dt );
          break;
        }
      default:
        {
          break;
        }
    }
  }

  // Used to pause the game
  private void _PauseManager()
  {
    // Check if the current state is RUNNING
    if ( m_currentState == GameManager.State.RUNNING )
    {
      // A pause request in any other state, such as during the countdown or the results, is
      // ignored.
      m_currentState = GameManager.State.START_PAUSE;
    }
  }

  private bool _IsStartPausingDone()
  {
    // Check if the current state is START_PAUSE
    if ( m_currentState == GameManager.State.START_PAUSE )
    {
      return true;
    }

    return false;
  }

  // Used to unpause the game
  private void _UnpauseManager()
  {
    // Check if the pause has ended
    if ( m_currentState == GameManager.State.PAUSED )
    {
      // Set to end pausing
      m_currentState = GameManager.State.END_PAUSE;
    }
  }
  
  // Used to wait till the end of the pausing
  private bool _EndPauseTransition()
  {
    // If you are currently in END_PAUSE, that means that the pausing has ended
    if ( m_currentState == GameManager.State.END_PAUSE )
    {
      return true;
    }

    return false;
  }
  
  // Used to clean up the object
  private void _DisposeManager()
  {
    // Destroying the GameScene
    ResourceLib.SafeDestroy( ref m_gameSceneObj );

    // Leaving the game scene switches back to the menu loop music.
    SoundManager.Instance.PlayBGM( SoundManager.GameSoundName.MenuLoop );

    // Destroy the game object
    if( s_gameManager != null && s_gameManager.gameObject != null )
    {
      // Destroys the GameObject of the static instance set in Awake.
      Destroy( s_gameManager.gameObject );
    }
  }
  
  // Has all the Assets been loaded
  private bool _HasInitialized()
  {
    // Check if the root has been assigned a GameObject
    if( gameObject == null )
    {
      return false;
    }
    
    // Check if the Scene Prefab has loaded
    if( _HasScenePrefabInitialized() == false )
    {
      return false;
    }
    
    // Check if the wheels have loaded
    if ( _HasWheelsInitialized() == false )
    {
      return false;
    }
    
    // Check if the Score objects have loaded
    if ( _HasScoreInitialized() == false )
    {
      return false;
    }

    // Check if the results is loaded
    if ( _HasResultsInitialized() == false )
    {
      return false;
    }

    // The tutorial blocks readiness only while DataManager reports it enabled. When it is disabled
    // or DataManager is missing, the tutorial fields are not checked.
    if ( _HasTutorialInitialized() == false
      && DataManager.Instance != null
      && DataManager.Instance.IsTutorialEnabled == true )
    {
      return false;
    }

    return true;
  }
  #endregion MANAGERS
  
  #region UTILITIES
  // Used to retrieve the world position from the screen position
  Vector3 _GetUIWorldPosition( Vector2 screenPosition )
  {
    // Check if uiCamera is valid
    Vector3 pos = Vector3.zero;
    // Without a UI camera the result is the origin. Z is cleared so every object placed from a
    // screen position sits on the Z = 0 plane.
    if ( m_uiCamera != null )
    {
      pos = m_uiCamera.ScreenToWorldPoint( new Vector3( screenPosition.x, screenPosition.y, 0f ) );
      pos.z = 0f;
    }
    
    return pos;
  }
  
  // Used to retrieve the screen position from the world position
  Vector2 _GetUIScreenPosition( Vector3 worldPosition )
  {
    // Check if uiCamera is valid
    Vector2 pos = Vector2.zero;
    if ( m_uiCamera != null )
    {
      // Returns Vector2.zero when there is no UI camera; the Z of the converted point is dropped.
      pos = m_uiCamera.WorldToScreenPoint( worldPosition );
    }
    
    return pos;
  }
  #endregion UTILITIES
  
  #region TUTORIAL
  // Used to initialize the tutorial
  void _InitializeTutorial()
  {    
    // The tutorial prefab is instantiated as a child of this manager and scaled like the rest of
    // the UI.
    GameObject tutorial = ResourceManager.GetPrefab( PrefabID.Tutorial );     
    tutorial = Instantiate( tutorial ) as GameObject;
    
    m_tutorialRoot = tutorial.transform; 

    if ( m_tutorialRoot != null )
    {
      // Start the Intro
      m_tutorialRoot.parent     = transform;
      m_tutorialRoot.localScale = new Vector3( Main.Instance.ScaleWidth, Main.Instance.ScaleHeight, 1f );

      m_tutorialLeftHighlight   = m_tutorialRoot.FindChild("left_indicator");
      // The highlights copy the indicator positions, so _InitializeScore must run before this
      // method.
      m_tutorialLeftHighlight.position = m_leftIndicator.position;
      m_tutorialRightHighlight  = m_tutorialRoot.FindChild("right_indicator");
      m_tutorialRightHighlight.position = m_rightIndicator.position;

      // The Left and Right Highlight objects are moved and sized to cover the analog sticks
      // reported by AnalogSticksManager.
      m_tutorialLeftIndicator  = m_tutorialRoot.FindChild("Left Highlight");
      m_tutorialLeftIndicator.position = AnalogSticksManager.Instance.LeftStickWorldPosition;
      m_tutorialLeftIndicator.localScale = AnalogSticksManager.Instance.LeftStickScale;
      m_tutorialRightIndicator  = m_tutorialRoot.FindChild("Right Highlight");
      m_tutorialRightIndicator.position = AnalogSticksManager.Instance.RightStickWorldPosition;
      m_tutorialRightIndicator.localScale = AnalogSticksManager.Instance.RightStickScale;

      // Great and its Text start hidden. _CheckTutorialEnd shows Great, and _AnimateTutorial then
      // grows the text, which is drawn on the 4-Popup sorting layer.
      m_tutorialGreat           = m_tutorialRoot.FindChild("game_tutorial_bg/Great/");
      m_tutorialText            = m_tutorialGreat.FindChild("Text");
      if ( m_tutorialText != null )
      {
        MeshRenderer mesh = m_tutorialText.GetComponent<MeshRenderer>();
        if ( mesh != null )
        {
          mesh.sortingLayerName = "4-Popup";
          mesh.sortingOrder     = 3;
        }
      }

      m_tutorialGreat.gameObject.SetActive(false);
    }
  }
  
  bool _HasTutorialInitialized()
  {
    // Only the root and the four placed highlight objects are checked; Great and Text are not.
    if ( m_tutorialRoot == null )
    {
      return false;
    }

    if ( m_tutorialLeftIndicator == null || m_tutorialRightIndicator == null )
    {
      return false;
    }

    if ( m_tutorialLeftHighlight == null || m_tutorialRightHighlight == null )
    {
      return false;
    }

    return true;
  }

  void _CheckTutorialEnd()
  {
    if ( AnalogSticksManager.Instance == null )
    {
      return;
    }

    // Check if it's done with the animation
    if ( AnalogSticksManager.Instance.LeftDetectedRotation    == Analogstick.RotationDirection.CLOCKWISE &&
         AnalogSticksManager.Instance.RightDetectedRotation   == Analogstick.RotationDirection.COUNTER_CLOCKWISE )
    {
      // This only shows Great; the tutorial keeps running until _AnimateTutorial reaches its scale
      // limit. Once shown, Great stays shown even if the sticks stop matching.
      m_tutorialGreat.gameObject.SetActive(true);
    }
  }

  private void _AnimateTutorial( float deltaTime )
  {
    // Nothing happens until Great is shown. The text scale then grows by 5 per second; starting
    // from a scale of 2, for example, it reaches TUTORIAL_SCALE_LIMIT of 12 after 2 seconds and
    // the tutorial ends. The scale is read from X and written to X and Y.
    if ( m_tutorialGreat.gameObject.activeSelf == true )
    {
      float scale = m_tutorialText.localScale.x;

      scale += deltaTime * 5f;

      if ( scale >= TUTORIAL_SCALE_LIMIT )
      {
        m_tutorialGreat.gameObject.SetActive(true);
        _EndTutorial();
      }
      else
      {
        m_tutorialText.localScale  = new Vector3( scale, scale, 1f );
      }
    }
  }

  /// <summary>
  /// Destroys the tutorial, starts the countdown sound the same way INITIALIZING does, resets the
  /// countdown and the game, and stores the tutorial as disabled before entering READY.
  /// </summary>
  private void _EndTutorial()
  {
    // End the Intro
    if ( m_tutorialRoot != null && m_tutorialRoot.gameObject != null )
    {
      Destroy( m_tutorialRoot.gameObject );
    }

    if ( DataManager.Instance.IsBGMPlaying == true )
    {
      if ( DataManager.Instance.IsSFXPlaying == false )
      {
        SoundManager.Instance.ToggleSFXOnOff(true);
        m_settingsChanged = true;
      }

      m_soundCountdown = SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.Countdown_Four ); 
    }

    _ResetCountdown();
    _ResetGame();

    if ( DataManager.Instance != null )
    {
      // Saving right away means the tutorial is not shown again in a later session.
      DataManager.Instance.IsTutorialEnabled = false;
      DataManager.Instance.Save();
    }

    m_currentState = GameManager.State.READY;
  }
  #endregion TUTORIAL
  
  #region RESULTS
  // Used to initialize the results
  void _InitializeResults()
  {
    // The results objects hang off the scene Root's parent, so this needs _InitializeScenePrefab
    // to have set m_sceneRoot.
    if ( m_sceneRoot != null )
    {
      m_resultsRoot = m_sceneRoot.parent.FindChild("Results Root");
      
      if ( m_resultsRoot != null )
      {
        // Initialize Facebook button
        Transform facebookTransform = m_resultsRoot.FindChild("results_button_facebook");
        // Each button gets a tap handler, which enforces the cooldown and gives press feedback,
        // and an end handler that carries out the action.
        _InitializeButton( facebookTransform, ref m_facebookButton,
                           new TapButton.TapDelegate( _OnFacebookButtonTap ),
                           new TapButton.TapDelegate( _Share ) );

        // Initialize Home button
        Transform homeTransform = m_resultsRoot.FindChild("results_button_home");
        _InitializeButton( homeTransform, ref m_homeButton,
                           new TapButton.TapDelegate( _OnHomeButtonTap ),
                           new TapButton.TapDelegate( _OnHomeButtonTapEnd ) );
        
        // Initialize Retry button
        Transform retryTransform = m_resultsRoot.FindChild("results_button_retry");
        _InitializeButton( retryTransform, ref m_retryButton,
                           new TapButton.TapDelegate( _OnRetryButtonTap ),
                           new TapButton.TapDelegate( _OnRetry ) );

        // Retrieving the score reference
        Transform scoreTransform   = m_resultsRoot.FindChild("Text");
        // The seconds text is a child of the score text, and both draw on the 4-Popup layer at
        // order 20.
        if( scoreTransform != null )
        {
          m_resultsScoreText = scoreTransform.GetComponent<TextMesh>();

          // Setting in the sorting order
          MeshRenderer mesh   = scoreTransform.GetComponent<MeshRenderer>();
          if ( mesh != null )
          {
            mesh.sortingLayerName = "4-Popup";
            mesh.sortingOrder     = 20;
          }

          // Retrieving seconds reference
          Transform secondsTransform = scoreTransform.FindChild("Text");
          if( secondsTransform != null )
          {
            m_resultsSecondText = secondsTransform.GetComponent<TextMesh>();

            // Setting in the sorting order
            MeshRenderer secondMesh   = secondsTransform.GetComponent<MeshRenderer>();
            if ( secondMesh != null )
            {
              secondMesh.sortingLayerName = "4-Popup";
              secondMesh.sortingOrder     = 20;
            }
          }
        }

        // The high score badge is switched on or off by _OnGameOver.
        Transform highScoreTransform = m_resultsRoot.FindChild("High Score Root");
        if ( highScoreTransform != null )
        {
          m_highScoreRoot = highScoreTransform.gameObject;
        }
      }

      // The whole results panel takes the screen scale snapshot.
      m_resultsRoot.localScale = m_scale;
    }
  }
  
  // Has all the Results object been loaded
  bool _HasResultsInitialized()
  {
    // Only the three buttons are checked; the texts and the high score root are not.
    if ( m_facebookButton == null )
    {
      return false;
    }
    
    if ( m_homeButton == null )
    {
      return false;
    }

    if ( m_retryButton == null )
    {
      return false;
    }

    return true;
  }

  // Used to show the results
  void _ShowResults()
  {
    // Setting the timer to exactly BUTTON_PRESS_TIME_OUT lets the first tap on the results through
    // at once, while each accepted tap makes the next one wait a full second.
    m_buttonTimer = BUTTON_PRESS_TIME_OUT;

    if ( m_resultsRoot != null )
    {
      m_resultsRoot.gameObject.SetActive(true);
    }
  }

  // Used to hide the results
  void _HideResults()
  {
    // Undoes the SFX switch made for the results sound before the panel is hidden.
    if ( m_resultsSettingsChanged == true )
    {
      SoundManager.Instance.ToggleSFXOnOff(false);
      m_resultsSettingsChanged = false;
    }

    // Stop the results sound if it is playing
    if ( m_resultsSound != null )
    {
      m_resultsSound.ForceStopSound();
    }

    if ( m_resultsRoot != null )
    {
      m_resultsRoot.gameObject.SetActive(false);
    }
  }

  // Used to initialize the button
  void _InitializeButton( Transform buttonRoot, ref TapButton button, TapButton.TapDelegate startDeleg, TapButton.TapDelegate endDeleg )
  {
    if ( buttonRoot != null )
    {
      // A new TapButton component is added on each call. When buttonRoot is missing, the ref field
      // keeps its previous value (null at first), so _HasResultsInitialized keeps reporting not
      // ready.
      button = buttonRoot.gameObject.AddComponent<TapButton>();
      button.Initialize();

      button.SetStartDelegate( startDeleg );
      button.SetEndDelegate( endDeleg );
    }
  }

  // On Facebook button tap
  void _OnFacebookButtonTap()
  {
    // Check if the current time cooldown is valid
    if ( m_buttonTimer < BUTTON_PRESS_TIME_OUT )
    {
      return;
    }

    // The timer is shared, so an accepted tap on any result button blocks all three for
    // BUTTON_PRESS_TIME_OUT.
    m_buttonTimer = 0f;

    _OnButtonTap( ref m_facebookButton );
  }

  // Invoke Facebook button tap end
  void _Share()
  {
    // All three game sounds are stopped before the post is made.
    if ( m_sound != null )
    {
      m_sound.ForceStopSound();
    }

    if ( m_highScoreSound != null )
    {
      m_highScoreSound.ForceStopSound();
    }

    if ( m_resultsSound != null )
    {
      m_resultsSound.ForceStopSound();
    }

    // Check if Facebook manager is valid
    if ( FacebookManager.Instance != null )
    {
      // The post carries the displayed time text, for example 01:16.00, together with the survival
      // time in seconds.
      FacebookManager.Instance.Post( m_timeMinutesText.text + m_timeText.text, m_timePassed );
    }
  }

  // On Home button tap
  void _OnHomeButtonTap()
  {
    // Check if the current time cooldown is valid
    if ( m_buttonTimer < BUTTON_PRESS_TIME_OUT )
    {
      return;
    }

    m_buttonTimer = 0f;

    _OnButtonTap( ref m_homeButton );
  }

  // Invoke Home button tap end
  void _OnHomeButtonTapEnd()
  {
    // SFX is switched off if it was only turned on for the countdown or results sound; the flags
    // are not cleared here.
    if ( m_settingsChanged == true || m_resultsSettingsChanged == true )
    {
      SoundManager.Instance.ToggleSFXOnOff(false);
    }
    
    if ( m_sound != null )
    {
      m_sound.ForceStopSound();
    }

    if ( m_highScoreSound != null )
    {
      m_highScoreSound.ForceStopSound();
    }

    if ( m_resultsSound != null )
    {
      m_resultsSound.ForceStopSound();
    }

    if ( AnalogSticksManager.Instance != null )
    {
      // The sticks hidden at game over are shown again before the scene manager is told to exit.
      AnalogSticksManager.Instance.ShowSticks();
    }

    // Check if results root is valid
    if ( m_resultsRoot != null )
    {
      m_resultsRoot.gameObject.SetActive(false);
    }

    // Check if scene manager is valid
    if ( SceneManager.Instance != null )
    {
      SceneManager.Instance.NotifyExit();
    }
  }

  // On Retry button tap
  void _OnRetryButtonTap()
  {
    // Check if the current time cooldown is valid
    if ( m_buttonTimer < BUTTON_PRESS_TIME_OUT )
    {
      return;
    }

    m_buttonTimer = 0f;

    _OnButtonTap( ref m_retryButton );
  }

  // On Retry tap
  void _OnRetry()
  {
    // Retry uses the same restart path as the tutorial end: reset, an optional countdown sound,
    // then READY.
    _ResetCountdown();
    _ResetGame();

    if ( DataManager.Instance.IsBGMPlaying == true )
    {
      if ( DataManager.Instance.IsSFXPlaying == false )
      {
        SoundManager.Instance.ToggleSFXOnOff(true);
        m_settingsChanged = true;
      }

      m_soundCountdown = SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.Countdown_Four ); 
    }

    m_currentState = GameManager.State.READY;
  }

  // On button tap
  void _OnButtonTap( ref TapButton button )
  {
    if ( button != null )
    {
      button.OnPress();
    }

    // Play sound
    if ( m_settingsChanged == false && m_resultsSettingsChanged == false )
    {
      // The pop sound is skipped while SFX was forced on for the countdown or results sound, so it
      // doesn't play for a player who turned SFX off.
      SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.ButtonPop );
    }
  }

  void _UpdateResultButtons( float deltaTime )
  {
    // m_buttonTimer only advances here, so the tap cooldown runs only while the results are shown.
    m_buttonTimer += deltaTime;

    // Facebook button update
    if ( m_facebookButton != null )
    {
      m_facebookButton.UpdateButton( deltaTime );
    }
    
    // Retry button update
    if ( m_retryButton != null )
    {
      m_retryButton.UpdateButton( deltaTime );
    }

    // Home button update
    if ( m_homeButton != null )
    {
      m_homeButton.UpdateButton( deltaTime );
    }
    
    // Escape, which is also the Android back key in Unity, runs the Home action directly and skips
    // the tap cooldown and the pop sound.
    if ( Input.GetKeyDown(KeyCode.Escape) == true )
    {
      _OnHomeButtonTapEnd();
    }
  }
  #endregion RESULTS

  #region COUNTDOWN
  // Used to reset the countdown
  private void _ResetCountdown()
  {
    // The results are hidden first, which also undoes any SFX switch made for the results sound.
    _HideResults();

    _ChangeIndicator( ref m_leftIndicator, Analogstick.RotationDirection.NONE );
    _ChangeIndicator( ref m_rightIndicator, Analogstick.RotationDirection.NONE );
    
    // The countdown restarts at 3 with the number sprite shown and Go hidden, and both indicators
    // show the stop state.
    m_countdownRoot.gameObject.SetActive(true);
    m_countdownGo.SetActive(false);

    m_countdownRenderer.gameObject.SetActive(true);
    m_countdownRenderer.sprite = m_countdownThree;
    m_currentNumber = 3; // 0 is go

    // Set back to 0
    m_changeAnimationTimeElapsed   = 0f;
  }

  private void _AnimateCountDown( float deltaTime )
  {
    m_changeAnimationTimeElapsed += deltaTime;

    if ( m_changeAnimationTimeElapsed >= CHANGE_TIME )
    {
      m_changeAnimationTimeElapsed = 0f;

      // The value is decremented before it is shown, so after the 3 set by the reset the sequence
      // is 2, 1, then Go at 0 and -1. At -2 _HasCountdownFinished becomes true. Going from 3 to -2
      // takes five steps, about 5 × 0.6648 = 3.32 s.
      --m_currentNumber;
      if ( m_currentNumber == 3 )
      {
        m_countdownRenderer.sprite = m_countdownThree;
      }
      else if ( m_currentNumber == 2 )
      {
        m_countdownRenderer.sprite = m_countdownTwo;
      }
      else if ( m_currentNumber == 1 )
      {
        m_countdownRenderer.sprite = m_countdownOne;
      }
      else
      {
        // Go
        m_countdownGo.SetActive(true);
        m_countdownRenderer.gameObject.SetActive(false);
      }
    }
  }

  private bool _HasCountdownFinished()
  {
    // True only once the value has dropped below -1, which keeps Go on screen for two intervals.
    if ( m_currentNumber < -1 )
    {
      return true;
    }
    else
    {
      return false;
    }
  }
  #endregion COUNTDOWN
  
  #region SCENE OBJECT
  // Used to initialize the Assets
  void _InitializeScenePrefab()
  {
    // Instantiates the game scene, and m_sceneRoot is its Root child. A missing prefab leaves both
    // null, so _HasInitialized stays false.
    GameObject prefab = ResourceManager.GetPrefab( PrefabID.GameScene );
    if ( prefab != null )
    {
      m_gameSceneObj  = Instantiate( prefab ) as GameObject;
      m_sceneRoot     = m_gameSceneObj.transform.FindChild("Root");
    }
  }
  
  // Has the Assets been loaded?
  bool _HasScenePrefabInitialized()
  {
    // Check if the object is invalid
    if ( m_gameSceneObj == null )
    {
      return false;
    }
    
    // Check if the root is invalid
    if ( m_sceneRoot == null )
    {
      return false;
    }
    
    return true;
  }
  #endregion SCENE OBJECT
  
  #region WHEELS
  // Used to initialize the Wheels
  private void _InitializeWheels()
  {
    // The wheels are found by name in the loaded scene. The Root transform inside each wheel is
    // the one that gets rotated.
    GameObject wheels = GameObject.Find( "Wheels" );
    if ( wheels != null )
    {
      m_leftWheel   = wheels.transform.FindChild( "Root/Left Wheel/Root" );
      m_rightWheel  = wheels.transform.FindChild( "Root/Right Wheel/Root" );
    }
  }
  
  // Has the Assets been loaded?
  private bool _HasWheelsInitialized()
  {
    // Check if the wheels are invalid
    if ( m_leftWheel == null || m_rightWheel == null )
    {
      return false;
    }
    
    return true;
  }
  
  // Rotate the wheels based on the inputs given
  private void _RotateWheelsByInput( float deltaTime )
  {
    if ( AnalogSticksManager.Instance == null )
    {
      return;
    }

    // The directions are read once so the wheels and the hamster animations use the same values
    // this frame.
    Analogstick.RotationDirection leftDir   = AnalogSticksManager.Instance.LeftDetectedRotation;
    Analogstick.RotationDirection rightDir  = AnalogSticksManager.Instance.RightDetectedRotation;

    _Rotate( ref m_leftWheel, leftDir, deltaTime );
    _Rotate( ref m_rightWheel, rightDir, deltaTime );

    if ( HamsterManager.Instance == null )
    {
      return;
    }

    // Clockwise: an idle hamster flips first, otherwise it runs right unless a flip is in
    // progress. Counter-clockwise: a hamster running right flips first, otherwise it runs left
    // unless flipping. With no rotation it goes idle. The right hamster follows the same rules
    // below.
    if ( leftDir == Analogstick.RotationDirection.CLOCKWISE )
    {
      if ( HamsterManager.Instance.Left.CurrState == Hamster.AnimState.IdleLeft || HamsterManager.Instance.Left.CurrState == Hamster.AnimState.IdleRight )
      {
        HamsterManager.Instance.Left.Flip();
      }
      else if ( HamsterManager.Instance.Left.IsFlipping() == false )
      {
        HamsterManager.Instance.Left.RunRight();
      }
    }
    else if ( leftDir == Analogstick.RotationDirection.COUNTER_CLOCKWISE )
    {
      if ( HamsterManager.Instance.Left.CurrState == Hamster.AnimState.RunRight )
      {
        HamsterManager.Instance.Left.Flip();
      }
      else if ( HamsterManager.Instance.Left.IsFlipping() == false )
      {
        HamsterManager.Instance.Left.RunLeft();
      }
    }
    else
    {
      HamsterManager.Instance.Left.Idle();
    }

    if ( rightDir == Analogstick.RotationDirection.CLOCKWISE )
    {
      if ( HamsterManager.Instance.Right.CurrState == Hamster.AnimState.IdleLeft || HamsterManager.Instance.Right.CurrState == Hamster.AnimState.IdleRight )
      {
        HamsterManager.Instance.Right.Flip();
      }
      else if ( HamsterManager.Instance.Right.IsFlipping() == false )
      {
        HamsterManager.Instance.Right.RunRight();
      }
    }
    else if ( rightDir == Analogstick.RotationDirection.COUNTER_CLOCKWISE )
    {
      if ( HamsterManager.Instance.Right.CurrState == Hamster.AnimState.RunRight )
      {
        HamsterManager.Instance.Right.Flip();
      }
      else if ( HamsterManager.Instance.Right.IsFlipping() == false )
      {
        HamsterManager.Instance.Right.RunLeft();
      }
    }
    else
    {
      HamsterManager.Instance.Right.Idle();
    }
  }
  
  private void _Rotate( ref Transform wheel, Analogstick.RotationDirection direction, float deltaTime )
  {
    // Degrees for this frame. At 250 per second and m_speedFactor 1, a 0.02 s frame turns the
    // wheel 5 degrees. Clockwise uses a negative Z angle, because positive Z rotation appears
    // counter-clockwise to a camera looking along +Z.
    float rotateAmount = ROTATION_SPEED * deltaTime * m_speedFactor;

    if ( direction == Analogstick.RotationDirection.CLOCKWISE )
    {
      wheel.Rotate( 0f, 0f, -rotateAmount );
    }
    else if ( direction == Analogstick.RotationDirection.COUNTER_CLOCKWISE )
    {
      wheel.Rotate( 0f, 0f, rotateAmount );
    }
  }
  #endregion WHEELS
  
  #region SCORE
  // Used to initialize the HP bar, time text and indicators
  private void _InitializeScore()
  {
    GameObject hpBar = ResourceManager.GetPrefab( PrefabID.GameHPbar );
    if ( hpBar != null )
    {
      hpBar = Instantiate( hpBar ) as GameObject;
      if ( hpBar != null )
      {
        m_hpBar = hpBar.transform;
        m_hpBar.parent = m_sceneRoot;
        // The screen position is converted through the UI camera. HP_BAR_POSITION is half the
        // width and 75% of the height, for example (540, 1440) on a 1080 × 1920 screen.
        m_hpBar.position = _GetUIWorldPosition( HP_BAR_POSITION );
        m_hpBar.localScale = m_scale;
        // From here on m_hpBar is the Life child, whose scale the HP logic changes and whose
        // renderer swaps between the green and red sprites.
        m_hpBar = m_hpBar.FindChild( "Root/Life" );

        if ( m_hpBar != null )
        {
          m_hpSpriteRenderer = m_hpBar.GetComponent<SpriteRenderer>();

          m_greenHP = Resources.Load<Sprite>("Source/InGame/game_hp_fg");
          m_redHP   = Resources.Load<Sprite>("Source/InGame/HP_Bar_Red");
        }
      }
    }
    else
    {
      Debug.LogError( "Cannot load HP bar prefab from resource manager" );
    }


    GameObject timeGO = ResourceManager.GetPrefab( PrefabID.GameTimeText );
    if ( timeGO != null )
    {
      timeGO = Instantiate( timeGO ) as GameObject;
      if ( timeGO != null )
      {
        // Both time texts draw on the 3-GUI layer at order 30.
        timeGO.transform.position = _GetUIWorldPosition( TIME_POSITION );
        timeGO.transform.parent   = m_sceneRoot;
        timeGO.transform.localScale = m_scale;

        // Retrieve text mesh component
        Transform secondText = timeGO.transform.FindChild("Text");

        if ( secondText != null )
        {
          m_timeText = secondText.GetComponent<TextMesh>();

          MeshRenderer mesh = secondText.GetComponent<MeshRenderer>();
          if ( mesh != null )
          {
            mesh.sortingLayerName = "3-GUI";
            mesh.sortingOrder     = 30;
          }
        }
        
        // Retrieve text mesh component
        Transform minutesText = timeGO.transform.FindChild("Minutes Text");
        
        if ( minutesText != null )
        {
          m_timeMinutesText = minutesText.GetComponent<TextMesh>();
          
          MeshRenderer mesh = minutesText.GetComponent<MeshRenderer>();
          if ( mesh != null )
          {
            mesh.sortingLayerName = "3-GUI";
            mesh.sortingOrder     = 30;
          }
        }
      }
    }
    else
    {
      Debug.LogError( "Cannot load Time prefab from resource manager" );
    }

    // One indicator prefab is instantiated twice, once for each side of the screen.
    GameObject indicator = ResourceManager.GetPrefab( PrefabID.GameArrow );
    if ( indicator != null )
    {
      GameObject left = Instantiate( indicator ) as GameObject;
      if ( left != null )
      {
        m_leftIndicator = left.transform;
        m_leftIndicator.name = "Left Indicator";
        m_leftIndicator.parent = m_sceneRoot;
        m_leftIndicator.position = _GetUIWorldPosition( LEFT_INDICATOR_POSITION );
        m_leftIndicator.localScale = m_scale;
        left = null;

        Transform gameIndicator = m_leftIndicator.FindChild("game_indicator");
        if ( gameIndicator != null )
        {
          m_leftRenderer = gameIndicator.GetComponent<SpriteRenderer>();

          // All six sprites are loaded only here, and the right indicator uses the same fields.
          m_leftArrow   = Resources.Load<Sprite>("Source/InGame/game_indicator_ccw");
          m_leftWord    = Resources.Load<Sprite>("Source/InGame/game_indicator_text_ccw");
          m_leftFake    = Resources.Load<Sprite>("Source/InGame/game_indicator_fake_ccw");

          m_rightArrow  = Resources.Load<Sprite>("Source/InGame/game_indicator_cw");
          m_rightWord   = Resources.Load<Sprite>("Source/InGame/game_indicator_text_cw");
          m_rightFake   = Resources.Load<Sprite>("Source/InGame/game_indicator_fake_cw");
        }
      }

      GameObject right = Instantiate( indicator ) as GameObject;
      if ( right != null )
      {
        m_rightIndicator = right.transform;
        m_rightIndicator.name = "Right Indicator";
        m_rightIndicator.parent = m_sceneRoot;
        m_rightIndicator.position = _GetUIWorldPosition( RIGHT_INDICATOR_POSITION );
        m_rightIndicator.localScale = m_scale;

        Transform gameIndicator = m_rightIndicator.FindChild("game_indicator");
        if ( gameIndicator != null )
        {
          m_rightRenderer = gameIndicator.GetComponent<SpriteRenderer>();
        }
      }
    }
    else
    {
      Debug.LogError( "Cannot load Indicator prefab from resource manager" );
    }
  }

  // Has all the Score objects been loaded
  bool _HasScoreInitialized()
  {
    // Only the HP bar and the seconds text are checked; the minutes text and the indicators are
    // not.
    if ( m_hpBar == null )
    {
      return false;
    }

    // Check if time text is valid
    if ( m_timeText == null )
    {
      return false;
    }

    return true;
  }

  void _UpdateTime( float deltaTime )
  {
    m_timePassed += deltaTime;

    // The minutes shown are totalled from Minutes, Hours and Days, so the display doesn't wrap
    // after an hour.
    System.TimeSpan time  = System.TimeSpan.FromSeconds( m_timePassed );
    
    // Milliseconds (0–999) become hundredths by multiplying by 0.1 and rounding. Values of 995ms
    // and above round to 100, and the check below carries them into the seconds.
    int hundredths = Mathf.RoundToInt( ( time.Milliseconds ) * 0.1f);
    
    if ( hundredths >= 100 )
    {
      hundredths -= 100;
      time += System.TimeSpan.FromSeconds( 1 );
    }
    
    // Example: 75.996 s has 996 ms, which rounds to 100 hundredths and carries to 76.996 s, so the
    // texts show 01:16. and 00.
    m_timeMinutesText.text  = string.Format( "{0:D2}:{1:D2}.", time.Minutes + ((time.Hours + (time.Days * 24)) * 60), time.Seconds );
    m_timeText.text         = string.Format( "{0:D2}", hundredths );
  }

  void _RandomizeIndicators()
  {
    // Indicators change once each time the whole-second survival time reaches m_nextChangeTime, which
    // is 0, 2, 4 and so on. The first change therefore happens on the first RUNNING frame.
    if ( (int)m_timePassed >= m_nextChangeTime )
    {
      // Random.Range with ints excludes the upper bound, so each side gets 0, 1 or 2 with equal
      // chance: clockwise, counter-clockwise or NONE.
      int rand = Random.Range( 0, 3 );

      // Check the left first
      if ( rand == 0 )
      {
        m_leftIndicatorDirection = Analogstick.RotationDirection.CLOCKWISE;

        // Clockwise targets use the cw sprites (the right fields) and counter-clockwise targets
        // use the ccw sprites (the left fields) on either side. NONE leaves the sprite unchanged,
        // and _ChangeIndicator shows the stop child instead.
        _RandomizeIndicator( ref m_leftRenderer, ref m_rightArrow, ref m_rightWord, ref m_rightFake );
      }
      else if ( rand == 1 )
      {
        m_leftIndicatorDirection = Analogstick.RotationDirection.COUNTER_CLOCKWISE;

        _RandomizeIndicator( ref m_leftRenderer, ref m_leftArrow, ref m_leftWord, ref m_leftFake );
      }
      else
      {
        m_leftIndicatorDirection = Analogstick.RotationDirection.NONE;
      }

      _ChangeIndicator( ref m_leftIndicator, m_leftIndicatorDirection );

      rand = Random.Range( 0, 3 );
      if ( rand == 0 )
      {
        m_rightIndicatorDirection = Analogstick.RotationDirection.CLOCKWISE;

        _RandomizeIndicator( ref m_rightRenderer, ref m_rightArrow, ref m_rightWord, ref m_rightFake );
      }
      else if ( rand == 1 )
      {
        m_rightIndicatorDirection = Analogstick.RotationDirection.COUNTER_CLOCKWISE;

        _RandomizeIndicator( ref m_rightRenderer, ref m_leftArrow, ref m_leftWord, ref m_leftFake );
      }
      else
      {
        m_rightIndicatorDirection = Analogstick.RotationDirection.NONE;
      }

      _ChangeIndicator( ref m_rightIndicator, m_rightIndicatorDirection );

      // The schedule advances by CHANGE_INCREMENT, not from the current time. If a long frame
      // jumps from 1.9 s to 7 s, the reroll happens once this frame and again on each later frame
      // until m_nextChangeTime passes 7.
      m_nextChangeTime += CHANGE_INCREMENT;
      // Resetting this starts a new HP_DECREASE_DELAY grace period for the new targets.
      m_timeAfterChange = 0f;
    }
  }

  void _ChangeIndicator( ref Transform indicator, Analogstick.RotationDirection direction )
  {
    if ( indicator != null )
    {
      Transform none    = indicator.FindChild( "game_indicator_stop" );
      Transform on      = indicator.FindChild( "game_indicator" );

      if ( none != null && on != null )
      {
        // Both children are hidden first so that only one ends up shown: the stop child for NONE,
        // the direction child otherwise. If either child is missing, nothing changes.
        none.gameObject.SetActive(false);
        on.gameObject.SetActive(false);

        if ( direction != Analogstick.RotationDirection.NONE )
        {
          on.gameObject.SetActive(true);
        }
        else
        {
          none.gameObject.SetActive(true);
        }
      }
    }
  }
  
  void _RandomizeIndicator( ref SpriteRenderer sRenderer, ref Sprite first, ref Sprite second, ref Sprite third )
  {
    // The number of sprite variants grows with time. Up to 12 s only the arrow is used, after 12 s
    // the arrow or the word, and after 20 s the arrow, word or fake, each equally likely.
    int difficulty = 1; // Normal

    if ( m_timePassed > 20f )
    {
      difficulty = 3; // Hard
    }
    else if ( m_timePassed > 12f )
    {
      difficulty = 2; // Medium
    }

    int choice = Random.Range( 0, difficulty );

    if ( choice == 0 )
    {
      sRenderer.sprite     = first;
    }
    else if( choice == 1 )
    {
      sRenderer.sprite     = second;  
    }
    else if( choice == 2 )
    {
      sRenderer.sprite     = third;
    }
  }
  
  void _DecreaseHP( float scaleReduction )
  {
    if ( m_hpBar != null )
    {
      // HP is the bar's X scale. At HP_PENALTY of 0.2 per second, a full bar lasts 5 seconds of
      // wrong input.
      float current = m_hpBar.localScale.x;
      current -= scaleReduction;

      // At zero the value is clamped and _OnGameOver runs before the scale is written back.
      if ( current <= 0f )
      {
        current = 0f;

        _OnGameOver();
      }

      // Y and Z are set to 1 on every write.
      m_hpBar.localScale = new Vector3( current, 1f, 1f );
    }
  }

  void _OnGameOver()
  {
    // Show an ad every few games
    if ( AdManager.Instance != null )
    {
      // The post-increment compares the old count, so an ad is requested when the count was 0, 3,
      // 6 and so on: on the first game and every third game after it.
      if ( m_playCounter++ % AD_EVERY_X_GAMES == 0 )
      {
        AdManager.Instance.GenerateAd();
      }
    }

    // Hide hamsters
    if ( HamsterManager.Instance != null )
    {
      HamsterManager.Instance.Hide();
    }

    // Hide analog sticks
    if ( AnalogSticksManager.Instance != null )
    {
      AnalogSticksManager.Instance.HideWheels();
      AnalogSticksManager.Instance.HideSticks();
    }

    if ( m_resultsScoreText != null )
    {
      m_resultsScoreText.text = m_timeMinutesText.text + string.Format( "{0:D2}", m_timeText.text );
    }

    // Hiding the scene root also hides the HP bar, time text and indicators; _ResetGame shows it
    // again.
    m_sceneRoot.gameObject.SetActive(false);

    // As in the countdown, SFX is forced on only when BGM is on and SFX is off, and
    // m_resultsSettingsChanged records this.
    SoundManager.Instance.StopBGM();
    if ( DataManager.Instance.IsBGMPlaying == true )
    {
      if ( DataManager.Instance.IsSFXPlaying == false )
      {
        SoundManager.Instance.ToggleSFXOnOff(true);
        m_resultsSettingsChanged = true;
      }

      m_resultsSound = SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.Results ); 
    }

    _ShowResults();

    if ( DataManager.Instance != null )
    {
      // Only a strictly longer survival time replaces the record. It is saved at once, the badge
      // and high score sound play, the gap text is cleared and the score text moves down.
      if ( DataManager.Instance.HighScore < m_timePassed )
      {
        m_highScoreRoot.SetActive(true);
        DataManager.Instance.HighScore = m_timePassed;

        DataManager.Instance.Save();

        m_highScoreSound = SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.High_Score ); 

        m_resultsScoreText.transform.localPosition = new Vector3( 0f, 10f, 0f );
        m_resultsSecondText.text = string.Empty;
      }
      else
      {
        // Example: a high score of 30.5 s and 30.0 s survived give 0.5 s, 500 ms and 50
        // hundredths, shown as 51 after the increment, so the text reads (only 00:00.51 to beat
        // the high score!).
        float difference = DataManager.Instance.HighScore - m_timePassed;

        System.TimeSpan time  = System.TimeSpan.FromSeconds( difference );
        int hundredths = Mathf.RoundToInt( ( time.Milliseconds ) * 0.1f);
        // One hundredth is added so the shown gap is not below the true gap after rounding. If
        // this takes it to 100 or more, the hundred is carried into the seconds.
        hundredths++; // To compensate of the out of sync

        if ( hundredths >= 100 )
        {
          hundredths -= 100;
          time += System.TimeSpan.FromSeconds( 1 );
        }

        string minutesText  = string.Format( "{0:D2}:{1:D2}.", time.Minutes + ((time.Hours + (time.Days * 24)) * 60), time.Seconds );
        string secondsText  = string.Format( "{0:D2}", hundredths );
        m_resultsSecondText.text = "(only " + minutesText + secondsText + " to beat the high score!)";
        m_resultsScoreText.transform.localPosition = new Vector3( 0f, 27.6f, 0f );
        m_highScoreRoot.SetActive(false);
      }
    }
      
    // Check socials
    int roundTimeScore  = Mathf.RoundToInt( m_timePassed * 100f );
    // The score is the survival time in hundredths times 10, so 12.34 s becomes 1234 and then
    // 12340. The thresholds in _CheckSocial therefore stand for 10, 30, 60, 120 and 240 seconds.
    long score          = (long)(roundTimeScore * 10f);
    _CheckSocial( score );

    // Stops the wrong-input loop sound, which may still be playing at game over.
    if ( m_sound != null )
    {
      m_sound.ForceStopSound();
    }

    // End the game
    m_currentState = GameManager.State.FINISHED;
  }

  void _CheckCorrectInput( float deltaTime )
  {
    if ( AnalogSticksManager.Instance == null )
    {
      return;
    }

    m_timeAfterChange += deltaTime;
    // The bar is set green at the start of each frame and only turns red when the check below
    // finds a mismatch.
    m_hpSpriteRenderer.sprite = m_greenHP;
    // No HP is lost during the first 0.7 s after each reroll. Rerolls come every 2 s, so each
    // window has at most about 1.3 s of drain, which is 0.26 of the bar at a penalty of 0.2.
    if ( m_timeAfterChange >= HP_DECREASE_DELAY )
    {
      // Both sticks must match their targets exactly, and a NONE target needs the stick to report
      // no rotation.
      if ( AnalogSticksManager.Instance.LeftDetectedRotation     != m_leftIndicatorDirection ||
           AnalogSticksManager.Instance.RightDetectedRotation    != m_rightIndicatorDirection )
      {
        // The loop sound is only started when m_sound is null.
        if ( m_sound == null )
        {
          m_sound = SoundManager.Instance.PlayLoopSound( SoundManager.GameSoundName.Hamster_Shift );
        }

        m_hpSpriteRenderer.sprite = m_redHP;
        _DecreaseHP( HP_PENALTY * deltaTime );
      }
      else
      {
        // End sound
        if ( m_sound != null )
        {
          m_sound.ForceStopSound();
        }
      }
    }
    else
    {
      // End sound
      if ( m_sound != null )
      {
        m_sound.ForceStopSound();
      }
      // Still within grace period
    }
  }

  void _CheckSocial( long score )
  {
    if ( SocialManager.Instance == null )
    {
      return;
    }

    // Every finished round reports its score to the Survival leaderboard. Only the highest tier
    // passed is reported, plus any exact-value achievements below.
    SocialManager.Instance.ReportScore( SocialData.Leaderboard.Survival, score );

    // Report achievements
    if ( score > 240000L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.Excellent );
    }
    else if ( score > 120000L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.Awesome );
    }
    else if ( score > 60000L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.Huzzah );
    }
    else if ( score > 30000L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.Hurray );
    }
    else if ( score > 10000L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.Yay );
    }

    // These exact scores stand for exact times: 12340 is 12.34 s, 9990 is 9.99 s, 7770 is 7.77 s
    // and 55550 is 55.55 s.
    if ( score == 12340L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.ICanCount );
    }

    if ( score == 9990L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.TCS );
    }

    if ( score == 7770L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.Slot );
    }

    if ( score == 55550L )
    {
      SocialManager.Instance.ReportAchievement( SocialData.Achievement.IDidIt );
    }
  }

  void _ResetGame()
  {
    if ( m_hpBar != null )
    {
      m_hpBar.localScale = new Vector3( 1f, 1f, 1f );
    }

    m_timePassed                  = 0f;
    // The texts are set directly to the zero display instead of going through _UpdateTime.
    m_timeMinutesText.text        = "00:00.";
    m_timeText.text               = "00";

    _ChangeIndicator( ref m_leftIndicator, Analogstick.RotationDirection.NONE );
    _ChangeIndicator( ref m_rightIndicator, Analogstick.RotationDirection.NONE );

    m_leftIndicatorDirection      = Analogstick.RotationDirection.NONE;
    m_rightIndicatorDirection     = Analogstick.RotationDirection.NONE;
    // A next change time of 0 makes the first RUNNING frame roll both indicators.
    m_nextChangeTime              = 0;
    m_timeAfterChange             = 0f;

    m_hpBar.localScale            = new Vector3( 1f, 1f, 1f );

    if ( m_sceneRoot != null )
    {
      m_sceneRoot.gameObject.SetActive(true);
    }

    if ( AnalogSticksManager.Instance != null )
    {
      // Shows the wheels and sticks that _OnGameOver hid.
      AnalogSticksManager.Instance.ShowWheels();
      AnalogSticksManager.Instance.ShowSticks();
    }

    if ( HamsterManager.Instance != null )
    {
      // Each hamster gets a running animation and then Idle before the hamsters are shown again.
      HamsterManager.Instance.Left.RunRight();
      HamsterManager.Instance.Left.Idle();
      HamsterManager.Instance.Right.RunLeft();
      HamsterManager.Instance.Right.Idle();
      HamsterManager.Instance.Show();
    }

    // The bar starts each round green.
    m_hpSpriteRenderer.sprite     = m_greenHP;

  }
  #endregion SCORE
}
