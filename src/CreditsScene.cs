/*
 * Runs the credits screen as a state machine that advances once per Update. It closes the curtains
 * and waits, hides the settings screen, builds the credits objects, parts the curtains, waits
 * again, and then scrolls. While running, the text block moves up at a fixed speed and lines fade
 * out as they climb past the middle of the screen. The scene closes when the footer passes
 * mid-screen, the back button is tapped or Escape is pressed. Closing draws the curtains again
 * and, once they stop, tells SceneManager to exit; OnExit destroys the instantiated prefab.
 */
using UnityEngine;

public class CreditsScene : Scene
{
    private const float CREDITS_SPEED = 200;
    private const string CREDITS_LABEL_NAME = "CreditsLabel";
    private const string BACK_BUTTON_NAME = "BackButton";

    private GameObject m_creditsObj;
    private Camera m_uiCamera;
    private Transform m_creditsText;
    private BackButtonHandler m_backButtonHandler;

    /// <summary>
    /// Changed only by Update's switch and by _CloseScene, which refuses to act while the curtains
    /// animate.
    /// </summary>
    private enum SceneState { Started, Animating_In_ToCredits, Init_Credits, Animating_Out_ToCredits, Closing, Destroy, Running };
    private SceneState m_sceneState;

    private Vector3 m_scale = Vector3.zero;
    /// <summary>
    /// Alpha change per screen pixel, set in _InitializeAnimation to 1 / (10% of the screen
    /// height).
    /// </summary>
    private float m_fadeSlope;
    private float m_creditsTimer = 0;
    private float m_speedMultiplier = 1;

    /// <summary>
    /// Screen-pixel positions taken from the screen size when the scene object is constructed; the
    /// _Create methods convert them to world space.
    /// </summary>
    private readonly Vector3 CREDITS_LABEL_POS = new Vector3(Screen.width * 0.5f, Screen.height * 0.7625f, 0);
    private readonly Vector3 BACK_SCREEN_POS = new Vector3(Screen.width * 0.9f, Screen.height * 0.775f, 0);

    private Transform m_creditsHeader, m_creditsFooter;

    private TextMesh[] m_textArray;

    /************************************
     * *********************************
     * Scene functions down below
     * *********************************
     * *********************************/

    public override void Initialize()
    {
        m_sceneState = SceneState.Started;
    }

    public override void Update(float deltaTime)
    {
        switch (m_sceneState)
        {
            case SceneState.Started:
                {
                    // CloseCurtains only starts the animation; the next state polls IsAnimating
                    // until it ends.
                    CurtainManager.Instance.CloseCurtains();
                    m_sceneState = SceneState.Animating_In_ToCredits;
                }
                break;
            case SceneState.Animating_In_ToCredits:
                {
                    if (CurtainManager.Instance.IsAnimating)
                        break;

                    //close settings screen

                    SettingsScreenManager.Instance.gameObject.SetActive(false);

                    // The settings screen was hidden behind the closed curtains just before this
                    // step.
                    m_sceneState = SceneState.Init_Credits;
                }
                break;
            case SceneState.Init_Credits:
                {
                    // _Init runs once while the curtains are closed, so the credits are already in
                    // place when the curtains part.
                    _Init();
                    CurtainManager.Instance.PartCurtains();

                    m_sceneState = SceneState.Animating_Out_ToCredits;
                }
                break;
            case SceneState.Animating_Out_ToCredits:
                {
                    if (CurtainManager.Instance.IsAnimating)
                        break;

                    m_sceneState = SceneState.Running;
                }
                break;
            case SceneState.Running:
                {
                    _UpdateButtons(deltaTime);
                    _UpdateCredits(deltaTime);
                }
                break;
            case SceneState.Closing:
                {
                    CurtainManager.Instance.CloseCurtains();
                    m_sceneState = SceneState.Destroy;
                }
                break;
            case SceneState.Destroy:
                {
                    // Waits for the closing curtains to finish before asking SceneManager to exit.
                    if (CurtainManager.Instance.IsAnimating)
                        break;

                    SceneManager.Instance.NotifyExit();
                }
                break;
        }
    }

    public override void OnExit()
    {
        Destroy(m_creditsObj);
    }

    /************************************
     * *********************************
     * functions down below
     * *********************************
     * *********************************/

    private void _Init()
    {
        // z is 0, so every localScale built from m_scale gets a zero z scale.
        m_scale = new Vector3(Main.Instance.ScaleWidth, Main.Instance.ScaleHeight, 0);
        m_creditsObj = Instantiate(ResourceManager.GetPrefab(PrefabID.CreditsScene)) as GameObject;

        _CreateCreditsText();
        _CreateCreditsLabel();
        _CreateBackButton();

        // Must be found before _InitializeAnimation, whose screen and world conversions return
        // zero vectors without a camera.
        m_uiCamera = GameObject.FindGameObjectWithTag("UICamera").camera;

        _InitializeAnimation();
    }

    private void _UpdateButtons(float dt)
    {
        if (CurtainManager.Instance.IsAnimating)
            return;

        // The back button ends through _CloseScene, registered as its TapButton end delegate.
        m_backButtonHandler.UpdateHandler(dt);

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            _CloseScene();
        }
    }

    private void _InitializeAnimation()
    {
        // Puts the text block's origin at the bottom centre of the screen, so the block scrolls in
        // from below.
        m_creditsText.position = _GetUIWorldPosition(new Vector2(Screen.width * 0.5f, 0));
        // Example: on an 800-pixel-high screen the slope is 1/80, or 0.0125 alpha per pixel.
        m_fadeSlope = 1f / (Screen.height * 0.1f);
        m_speedMultiplier = 1;
        // The header and footer are needed by _HasReachedTop and _HasReachedBottom, so the prefab
        // has to contain these child paths.
        m_creditsHeader = m_creditsText.FindChild("Credits/Credits");
        m_creditsFooter = m_creditsText.FindChild("Credits/Special Thanks");

        // Collected once, so TextMeshes added later would not fade.
        m_textArray = m_creditsText.GetComponentsInChildren<TextMesh>();
    }

    private void _UpdateCredits(float dt)
    {
        m_creditsTimer += dt;

        // Scrolling stops, and a close is requested each frame, once the footer's screen y passes
        // half the screen height.
        if (!_HasReachedBottom())
        {
            _MoveUp(dt * m_speedMultiplier);
        }
        else
        {
            _CloseScene();
        }

        foreach (TextMesh text in m_textArray)
        {
            _ChangeColor(text);
        }
    }

    /// <summary>
    /// Lines below mid-screen keep their colour. Between 50% and 60% of the height alpha is 6 - y *
    /// slope, and above 60% it is 0. With height 800 and slope 1/80, y 400 gives 1, y 440 gives
    /// 0.5, and y 480 and above gives 0.
    /// </summary>
    private void _ChangeColor(TextMesh text)
    {
        float value = _GetUIScreenPosition(text.transform.position).y;

        if (value < Screen.height * 0.5f)
            return;

        Color temp = text.color;

        if (value < Screen.height * 0.6f)
        {
            temp.a = 6f - value * m_fadeSlope;
        }
        else
        {
            temp.a = 0;
        }

        text.color = temp;
    }

    private void _MoveUp(float deltaTime)
    {
        Vector3 temp = m_creditsText.position;
        // Moves CREDITS_SPEED world units per second, times the multiplier the caller applied; y
        // grows upward.
        temp.y += deltaTime * CREDITS_SPEED;

        m_creditsText.position = temp;
    }

    private bool _HasReachedTop()
    {
        // True while the header is still below the bottom edge of the screen.
        return _GetUIScreenPosition(m_creditsHeader.position).y < 0;
    }

    private bool _HasReachedBottom()
    {
        return _GetUIScreenPosition(m_creditsFooter.position).y > Screen.height * 0.5f;
    }

    /// <summary>
    /// Converts a screen position (bottom-left origin) to a world position
    /// on the UI camera, with z set to 0.
    /// </summary>
    /// <param name="screenPosition">(x, y) in screen pixels, (0,0) is bottom-left</param>
    /// <returns></returns>
    private Vector3 _GetUIWorldPosition(Vector2 screenPosition)
    {
        Vector3 vec = Vector3.zero;

        if (m_uiCamera != null)
        {
            // z is forced to 0 so that the object sits on the world z = 0 plane.
            vec = m_uiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
            vec.z = 0;
        }

        return vec;
    }

    /// <summary>
    /// Converts a world position to a screen position using the UI camera.
    /// </summary>
    /// <param name="worldPosition"></param>
    /// <returns></returns>
    private Vector2 _GetUIScreenPosition(Vector3 worldPosition)
    {
        Vector2 vec = Vector2.zero;

        if (m_uiCamera != null)
        {
            // The depth component from WorldToScreenPoint is dropped.
            vec = (Vector2)m_uiCamera.WorldToScreenPoint(worldPosition);
        }

        return vec;
    }

    private void _CreateCreditsText()
    {
        m_creditsText = m_creditsObj.transform.FindChild("CreditsText");

        // Returns quietly if the child is missing, but _InitializeAnimation later uses
        // m_creditsText, so the prefab must contain CreditsText.
        if (m_creditsText == null)
            return;

        // Scaled 100 times the screen scale factors.
        m_creditsText.localScale = m_scale * 100;

        foreach (MeshRenderer mesh in m_creditsText.GetComponentsInChildren<MeshRenderer>())
        {
            // Puts every text mesh on the GUI sorting layer so it draws with the other UI.
            mesh.sortingLayerName = "3-GUI";
            mesh.sortingOrder = 0;
        }
    }

    private void _CreateCreditsLabel()
    {
        Transform labelTransform = m_creditsObj.transform.FindChild(CREDITS_LABEL_NAME);

        if (labelTransform == null)
            return;

        // Uses UIManager's camera because m_uiCamera is not found until later in _Init.
        Vector3 pos = UIManager.Instance.UICamera.ScreenToWorldPoint(CREDITS_LABEL_POS);
        pos.z = 0;
        labelTransform.position = pos;
        labelTransform.localScale = m_scale;
    }

    private void _CreateBackButton()
    {
        Transform backButtonTransform = m_creditsObj.transform.FindChild(BACK_BUTTON_NAME);

        // If the prefab has no back button, an empty object is created under the credits object,
        // and the handler is added to it below.
        if (backButtonTransform == null)
        {
            GameObject backButtonObj = new GameObject(BACK_BUTTON_NAME);

            backButtonObj.transform.parent = m_creditsObj.transform;
            backButtonTransform = backButtonObj.transform;
        }

        Vector3 pos = UIManager.Instance.UICamera.ScreenToWorldPoint(BACK_SCREEN_POS);
        pos.z = 0;
        backButtonTransform.position = pos;
        backButtonTransform.localScale = m_scale;

        m_backButtonHandler = backButtonTransform.GetComponent<BackButtonHandler>();

        if (m_backButtonHandler == null)
            m_backButtonHandler = backButtonTransform.gameObject.AddComponent<BackButtonHandler>();

        m_backButtonHandler.Initialize();
        // Initialize has added a TapButton to the object if it had none.
        m_backButtonHandler.GetComponent<TapButton>().SetEndDelegate(_CloseScene);
    }

    private void _CloseScene()
    {
        // Called from the back button, from Escape and from the end of the scroll; a request made
        // while the curtains animate is dropped, not queued.
        if (CurtainManager.Instance.IsAnimating)
            return;

        m_sceneState = SceneState.Closing;
    }
}
