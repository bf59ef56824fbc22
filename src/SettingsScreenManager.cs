/*
 * Runs the settings screen: it instantiates the settings scene prefab under itself, places its
 * buttons and banner at fixed fractions of the screen and attaches a handler component to each
 * button. Each frame UpdateManager counts down a short input timeout. Unless the screen is paused,
 * timed out or the curtains are animating, it then lets each button handler poll its input and
 * maps the Escape key to UIDelegates.BackButton. Pausing freezes everything, including the
 * countdown; unpausing reactivates the object and parts the curtains. Instance returns whichever
 * instance ran Awake last.
 */
using UnityEngine;

public class SettingsScreenManager : Manager
{
	// -------------------------------------------------------------------------
    // Constant Variables
    // -------------------------------------------------------------------------
    private const float TIMEOUT_CONSTANT   = 0.4f;
    private const string BGM_BUTTON_NAME      = "BGMButton";
    private const string SFX_BUTTON_NAME      = "SFXButton";
    private const string CALIBRATE_BUTTON_NAME   = "CalibrateButton";
    private const string CREDITS_BUTTON_NAME  = "CreditsButton";
    private const string BACK_BUTTON_NAME     = "BackButton";
    private const string OPTIONS_NAME         = "Options";
    private const string EULA_BUTTON_NAME     = "EULA";
    private const string POLICY_BUTTON_NAME   = "PP";
    
	// -------------------------------------------------------------------------
    // Member Variables
    // -------------------------------------------------------------------------
    private enum State
    {
        Paused,
        Running,
        Animating,
        None
    }

    /// <summary>
    /// Starts as None and becomes Running in Initialize; only Paused changes what UpdateManager
    /// does, and Animating is not set anywhere in this class.
    /// </summary>
    private State m_state                   = State.None;
    private Vector3 m_scale                 = Vector3.zero;
    /// <summary>
    /// Seconds left during which button and back-key input are ignored; it keeps going negative
    /// afterwards, which does no harm because only its sign is checked.
    /// </summary>
    private float m_timeout                 = 0f;

    /// <summary>
    /// Positions are fractions of the screen size taken when they are read, and are then turned
    /// into world points through the UI camera. On a 1920x1080 screen the BGM button sits at
    /// pixel (768, 567).
    /// </summary>
    private Vector3 BGM_SCREEN_POS      { get { return new Vector3(Screen.width * 0.4f, Screen.height * 0.525f, 0f); } } 

    /// <summary>
    /// SFX button, mirrored to the right of the BGM button at the same height: (1152, 567) on a
    /// 1920x1080 screen.
    /// </summary>
    private Vector3 SFX_SCREEN_POS      { get { return new Vector3(Screen.width * 0.6f, Screen.height * 0.525f, 0f); } } 

    /// <summary>
    /// Calibrate and credits (below) form a second row at 30% of the height: (768, 324) and (1152,
    /// 324) on 1920x1080.
    /// </summary>
    private Vector3 CALIBRATE_SCREEN_POS   { get { return new Vector3(Screen.width * 0.4f, Screen.height * 0.3f, 0f); } } 

    private Vector3 CREDITS_SCREEN_POS  { get { return new Vector3(Screen.width * 0.6f, Screen.height * 0.3f, 0f); } } 

    /// <summary>
    /// Back button near the top-right corner, (1728, 837) on 1920x1080; screen y grows upward, so
    /// 0.775 is toward the top.
    /// </summary>
    private Vector3 BACK_SCREEN_POS     { get { return new Vector3(Screen.width * 0.9f, Screen.height * 0.775f, 0f); } } 

    private Vector3 OPTIONS_SCREEN_POS  { get { return new Vector3(Screen.width * 0.5f, Screen.height * 0.75f, 0f); } } 

    /// <summary>
    /// The EULA and privacy policy (below) links share a row at 10% of the height: (787.2, 108) and
    /// (1008, 108) on 1920x1080.
    /// </summary>
    private Vector3 EULA_SCREEN_POS     { get { return new Vector3(Screen.width * 0.41f, Screen.height * 0.1f, 0f); } } 

    private Vector3 POLICY_SCREEN_POS   { get { return new Vector3(Screen.width * 0.525f, Screen.height * 0.1f, 0f); } } 

    /// <summary>
    /// Set in Awake rather than in Initialize, so Instance is available as soon as the component
    /// wakes; a second instance overwrites it.
    /// </summary>
    private static SettingsScreenManager s_instance = null;
    

    private bool m_hasInitialized = false;
    private GameObject m_settingsObj  = null;
    private BGMButtonHandler m_bgmButtonHandler       = null;
    private SFXButtonHandler m_sfxButtonHandler   = null;
    private CalibrateButtonHandler m_calibrateButtonHandler = null;
    private CreditsButtonHandler m_creditsButtonHandler   = null;
    private BackButtonHandler m_backButtonHandler      = null;
    private EULAButtonHandler m_eulaButtonHandler     = null;
    private PPButtonHandler m_ppButtonHandler         = null;

    // -------------------------------------------------------------------------
	// Public Methods
	// -------------------------------------------------------------------------
    public static SettingsScreenManager Instance {
        get {
            return s_instance;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    public bool Timeout {
        get { 
            // An inactive screen never reports a pending timeout, so code checking Timeout on a
            // hidden settings screen sees false whatever m_timeout holds.
            if (!this.gameObject.activeSelf) {
                return false;
            }
            return m_timeout > 0f; 
        }
    }

    /// <summary>
    /// Blocks input for 0.4 seconds of unpaused updates; at a dt of 0.016 that is roughly 25
    /// frames.
    /// </summary>
    public void SetTimeout()
    {
        m_timeout = TIMEOUT_CONSTANT;
    }

    public override void Initialize()
    {
        _Initialize();
        m_state = State.Running;
    }

    public override void UpdateManager(float dt)
    {
        if (m_state == State.Paused)
        {
            return;
        }
            
        // The countdown runs before the curtain check, so time spent while the curtains animate
        // still uses up the timeout.
        m_timeout -= dt;

        // Handlers are polled in a fixed order: calibrate, credits, BGM, SFX, back, privacy
        // policy, then EULA. A handler left null by DisposeManager is skipped.
        if (CurtainManager.Instance.IsAnimating || Timeout)
        {
            return;
        }

        // Perform main logic.
        if (m_calibrateButtonHandler != null)
        {
            m_calibrateButtonHandler.UpdateHandler(dt);
        }

        if (m_creditsButtonHandler != null)
        {
            m_creditsButtonHandler.UpdateHandler(dt);
        }

        if (m_bgmButtonHandler != null)
        {
            m_bgmButtonHandler.UpdateHandler(dt);
        }
        
        if (m_sfxButtonHandler != null)
        {
            m_sfxButtonHandler.UpdateHandler(dt);
        }

        if (m_backButtonHandler != null)
        {
            m_backButtonHandler.UpdateHandler(dt);
        }
        
        if (m_ppButtonHandler != null)
        {
            m_ppButtonHandler.UpdateHandler(dt);
        }
        if (m_eulaButtonHandler != null)
        {
            m_eulaButtonHandler.UpdateHandler(dt);
        }
        
        // Back key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Unity also reports the Android back button as Escape, so it reaches the same
            // UIDelegates.BackButton call, and only when input is not blocked above.
            UIDelegates.BackButton();
        }
    }

    public override void PauseManager()
    {
        // Only sets the state: the object stays active and its timeout stops counting down until
        // UnpauseManager runs.
        m_state = State.Paused;
    }

    public override void UnpauseManager()
    {
        m_state = State.Running;
        // The object is reactivated here, which lets Timeout report true again.
        this.gameObject.SetActive(true);
        CurtainManager.Instance.PartCurtains();
    }

    public override void DisposeManager()
    {
        _DisposeManager();
    }

    public override bool HasInitialized()
    {
        return _HasInitialized();
    }

	// -------------------------------------------------------------------------
	// Private Methods
	// -------------------------------------------------------------------------
    private void _Initialize()
    {
        // Scale is taken from Main's screen scale factors with z set to 0, and this vector becomes
        // the localScale of every button and of the banner.
        m_scale = new Vector3(Main.Instance.ScaleWidth,
                              Main.Instance.ScaleHeight,
                              0f);
        // The prefab instance is parented to this manager and shrunk to 85% in x and y. Children
        // found inside it inherit that shrink on top of m_scale.
        m_settingsObj = GameObject.Instantiate(ResourceManager.GetPrefab(PrefabID.SettingsScene)) as GameObject;
        m_settingsObj.transform.parent = transform;
        m_settingsObj.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
        m_state = State.Running;

        // Each creator needs m_settingsObj and m_scale from above, plus UIManager's UI camera.
        _CreateSFXButton();
        _CreateBGMButton();
        _CreateCalibrateButton();
        _CreateCreditsButton();
        _CreateBackButton();
        _CreateOptionsBanner();
        _CreateEulaButton();
        _CreatePolicyButton();


        // Set only after every element is built, so HasInitialized stays false until then.
        m_hasInitialized = true;
    }

    private bool _HasInitialized()
    {
        return m_hasInitialized;
    }

    /// <summary>
    /// Only the handler references are dropped; the GameObjects and components built in
    /// _Initialize, and m_settingsObj, are not destroyed here. Afterwards UpdateManager skips every
    /// handler but still answers Escape.
    /// </summary>
    private void _DisposeManager()
    {
        // for garbage collection
    m_sfxButtonHandler     = null;
    m_bgmButtonHandler     = null;
    m_calibrateButtonHandler = null;
    m_creditsButtonHandler = null;
    m_backButtonHandler     = null;
    m_eulaButtonHandler    = null;
    m_ppButtonHandler      = null;
    }

    private void _CreateBGMButton()
    {
        // initialize only
        Transform bgmButtonTransform = m_settingsObj.transform.FindChild(BGM_BUTTON_NAME);
        // When the prefab lacks this child, an empty placeholder with its name is made. It is
        // parented to this manager rather than to m_settingsObj, so it does not get the prefab's
        // 0.85 shrink.
        if (bgmButtonTransform == null)
        {
            GameObject bgmButtonObj = new GameObject(BGM_BUTTON_NAME);
            bgmButtonObj.transform.parent = transform;
            bgmButtonTransform = bgmButtonObj.transform;
        }
        // The position is set in world space through the UI camera, so the parent's scale does not
        // move it; z is forced to 0 so all elements share one plane.
        Vector3 vBGM = UIManager.Instance.UICamera.ScreenToWorldPoint(BGM_SCREEN_POS);
        vBGM.z = 0f;
        bgmButtonTransform.position = vBGM;
        bgmButtonTransform.localScale = m_scale;

        // Reuses a handler already on the prefab child and adds one only if none is there, then
        // initializes it after its position and scale are set.
        m_bgmButtonHandler = bgmButtonTransform.GetComponent<BGMButtonHandler>();
        if (m_bgmButtonHandler == null)
        {
            m_bgmButtonHandler = bgmButtonTransform.gameObject.AddComponent<BGMButtonHandler>();
        }
        m_bgmButtonHandler.Initialize();
    }

    /// <summary>
    /// Built the same way as the BGM button: find or create the child, place it from
    /// SFX_SCREEN_POS, apply m_scale, then get or add its handler and initialize it.
    /// </summary>
    private void _CreateSFXButton()
    {
        // initialize only
        Transform sfxButtonTransform = m_settingsObj.transform.FindChild(SFX_BUTTON_NAME);
        if (sfxButtonTransform == null)
        {
            GameObject sfxButtonObj = new GameObject(SFX_BUTTON_NAME);
            sfxButtonObj.transform.parent = transform;
            sfxButtonTransform = sfxButtonObj.transform;
        }
        Vector3 vSFX = UIManager.Instance.UICamera.ScreenToWorldPoint(SFX_SCREEN_POS);
        vSFX.z = 0f;
        sfxButtonTransform.position = vSFX;
        sfxButtonTransform.localScale = m_scale;

        m_sfxButtonHandler = sfxButtonTransform.GetComponent<SFXButtonHandler>();
        if (m_sfxButtonHandler == null)
        {
            m_sfxButtonHandler = sfxButtonTransform.gameObject.AddComponent<SFXButtonHandler>();
        }
        m_sfxButtonHandler.Initialize();
    }

    private void _CreateCalibrateButton()
    {
        // initialize only
        Transform calibrateButtonTransform = m_settingsObj.transform.FindChild(CALIBRATE_BUTTON_NAME);
        if (calibrateButtonTransform == null)
        {
            GameObject calibrateButtonObj = new GameObject(CALIBRATE_BUTTON_NAME);
            calibrateButtonObj.transform.parent = transform;
            calibrateButtonTransform = calibrateButtonObj.transform;
        }
        Vector3 vCAL = UIManager.Instance.UICamera.ScreenToWorldPoint(CALIBRATE_SCREEN_POS);
        vCAL.z = 0f;
        calibrateButtonTransform.position = vCAL;
        calibrateButtonTransform.localScale = m_scale;

        m_calibrateButtonHandler = calibrateButtonTransform.GetComponent<CalibrateButtonHandler>();
        if (m_calibrateButtonHandler == null)
        {
            m_calibrateButtonHandler = calibrateButtonTransform.gameObject.AddComponent<CalibrateButtonHandler>();
        }
        m_calibrateButtonHandler.Initialize();
    }

    private void _CreateCreditsButton()
    {
        // initialize only
        Transform creditsButtonTransform = m_settingsObj.transform.FindChild(CREDITS_BUTTON_NAME);
        if (creditsButtonTransform == null)
        {
            GameObject creditsButtonObj = new GameObject(CREDITS_BUTTON_NAME);
            creditsButtonObj.transform.parent = transform;
            creditsButtonTransform = creditsButtonObj.transform;
        }
        Vector3 vCREDITS = UIManager.Instance.UICamera.ScreenToWorldPoint(CREDITS_SCREEN_POS);
        vCREDITS.z = 0f;
        creditsButtonTransform.position = vCREDITS;
        creditsButtonTransform.localScale = m_scale;

        m_creditsButtonHandler = creditsButtonTransform.GetComponent<CreditsButtonHandler>();
        if (m_creditsButtonHandler == null)
        {
            m_creditsButtonHandler = creditsButtonTransform.gameObject.AddComponent<CreditsButtonHandler>();
        }
        m_creditsButtonHandler.Initialize();
    }

    private void _CreateBackButton()
    {
        // initialize only
        Transform backButtonTransform = m_settingsObj.transform.FindChild(BACK_BUTTON_NAME);
        if (backButtonTransform == null)
        {
            GameObject backButtonObj = new GameObject(BACK_BUTTON_NAME);
            backButtonObj.transform.parent = transform;
            backButtonTransform = backButtonObj.transform;
        }
        Vector3 vBACK = UIManager.Instance.UICamera.ScreenToWorldPoint(BACK_SCREEN_POS);
        vBACK.z = 0f;
        backButtonTransform.position = vBACK;
        backButtonTransform.localScale = m_scale;

        m_backButtonHandler = backButtonTransform.GetComponent<BackButtonHandler>();
        if (m_backButtonHandler == null)
        {
            m_backButtonHandler = backButtonTransform.gameObject.AddComponent<BackButtonHandler>();
        }
        m_backButtonHandler.Initialize();
    }

    /// <summary>
    /// Only placed and scaled; unlike the buttons it gets no handler, so nothing in UpdateManager
    /// polls it.
    /// </summary>
    private void _CreateOptionsBanner()
    {
        // initialize only
        Transform optionsTransform = m_settingsObj.transform.FindChild(OPTIONS_NAME);
        if (optionsTransform == null)
        {
            GameObject optionsObj = new GameObject(OPTIONS_NAME);
            optionsObj.transform.parent = transform;
            optionsTransform = optionsObj.transform;
        }
        Vector3 vOPTIONS = UIManager.Instance.UICamera.ScreenToWorldPoint(OPTIONS_SCREEN_POS);
        vOPTIONS.z = 0f;
        optionsTransform.position = vOPTIONS;

        optionsTransform.localScale = m_scale;
        }

    private void _CreateEulaButton()
    {
        // initialize only
        Transform eulaButtonTransform = m_settingsObj.transform.FindChild(EULA_BUTTON_NAME);
        if (eulaButtonTransform == null)
        {
            GameObject eulaButtonObj = new GameObject(EULA_BUTTON_NAME);
            eulaButtonObj.transform.parent = transform;
            eulaButtonTransform = eulaButtonObj.transform;
        }
        Vector3 vEULA = UIManager.Instance.UICamera.ScreenToWorldPoint(EULA_SCREEN_POS);
        vEULA.z = 0f;
        eulaButtonTransform.position = vEULA;
        eulaButtonTransform.localScale = m_scale;

        m_eulaButtonHandler = eulaButtonTransform.GetComponent<EULAButtonHandler>();
        if (m_eulaButtonHandler == null)
        {
            m_eulaButtonHandler = eulaButtonTransform.gameObject.AddComponent<EULAButtonHandler>();
        }
        m_eulaButtonHandler.Initialize();
    }

    /// <summary>
    /// The policy button's handler is a PPButtonHandler, kept in m_ppButtonHandler and polled just
    /// before the EULA handler.
    /// </summary>
    private void _CreatePolicyButton()
    {
        // initialize only
        Transform policyButtonTransform = m_settingsObj.transform.FindChild(POLICY_BUTTON_NAME);
        if (policyButtonTransform == null)
        {
            GameObject policyButtonObj = new GameObject(POLICY_BUTTON_NAME);
            policyButtonObj.transform.parent = transform;
            policyButtonTransform = policyButtonObj.transform;
        }
        Vector3 vPOLICY = UIManager.Instance.UICamera.ScreenToWorldPoint(POLICY_SCREEN_POS);
        vPOLICY.z = 0f;
        policyButtonTransform.position = vPOLICY;
        policyButtonTransform.localScale = m_scale;

        m_ppButtonHandler = policyButtonTransform.GetComponent<PPButtonHandler>();
        if (m_ppButtonHandler == null)
        {
            m_ppButtonHandler = policyButtonTransform.gameObject.AddComponent<PPButtonHandler>();
        }
        m_ppButtonHandler.Initialize();
    }
}
