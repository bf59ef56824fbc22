/*
 * Drives two on-screen analog sticks, one per screen half, by splitting each frame's touches at
 * the screen midline. In normal mode the touches steer the sticks; in edit mode they drag and
 * pinch each stick's position and scale instead. A small state machine gates this: updates poll
 * until _HasInitialized succeeds, then call _DetectInput only while RUNNING, and pause and unpause
 * pass through one-update transition states. Each stick is a prefab root holding an "Analog" knob
 * child, paired with an Analogstick object that tracks it in screen pixels, and
 * _SetStickModification must run after a layout change to resync that tracker with the knob's
 * screen position and scaled radius. StartStickModification snapshots the layout for
 * UndoStickModification, and settings round-trip as screen positions and scales.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnalogSticksManager : Manager {
    /// <summary>
    /// Knob travel radius in screen pixels at scale 1; the effective radius is this times the
    /// root's x scale, e.g. 70 at scale 1 and 56 at scale 0.8.
    /// </summary>
    private const float STICK_RADIUS = 70;
    private const float TRANSFORM_RESIZE_SPEED = 1.6f; // Scale Adjustment per second
    private const float TRANSFORM_RESIZE_MIN_LIMIT = 0.2f; // Min Stick Scale
    private const float TRANSFORM_RESIZE_MAX_LIMIT = 1.6f; // Max Stick Scale
    private const float TRANSFORM_REPOSITION_SPEED = 20; // The amount of pixels that the stick will move when pulled outside of UI bounds
    /// <summary>
    /// Dead zone in screen pixels for edit-mode dragging. Each step moves a full 20 pixels, so
    /// stopping inside this radius keeps the root from overshooting back and forth around the
    /// finger.
    /// </summary>
    private const float REPOSITION_MAGNITUDE_LIMIT = 20.0f;

    /// <summary>
    /// Saved layout used by SetSettings and GetSettings: positions are the screen pixels of each
    /// stick root, and scales are the root's uniform x scale. Zero or negative values mean unset
    /// and fall back to the defaults when loaded.
    /// </summary>
    public struct AnalogStickSettings
    {
        public Vector2 leftOldPosition;
        public Vector2 rightOldPosition;
        public float leftOldScale;
        public float rightOldScale;
    };

    /// <summary>
    /// Lifecycle for _UpdateManager; PauseManager and UnpauseManager only request the START_PAUSE
    /// and END_PAUSE steps, and the update loop completes them.
    /// </summary>
    private enum State
    {
        INITIALIZING,
        RUNNING,
        START_PAUSE,
        PAUSED,
        END_PAUSE
    };
    /// <summary>
    /// Starts as INITIALIZING, the enum's default value, so updates poll readiness until Initialize
    /// has built everything.
    /// </summary>
    private State m_currentState;

    /// <summary>
    /// Found by name in _Initialize; every screen/world conversion goes through it and yields zero
    /// vectors while it is missing.
    /// </summary>
    private Camera m_uiCamera;

    /// <summary>
    /// Screen-space tracker for the left stick; it receives the left-half touches and supplies the
    /// knob position and the detected rotation.
    /// </summary>
    private Analogstick m_leftScreenStick;
    /// <summary>
    /// The "Analog" knob child of the left stick root, so m_leftStick.parent is the root that edit
    /// mode moves and scales. If the prefab has no such child, this is the root itself and its
    /// parent is this manager.
    /// </summary>
    private Transform m_leftStick;

    private Analogstick m_rightScreenStick;
    private Transform m_rightStick;

    private Transform m_leftWheel;
    private Transform m_rightWheel;

    /// <summary>
    /// True while the layout is being edited; touches then reshape the sticks instead of steering
    /// them.
    /// </summary>
    private bool m_isModifyingStick;
    /// <summary>
    /// Finger spacing in pixels from the previous pinch frame for each side. A value of 0 means no
    /// baseline yet, so the next two-finger frame only records the spacing.
    /// </summary>
    private float m_leftTouchDistance;
    private float m_rightTouchDistance;
    /// <summary>
    /// Undo snapshot of each root's x scale, taken by _StartStickModification.
    /// </summary>
    private float m_leftOldScale;
    private float m_rightOldScale;

    // Default stick positions
    private Vector2 LEFT_STICK_SCREEN_POSITION { get { return new Vector2(Screen.width * 0.15f, Screen.height * 0.2f); } }
    /// <summary>
    /// Both defaults are recomputed on each read from the current screen size; on 1920x1080 the
    /// left one is (288, 216) and the right one (1632, 216).
    /// </summary>
    private Vector2 RIGHT_STICK_SCREEN_POSITION { get { return new Vector2(Screen.width * 0.85f, Screen.height * 0.2f); } }

    /// <summary>
    /// Undo snapshot of each root's world position, taken together with the scales.
    /// </summary>
    private Vector3 m_leftOldPosition = Vector3.zero;
    private Vector3 m_rightOldPosition = Vector3.zero;

    /// <summary>
    /// Set in Awake, so the most recently awakened instance is the one Instance returns; it is null
    /// before any Awake.
    /// </summary>
    private static AnalogSticksManager s_analogSticksManager = null;
    public static AnalogSticksManager Instance
    {
        get
        {
            return s_analogSticksManager;
        }
    }
    
    #region Public Methods and Properties

    public override void Initialize() { _Initialize(); }
    public override void UpdateManager(float dt) { _UpdateManager(dt); }
    public override void PauseManager() { _PauseManager(); }
    public override void UnpauseManager() { _UnpauseManager(); }
    public override void DisposeManager() { _DisposeManager(); }
    public override bool HasInitialized() { return _HasInitialized(); }
    public void StartStickModification() { _StartStickModification(); }
    public void UndoStickModification() { _UndoStickModification(); }
    public void DefaultStickModification() { _DefaultStickModification(); }
    public void SetStickModification() { _SetStickModification(); }
    public void HideWheels() { _HideWheels(); }
    public void ShowWheels() { _ShowWheels(); }
    public void HideSticks() { _HideSticks(); }
    public void ShowSticks() { _ShowSticks(); }
    public void SetSettings(AnalogStickSettings settings) { _SetSettings(settings); }
    public AnalogStickSettings GetSettings() { return _GetSettings(); }

    public Analogstick.RotationDirection LeftDetectedRotation
    {
        get
        {
            if(m_leftScreenStick != null)
            {
                return m_leftScreenStick.DetectedRotation;
            }
            return Analogstick.RotationDirection.NONE;
        }
    }

    public Analogstick.RotationDirection RightDetectedRotation
    {
        get
        {
            if (m_rightScreenStick != null)
            {
                return m_rightScreenStick.DetectedRotation;
            }
            return Analogstick.RotationDirection.NONE;
        }
    }

    /// <summary>
    /// Reads both trackers without null checks, so Initialize must have created them. The result is
    /// true only when each side reports a rotation other than NONE.
    /// </summary>
    public bool IsRotatingBothSticks
    {
        get
        {
            return m_leftScreenStick.DetectedRotation != Analogstick.RotationDirection.NONE && 
                m_rightScreenStick.DetectedRotation != Analogstick.RotationDirection.NONE;
        }
    }

    /// <summary>
    /// Refers to the stick root, not the knob that moves with finger input.
    /// </summary>
    public Vector3 LeftStickWorldPosition
    {
        get
        {
            return m_leftStick.parent.position;
        }
    } // Returns transform.position of Stick

    public Vector3 RightStickWorldPosition
    {
        get
        {
            return m_rightStick.parent.position;
        }
    } // Returns transform.position of Stick

    /// <summary>
    /// Edit mode keeps x and y equal, so x alone stands for the stick size elsewhere in this class.
    /// </summary>
    public Vector3 LeftStickScale
    {
        get
        {
            return m_leftStick.parent.localScale;
        }
    } // Returns scale of Left stick
    public Vector3 RightStickScale
    {
        get
        {
            return m_rightStick.parent.localScale;
        }
    } // Returns scale of Right Stick

    #endregion

    void Awake()
    {
        s_analogSticksManager = this;
    }

    // Updates current state based on input
    void _UpdateManager(float dt)
    {
        // State advances at most one step per call: INITIALIZING polls readiness, RUNNING handles
        // touches, START_PAUSE becomes PAUSED on the next update, and PAUSED does nothing until
        // UnpauseManager.
        switch(m_currentState)
        {
            case State.INITIALIZING:
            {
                if(_HasInitialized())
                {
                    m_currentState = State.RUNNING;
                }
                break;
            }
            case State.RUNNING:
            {
                _DetectInput(dt);
                break;
            }
            case State.START_PAUSE:
            {
                if (_IsStartPausingDone()) 
                {
                    m_currentState = State.PAUSED;
                }
                break;
            }
            case State.PAUSED:
            {
                break;
            }
            case State.END_PAUSE:
            {
                // END_PAUSE moves back to RUNNING on the very next update.
                if (_EndPauseTransition())
                {
                    m_currentState = State.RUNNING;
                }
                break;
            }
            default : break;
        }
    }

    void _PauseManager()
    {
        // Pause requests outside RUNNING, including during initialization, are ignored.
        if (m_currentState == State.RUNNING)
        {
            m_currentState = State.START_PAUSE;
        }
    }

    bool _IsStartPausingDone()
    {
        // Reached only from START_PAUSE handling, so the pause completes on the update after it
        // was requested.
        if (m_currentState == State.START_PAUSE)
        {
            return true;
        }
        return false;
    }

    void _UnpauseManager()
    {
        // Only a completed pause can be undone; an unpause during START_PAUSE is ignored and the
        // manager still ends up PAUSED.
        if(m_currentState == State.PAUSED)
        {
            m_currentState = State.END_PAUSE;
        }
    }

    bool _EndPauseTransition()
    {
        if (m_currentState == State.END_PAUSE)
        {
            return true;
        }
        return false;
    }

    void _DisposeManager()
    {
        // The second test uses UnityEngine.Object's bool conversion, which is false for an object
        // Unity has already destroyed; in that case the manager destroys its own game object
        // instead.
        if(s_analogSticksManager != null && s_analogSticksManager)
        {
            Destroy(s_analogSticksManager.gameObject);
        }
        else if(gameObject != null)
        {
            Destroy(gameObject);
        }
    }

    #region Analog Stick Movement Functions

    Vector3 _GetUIWorldPosition(Vector2 screenPosition)
    {
        Vector3 convertedPosition = Vector3.zero;
        if(m_uiCamera!= null)
        {
            // Depth 0 is passed and z is then zeroed, so every stick sits on the UI plane whatever
            // the camera's depth.
            convertedPosition = m_uiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
            convertedPosition.z = 0;
        }
        return convertedPosition;
    }

    Vector2 _GetUIScreenPosition(Vector3 worldPosition)
    {
        Vector2 screenPosition = Vector2.zero;
        if(m_uiCamera!= null)
        {
            // The Vector3 result narrows to Vector2, dropping depth.
            screenPosition = m_uiCamera.WorldToScreenPoint(worldPosition);
        }
        return screenPosition;
    }

    void _HideWheels()
    {
        if(m_leftWheel != null)
        {
            m_leftWheel.gameObject.SetActive(false);
        }
        if(m_rightWheel != null)
        {
            m_rightWheel.gameObject.SetActive(false);
        }
    }

    void _HideSticks()
    {
        if (m_leftStick != null)
        {
            // Hiding deactivates the root, so the knob and its siblings go with it.
            m_leftStick.parent.gameObject.SetActive(false);
        }
        if (m_rightStick != null)
        {
            m_rightStick.parent.gameObject.SetActive(false);
        }
    }

    void _ShowWheels()
    {
        if (m_leftWheel != null)
        {
            m_leftWheel.gameObject.SetActive(true);
        }
        if (m_rightWheel != null)
        {
            m_rightWheel.gameObject.SetActive(true);
        }
    }

    void _ShowSticks()
    {
        if (m_leftStick != null)
        {
            m_leftStick.parent.gameObject.SetActive(true);
        }
        if (m_rightStick != null)
        {
            m_rightStick.parent.gameObject.SetActive(true);
        }
    }

    void _InitializeWheels()
    {
        // Wheels are optional: without a "Wheels" object both fields stay null and the show and
        // hide calls skip them.
        GameObject wheelParent = GameObject.Find("Wheels");

        if (wheelParent != null)
        {
            m_leftWheel = wheelParent.transform.FindChild("Root/Left Wheel");
            m_rightWheel = wheelParent.transform.FindChild("Root/Right Wheel");
        }
    }

    #endregion

    #region Private Methods

    // Initialize all Resources to used on Asn
    void _Initialize() 
    {
        // INITIALIZE WHEELS

        _InitializeWheels();

        // The camera is looked up before the sticks are built, because _InitializeStick positions
        // them through _GetUIWorldPosition, which places them at the world origin without a
        // camera.
        GameObject uiCameraObj = GameObject.Find("UICamera");
        if (uiCameraObj != null)
        {
            m_uiCamera = uiCameraObj.GetComponent<Camera>();
            if(m_uiCamera == null)
            {
                Debug.LogError("Cannot find UICamera Component");
            }
        }
        else
        {
            Debug.LogError("Cannot find UICamera GameObject");
        }

        // _HasInitialized checks for this component, so it must be added here for the state
        // machine to reach RUNNING.
        gameObject.AddComponent<InputHandler>();

        GameObject prefabObj = ResourceManager.GetPrefab(PrefabID.GameAnalogStick);

        if (prefabObj != null)
        {
            // Each stick is renamed through .parent, which is the prefab root once the "Analog"
            // child has been found.
            _InitializeStick(prefabObj, ref m_leftStick, ref m_leftScreenStick, LEFT_STICK_SCREEN_POSITION);
            m_leftStick.parent.name = "Left analog stick";

            _InitializeStick(prefabObj, ref m_rightStick, ref m_rightScreenStick, RIGHT_STICK_SCREEN_POSITION);
            m_rightStick.parent.name = "Right analog stick";
        }
        else
        {
            Debug.LogError("Unable to get prefab from resource manager");
        }
    }

    void _InitializeStick(GameObject prefabObj, ref Transform stickTransform, ref Analogstick stickInstance, Vector2 screenPos)
    {
        if (prefabObj != null)
        {
            // Each call clones the prefab, so both sticks get their own root from the one shared
            // asset.
            prefabObj = Instantiate(prefabObj) as GameObject;

            if (prefabObj != null)
            {
                stickTransform = prefabObj.transform;
                stickTransform.parent = transform;

                // The root is placed at the given screen position converted to world space; the
                // knob child is tracked from here on.
                stickTransform.position = _GetUIWorldPosition(screenPos);

                Transform analogTransform = stickTransform.FindChild("Analog");
                if (analogTransform != null)
                {
                    stickTransform = analogTransform;
                }

                // The tracker starts at the scale-1 radius; _SetStickModification later rescales
                // it from the root's scale.
                stickInstance = new Analogstick(screenPos, STICK_RADIUS);
            }
        }
    }

    // Returns true if Manager is ready to use
    bool _HasInitialized()
    {
        // Readiness means the camera, the input component, both trackers and both knobs exist; a
        // missing prefab or camera keeps the manager in INITIALIZING.
        if (m_uiCamera == null) return false;
        if (gameObject.GetComponent<InputHandler>() == null) return false;
        if (m_leftScreenStick == null || m_rightScreenStick == null) return false;
        if (m_leftStick == null || m_rightStick == null) return false;

        return true;
    }

    void _DetectInput(float deltaTime)
    {
        // Touches that land on UI are left to the UI, and the sticks keep their last pose for that
        // frame.
        if (UIManager.Instance != null && UIManager.Instance.IsHitUI()) return;

        // Get Touches
        List<Vector2> leftTouches = new List<Vector2>();
        List<Vector2> rightTouches = new List<Vector2>();

        for(int i = 0; i < InputHandler.TouchCount; ++i)
        {
            Vector2 currPosition = InputHandler.GetTouch(i).position;
            // Split at the midline: a touch at exactly half the width goes to neither side, e.g.
            // on a screen 1920 pixels wide only x below 960 counts as left and only x above 960 as
            // right.
            if (currPosition.x < Screen.width * 0.5f)
            {
                leftTouches.Add(currPosition);
            }
            else if(currPosition.x > Screen.width * 0.5f)
            {
                rightTouches.Add(currPosition);
            }
        }

        // Move stick / Or Transform
        if (m_isModifyingStick)
        {
            // In edit mode each side handles only its own half's touches, so both sticks can be
            // moved or pinched at once.
            _ModifyStickTransform(leftTouches, m_leftStick, deltaTime, ref m_leftTouchDistance);
            _ModifyStickTransform(rightTouches, m_rightStick, deltaTime, ref m_rightTouchDistance);
        }
        else
        {
            if (leftTouches.Count > 0)
            {
                // GetStickPosition turns the touches into a screen point for the knob, which
                // _MoveStick converts to world space.
                _MoveStick(ref m_leftStick, m_leftScreenStick.GetStickPosition(leftTouches));
            }
            else
            {
                // With no touch, the knob snaps back to its root and the tracker's direction is
                // cleared.
                m_leftStick.localPosition = Vector3.zero;
                m_leftScreenStick.ResetDirection();
            }

            if (rightTouches.Count > 0)
            {
                _MoveStick(ref m_rightStick, m_rightScreenStick.GetStickPosition(rightTouches));
            }
            else
            {
                m_rightStick.localPosition = Vector3.zero;
                m_rightScreenStick.ResetDirection();
            }
        }
    }

    // Function that updates Stick transform position based on screen position
    void _MoveStick(ref Transform stickTransform, Vector2 screenPosition)
    {
        if (stickTransform != null)
        {
            stickTransform.position = _GetUIWorldPosition(screenPosition);
        }
    }

    void _SetSettings(AnalogStickSettings loadSettings)
    {
        // An x or scale of 0 or less counts as "not saved" and falls back to the default, so a
        // default-constructed settings struct restores the layout.
        if (loadSettings.leftOldPosition.x > 0)
        {
            m_leftStick.parent.position = _GetUIWorldPosition(loadSettings.leftOldPosition);
        }
        else
        {
            m_leftStick.parent.position = _GetUIWorldPosition(LEFT_STICK_SCREEN_POSITION);
        }

        if (loadSettings.rightOldPosition.x > 0)
        {
            m_rightStick.parent.position = _GetUIWorldPosition(loadSettings.rightOldPosition);
        }
        else
        {
            m_rightStick.parent.position = _GetUIWorldPosition(RIGHT_STICK_SCREEN_POSITION);
        }

        // Reset Stick Initial Position
        m_leftStick.parent.GetChild(0).localPosition = Vector3.zero;
        // Child 0 and child 1 of each root are recentred, so each root must have at least two
        // children.
        m_leftStick.parent.GetChild(1).localPosition = Vector3.zero;

        m_rightStick.parent.GetChild(0).localPosition = Vector3.zero;
        m_rightStick.parent.GetChild(1).localPosition = Vector3.zero;

        // Set stick scale
        Vector3 newScale = loadSettings.leftOldScale > 0 ? new Vector3(loadSettings.leftOldScale, loadSettings.leftOldScale, 1.0f) : Vector3.one;
        // A saved 0.8 becomes (0.8, 0.8, 1); an unset 0 becomes (1, 1, 1).
        m_leftStick.parent.localScale = newScale;
        newScale = loadSettings.rightOldScale > 0 ? new Vector3(loadSettings.rightOldScale, loadSettings.rightOldScale, 1.0f) : Vector3.one;
        m_rightStick.parent.localScale = newScale;

        _SetStickModification(); // Update Analog positions
    }
    AnalogStickSettings _GetSettings()
    {
        AnalogStickSettings currSettings = new AnalogStickSettings();
        // Root positions are stored as screen pixels so SetSettings can restore them through the
        // camera; only x of the scale is stored.
        currSettings.leftOldPosition = _GetUIScreenPosition(m_leftStick.parent.position);
        currSettings.rightOldPosition = _GetUIScreenPosition(m_rightStick.parent.position);
        currSettings.leftOldScale = m_leftStick.parent.localScale.x;
        currSettings.rightOldScale = m_rightStick.parent.localScale.x;
        return currSettings;
    }
    #region Functions used for Stick Modification
    void _StartStickModification()
    {
        // Opens edit mode and snapshots each root's world position and x scale for
        // UndoStickModification. Pinch baselines are cleared so the first pinch frame only
        // measures.
        m_isModifyingStick = true;
        m_leftTouchDistance = 0;
        m_rightTouchDistance = 0;
        // Knobs are recentred so that edits act on a centred stick.
        m_leftStick.localPosition = Vector3.zero;
        m_rightStick.localPosition = Vector3.zero;
        m_leftOldPosition = m_leftStick.parent.position;
        m_rightOldPosition = m_rightStick.parent.position;
        m_leftOldScale = m_leftStick.parent.localScale.x;
        m_rightOldScale = m_rightStick.parent.localScale.x;
    }

    void _UndoStickModification()
    {
        // Enters edit mode only to leave it through _SetStickModification at the end, which
        // resyncs the trackers to the restored layout.
        m_isModifyingStick = true;

        m_leftStick.parent.position = m_leftOldPosition;
        m_rightStick.parent.position = m_rightOldPosition;

        // Reset Stick Initial Position
        m_leftStick.parent.GetChild(0).localPosition = Vector3.zero;
        m_leftStick.parent.GetChild(1).localPosition = Vector3.zero;

        m_rightStick.parent.GetChild(0).localPosition = Vector3.zero;
        m_rightStick.parent.GetChild(1).localPosition = Vector3.zero;

        // Set stick scale
        Vector3 newScale = new Vector3(m_leftOldScale, m_leftOldScale, 1.0f);
        m_leftStick.parent.localScale = newScale;

        newScale = new Vector3(m_rightOldScale, m_rightOldScale, 1.0f);
        m_rightStick.parent.localScale = newScale;

        _SetStickModification(); // Update Stick Once done
    }

    void _DefaultStickModification()
    {
        // Unlike undo, this keeps edit mode on and does not resync the trackers;
        // SetStickModification must follow before steering uses the defaults.
        m_isModifyingStick = true;

        // Set Only Positions to be at default
        m_leftStick.parent.position = _GetUIWorldPosition(LEFT_STICK_SCREEN_POSITION);
        m_rightStick.parent.position = _GetUIWorldPosition(RIGHT_STICK_SCREEN_POSITION);

        m_leftStick.parent.GetChild(0).localPosition = Vector3.zero;
        m_leftStick.parent.GetChild(1).localPosition = Vector3.zero;

        m_rightStick.parent.GetChild(0).localPosition = Vector3.zero;
        m_rightStick.parent.GetChild(1).localPosition = Vector3.zero;

        // Set Default Scale
        m_leftStick.parent.localScale = Vector3.one;
        m_rightStick.parent.localScale = Vector3.one;
    }

    void _SetStickModification()
    {
        // Leaving edit mode re-centres each tracker at the knob's screen position, with the radius
        // scaled by the root, e.g. scale 1.2 gives 84 pixels.
        m_isModifyingStick = false;

        m_leftScreenStick.ResetVariables(_GetUIScreenPosition(m_leftStick.position), m_leftStick.parent.localScale.x * STICK_RADIUS);
        m_rightScreenStick.ResetVariables(_GetUIScreenPosition(m_rightStick.position), m_rightStick.parent.localScale.x * STICK_RADIUS);
    } // Called to update the tracking position and stick radius of Analogsticks relative to movement

    void _ModifyStickTransform(List<Vector2> touches, Transform stick, float deltaTime, ref float touchDistance)
    {
        // If two Touches
        if (touches.Count == 2)
        {
            // The first two-finger frame only stores the spacing; resizing begins on the frame
            // after.
            if (touchDistance == 0)
            {
                // Initialize
                touchDistance = Vector2.Distance(touches[0], touches[1]);
            }
            else
            {
                _DetectResize(touches[0], touches[1], stick, deltaTime, ref touchDistance);
            }
        }
        else if (touches.Count == 1)
        {
            // A drag is refused when the finger is within one scaled radius of its half's edges,
            // so the stick cannot be dragged past the midline or off screen.
            if (!_IsOutOfBounds(touches[0], stick))
            {
                _DetectReposition(touches[0], stick.parent);
            }
        }
        else
        {
            // Finish up the resize and snap
            _SnapResize(stick.parent);
            // This branch runs on every frame with no touches or more than two, so the snap
            // repeats without changing an already snapped scale. Clearing the baseline makes the
            // next pinch start by measuring again.
            touchDistance = 0;
        }
    }

    bool _IsOutOfBounds(Vector2 touchPosition, Transform stick)
    {
        // Bounds use the touch point and the side's scaled radius: at scale 1, a left-side touch
        // at x 50 fails because 50 - 70 < 0. Any other transform is never out of bounds.
        if (stick == m_leftStick)
        {
            float stickRadius = m_leftStick.parent.localScale.x * STICK_RADIUS;
            if (touchPosition.x - stickRadius < 0) return true;
            else if (touchPosition.x + stickRadius > Screen.width * 0.5f) return true;
            else if (touchPosition.y - stickRadius < 0) return true;
            else if (touchPosition.y + stickRadius > Screen.height) return true;
        }
        else if (stick == m_rightStick)
        {
            float stickRadius = m_rightStick.parent.localScale.x * STICK_RADIUS;
            // The right stick's left limit is the midline.
            if (touchPosition.x - stickRadius < Screen.width * 0.5f) return true;
            else if (touchPosition.x + stickRadius > Screen.width) return true;
            else if (touchPosition.y - stickRadius < 0) return true;
            else if (touchPosition.y + stickRadius > Screen.height) return true;
        }

        return false;
    }

    void _DetectReposition(Vector2 touchPosition, Transform toReposition)
    {
        // Steps the root 20 pixels toward the finger each frame. For example, a root at (100, 100)
        // and a touch at (160, 180) give a 100-pixel gap, direction (0.6, 0.8) and a new position
        // of (112, 116).
        Vector2 currentPosition = _GetUIScreenPosition(toReposition.position);

        // If touch pos is too close to original pos return
        if ((touchPosition - currentPosition).magnitude < REPOSITION_MAGNITUDE_LIMIT) return;

        Vector2 repositionDirection = (touchPosition - currentPosition).normalized;
        repositionDirection *= TRANSFORM_REPOSITION_SPEED;
        toReposition.position = _GetUIWorldPosition(currentPosition + repositionDirection);
    }

    // Resizes The transform proportional to z value
    void _DetectResize(Vector2 touchOne, Vector2 touchTwo, Transform toResize, float deltaTime, ref float touchDistance)
    {
        // Only the sign of the spacing change matters: the scale moves by 1.6 per second either
        // way, e.g. 0.032 per frame at dt 0.02, clamped to the range 0.2 to 1.6.
        float currDistance = Vector2.Distance(touchOne, touchTwo);
        float oldScale = toResize.parent.localScale.x;
        float currScale = oldScale;

        if (currDistance < touchDistance)
        {
            currScale -= TRANSFORM_RESIZE_SPEED * deltaTime;
            if (currScale < TRANSFORM_RESIZE_MIN_LIMIT)
            {
                currScale = TRANSFORM_RESIZE_MIN_LIMIT;
            }
        }

        if (currDistance > touchDistance)
        {
            currScale += TRANSFORM_RESIZE_SPEED * deltaTime;
            if (currScale > TRANSFORM_RESIZE_MAX_LIMIT)
            {
                currScale = TRANSFORM_RESIZE_MAX_LIMIT;
            }
        }

        toResize.parent.localScale = new Vector3(currScale, currScale, currScale);

        // Revert to previous scale if Out of bounds
        if (_IsOutOfBounds(_GetUIScreenPosition(toResize.parent.position), toResize))
        {
            toResize.parent.localScale = new Vector3(oldScale, oldScale, oldScale);
        }

        // The baseline follows the fingers each frame, so holding still leaves the scale
        // unchanged.
        touchDistance = currDistance;
    }

    void _SnapResize(Transform stickRoot)
    {
        float currScale = stickRoot.localScale.x;
        // Snaps to an even tenth: 0.73 rounds to 7, is bumped to 8 and gives 0.8. The limits 0.2
        // and 1.6 are both even tenths, so snapped values stay within range.
        int roundedScale = Mathf.RoundToInt(currScale * 10);
        if (roundedScale % 2 == 1) // If odd
        {
            ++roundedScale;
        }
        currScale = roundedScale * 0.1f;

        stickRoot.localScale = new Vector3(currScale, currScale, 1);
    }

    #endregion

    #endregion
}
