using UnityEngine;

/// <summary>
/// Builds the settings screen from a prefab and places each named child at a fixed fraction of the
/// screen. Each frame it polls the button handlers and the back key.
/// </summary>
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

    private State m_state                   = State.None;
    private Vector3 m_scale                 = Vector3.zero;
    private float m_timeout                 = 0f;

    /// <summary>
    /// Positions are fractions of the screen size taken when they are read, and are then turned
    /// into world points through the UI camera. On a 1920x1080 screen the BGM button sits at
    /// pixel (768, 567).
    /// </summary>
    private Vector3 BGM_SCREEN_POS      { get { return new Vector3(Screen.width * 0.4f, Screen.height * 0.525f, 0f); } } 

    private Vector3 SFX_SCREEN_POS      { get { return new Vector3(Screen.width * 0.6f, Screen.height * 0.525f, 0f); } } 

    private Vector3 CALIBRATE_SCREEN_POS   { get { return new Vector3(Screen.width * 0.4f, Screen.height * 0.3f, 0f); } } 

    private Vector3 CREDITS_SCREEN_POS  { get { return new Vector3(Screen.width * 0.6f, Screen.height * 0.3f, 0f); } } 

    private Vector3 BACK_SCREEN_POS     { get { return new Vector3(Screen.width * 0.9f, Screen.height * 0.775f, 0f); } } 

    private Vector3 OPTIONS_SCREEN_POS  { get { return new Vector3(Screen.width * 0.5f, Screen.height * 0.75f, 0f); } } 

    private Vector3 EULA_SCREEN_POS     { get { return new Vector3(Screen.width * 0.41f, Screen.height * 0.1f, 0f); } } 

    private Vector3 POLICY_SCREEN_POS   { get { return new Vector3(Screen.width * 0.525f, Screen.height * 0.1f, 0f); } } 

    private static SettingsScreenManager s_instance = null;
    

    private bool m_hasInitialized = false;
    private GameObject m_settingsObj  = null;
    private BGMButtonHandler m_bgmButtonH       = null;
    private SFXButtonHandler m_sfxButtonH   = null;
    private CalibrateButtonHandler m_calButtonH = null;
    private CreditsButtonHandler m_creButtonH   = null;
    private BackButtonHandler m_bacButtonH      = null;
    private EULAButtonHandler m_eulaButtonH     = null;
    private PPButtonHandler m_ppButtonH         = null;

    // -------------------------------------------------------------------------
	// Public Methods
	// -------------------------------------------------------------------------
    public static SettingsScreenManager Instance {
        get {
            return s_instance;
        }
    }

    /// <summary>
    /// Whichever instance wakes last becomes the static Instance.
    /// </summary>
    void Awake()
    {
        s_instance = this;
    }

    /// <summary>
    /// Returns false while the object is inactive, so a hidden screen never reports a leftover
    /// timeout.
    /// </summary>
    public bool Timeout {
        get { 
            if (!this.gameObject.activeSelf) {
                return false;
            }
            return m_timeout > 0f; 
        }
    }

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
            
        // The timeout keeps counting below zero; only its sign is checked.
        m_timeout -= dt;

        // No input is handled while curtains move or during the input lock, so one tap cannot
        // start a second transition.
        if (CurtainManager.Instance.IsAnimating || Timeout)
        {
            return;
        }

        // Perform main logic.
        if (m_calButtonH != null)
        {
            m_calButtonH.UpdateHandler(dt);
        }

        if (m_creButtonH != null)
        {
            m_creButtonH.UpdateHandler(dt);
        }

        if (m_bgmButtonH != null)
        {
            m_bgmButtonH.UpdateHandler(dt);
        }
        
        if (m_sfxButtonH != null)
        {
            m_sfxButtonH.UpdateHandler(dt);
        }

        if (m_bacButtonH != null)
        {
            m_bacButtonH.UpdateHandler(dt);
        }
        
        if (m_ppButtonH != null)
        {
            m_ppButtonH.UpdateHandler(dt);
        }
        if (m_eulaButtonH != null)
        {
            m_eulaButtonH.UpdateHandler(dt);
        }
        
        // Back key.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UIDelegates.BackButton();
        }
    }

    /// <summary>
    /// Pausing only stops updates. Unpausing also reactivates the object and opens the curtains.
    /// </summary>
    public override void PauseManager()
    {
        m_state = State.Paused;
    }

    public override void UnpauseManager()
    {
        m_state = State.Running;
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
        // Per-axis scale from Main, applied to each placed child; z is 0.
        m_scale = new Vector3(Main.Instance.ScaleWidth,
                              Main.Instance.ScaleHeight,
                              0f);
        m_settingsObj = GameObject.Instantiate(ResourceManager.GetPrefab(PrefabID.SettingsScene)) as GameObject;
        m_settingsObj.transform.parent = transform;
        // Shrinks the whole prefab to 85%. Each child's own scale is then set from m_scale.
        m_settingsObj.transform.localScale = new Vector3(0.85f, 0.85f, 1f);
        m_state = State.Running;

        // Every create step looks up a child by name, so the name constants must match the child
        // names in the settings prefab.
        _CreateSFXButton();
        _CreateBGMButton();
        _CreateCalibrateButton();
        _CreateCreditsButton();
        _CreateBackButton();
        _CreateOptionsBanner();
        _CreateEulaButton();
        _CreatePolicyButton();


        m_hasInitialized = true;
    }

    private bool _HasInitialized()
    {
        return m_hasInitialized;
    }

    private void _DisposeManager()
    {
        // for garbage collection
    m_sfxButtonH     = null;
    m_bgmButtonH     = null;
    m_calButtonH = null;
    m_creButtonH = null;
    m_bacButtonH     = null;
    m_eulaButtonH    = null;
    m_ppButtonH      = null;
    }

    private void _CreateBGMButton()
    {
        // initialize only
        Transform BGM_OBJ = m_settingsObj.transform.FindChild(BGM_BUTTON_NAME);
        if (BGM_OBJ == null)
        {
            GameObject bgmButtonObj = new GameObject(BGM_BUTTON_NAME);
            bgmButtonObj.transform.parent = transform;
            BGM_OBJ = bgmButtonObj.transform;
        }
        // z is zeroed after conversion so the element lies on the UI plane whatever the camera's
        // depth.
        Vector3 vBGM = UIManager.Instance.UICamera.ScreenToWorldPoint(BGM_SCREEN_POS);
        vBGM.z = 0f;
        BGM_OBJ.transform.position = vBGM;
        BGM_OBJ.transform.localScale = m_scale;

        // Reuses a handler already on the prefab child and adds one only if none exists, so setup
        // never stacks two handlers.
        m_bgmButtonH = BGM_OBJ.GetComponent<BGMButtonHandler>();
        if (m_bgmButtonH == null)
        {
            m_bgmButtonH = BGM_OBJ.gameObject.AddComponent<BGMButtonHandler>();
        }
        m_bgmButtonH.Initialize();
    }

    private void _CreateSFXButton()
    {
        // initialize only
        Transform SFX_OBJ = m_settingsObj.transform.FindChild(SFX_BUTTON_NAME);
        if (SFX_OBJ == null)
        {
            GameObject SFXButtonObj = new GameObject(SFX_BUTTON_NAME);
            SFXButtonObj.transform.parent = transform;
            SFX_OBJ = SFXButtonObj.transform;
        }
        Vector3 vSFX = UIManager.Instance.UICamera.ScreenToWorldPoint(SFX_SCREEN_POS);
        vSFX.z = 0f;
        SFX_OBJ.transform.position = vSFX;
        SFX_OBJ.transform.localScale = m_scale;

        m_sfxButtonH = SFX_OBJ.GetComponent<SFXButtonHandler>();
        if (m_sfxButtonH == null)
        {
            m_sfxButtonH = SFX_OBJ.gameObject.AddComponent<SFXButtonHandler>();
        }
        m_sfxButtonH.Initialize();
    }

    private void _CreateCalibrateButton()
    {
        // initialize only
        Transform CALIBRATE_OBJ = m_settingsObj.transform.FindChild(CALIBRATE_BUTTON_NAME);
        if (CALIBRATE_OBJ == null)
        {
            GameObject cALButtonObj = new GameObject(CALIBRATE_BUTTON_NAME);
            cALButtonObj.transform.parent = transform;
            CALIBRATE_OBJ = cALButtonObj.transform;
        }
        Vector3 vCAL = UIManager.Instance.UICamera.ScreenToWorldPoint(CALIBRATE_SCREEN_POS);
        vCAL.z = 0f;
        CALIBRATE_OBJ.transform.position = vCAL;
        CALIBRATE_OBJ.transform.localScale = m_scale;

        m_calButtonH = CALIBRATE_OBJ.GetComponent<CalibrateButtonHandler>();
        if (m_calButtonH == null)
        {
            m_calButtonH = CALIBRATE_OBJ.gameObject.AddComponent<CalibrateButtonHandler>();
        }
        m_calButtonH.Initialize();
    }

    private void _CreateCreditsButton()
    {
        // initialize only
        Transform CREDITS_OBJ = m_settingsObj.transform.FindChild(CREDITS_BUTTON_NAME);
        if (CREDITS_OBJ == null)
        {
            GameObject CREDITSButtonObj = new GameObject(CREDITS_BUTTON_NAME);
            CREDITSButtonObj.transform.parent = transform;
            CREDITS_OBJ = CREDITSButtonObj.transform;
        }
        Vector3 vCREDITS = UIManager.Instance.UICamera.ScreenToWorldPoint(CREDITS_SCREEN_POS);
        vCREDITS.z = 0f;
        CREDITS_OBJ.transform.position = vCREDITS;
        CREDITS_OBJ.transform.localScale = m_scale;

        m_creButtonH = CREDITS_OBJ.GetComponent<CreditsButtonHandler>();
        if (m_creButtonH == null)
        {
            m_creButtonH = CREDITS_OBJ.gameObject.AddComponent<CreditsButtonHandler>();
        }
        m_creButtonH.Initialize();
    }

    private void _CreateBackButton()
    {
        // initialize only
        Transform BACK_OBJ = m_settingsObj.transform.FindChild(BACK_BUTTON_NAME);
        if (BACK_OBJ == null)
        {
            GameObject bACKButtonObj = new GameObject(BACK_BUTTON_NAME);
            bACKButtonObj.transform.parent = transform;
            BACK_OBJ = bACKButtonObj.transform;
        }
        Vector3 vBACK = UIManager.Instance.UICamera.ScreenToWorldPoint(BACK_SCREEN_POS);
        vBACK.z = 0f;
        BACK_OBJ.transform.position = vBACK;
        BACK_OBJ.transform.localScale = m_scale;

        m_bacButtonH = BACK_OBJ.GetComponent<BackButtonHandler>();
        if (m_bacButtonH == null)
        {
            m_bacButtonH = BACK_OBJ.gameObject.AddComponent<BackButtonHandler>();
        }
        m_bacButtonH.Initialize();
    }

    /// <summary>
    /// The banner is placed and scaled but gets no handler, so it is never polled in UpdateManager.
    /// </summary>
    private void _CreateOptionsBanner()
    {
        // initialize only
        Transform OPTIONS = m_settingsObj.transform.FindChild(OPTIONS_NAME);
        if (OPTIONS == null)
        {
            GameObject optionsObj = new GameObject(OPTIONS_NAME);
            optionsObj.transform.parent = transform;
            OPTIONS = optionsObj.transform;
        }
        Vector3 vOPTIONS = UIManager.Instance.UICamera.ScreenToWorldPoint(OPTIONS_SCREEN_POS);
        vOPTIONS.z = 0f;
        OPTIONS.transform.position = vOPTIONS;

        OPTIONS.transform.localScale = m_scale;
        }

    private void _CreateEulaButton()
    {
        // initialize only
        Transform EULA_OBJ = m_settingsObj.transform.FindChild(EULA_BUTTON_NAME);
        if (EULA_OBJ == null)
        {
            GameObject EULAButtonObj = new GameObject(EULA_BUTTON_NAME);
            EULAButtonObj.transform.parent = transform;
            EULA_OBJ = EULAButtonObj.transform;
        }
        Vector3 vEULA = UIManager.Instance.UICamera.ScreenToWorldPoint(EULA_SCREEN_POS);
        vEULA.z = 0f;
        EULA_OBJ.transform.position = vEULA;
        EULA_OBJ.transform.localScale = m_scale;

        m_eulaButtonH = EULA_OBJ.GetComponent<EULAButtonHandler>();
        if (m_eulaButtonH == null)
        {
            m_eulaButtonH = EULA_OBJ.gameObject.AddComponent<EULAButtonHandler>();
        }
        m_eulaButtonH.Initialize();
    }

    private void _CreatePolicyButton()
    {
        // initialize only
        Transform POLICY_OBJ = m_settingsObj.transform.FindChild(POLICY_BUTTON_NAME);
        if (POLICY_OBJ == null)
        {
            GameObject PPButtonObj = new GameObject(POLICY_BUTTON_NAME);
            PPButtonObj.transform.parent = transform;
            POLICY_OBJ = PPButtonObj.transform;
        }
        Vector3 vPOLICY = UIManager.Instance.UICamera.ScreenToWorldPoint(POLICY_SCREEN_POS);
        vPOLICY.z = 0f;
        POLICY_OBJ.transform.position = vPOLICY;
        POLICY_OBJ.transform.localScale = m_scale;

        m_ppButtonH = POLICY_OBJ.GetComponent<PPButtonHandler>();
        if (m_ppButtonH == null)
        {
            m_ppButtonH = POLICY_OBJ.gameObject.AddComponent<PPButtonHandler>();
        }
        m_ppButtonH.Initialize();
    }
}
