/*
 * Boots the game as a frame-driven state machine. INITIALIZE loads the black screen and creates
 * and registers each manager. WAIT_INITIALIZE polls them until each reports HasInitialized.
 * RUNNING then ticks every registered manager with the frame's delta time. Awake moves the machine
 * out of NONE, and nothing runs before that. The public scale values are set once during
 * initialization, from the screen height at that time.
 */
using UnityEngine;

public class Main : Manager
{
    #region Private
    enum State
    {
        INITIALIZE,
        WAIT_INITIALIZE,
        RUNNING,
        NONE,
    }

    const int TARGET_FRAME_RATE = 60;
    const ScreenOrientation ORIENTATION = ScreenOrientation.AutoRotation;
    const float IDEAL_WIDTH = 1280.0f;
    const float IDEAL_HEIGHT = 800.0f;
    const string DATA_MANAGER_NAME = "DataManager";
    const string WHEEL_OBJ_NAME = "Wheels";
    const string BG_OBJ_PATH = "Wheels/Root/background";
    const string SCENE_MANAGER_NAME = "SceneManager";
    const string RESOURCE_MANAGER_NAME = "ResourceManager";
    const string PERSISTENT_MANAGER_NAME = "PersistentManager";
    const string HAM_MANAGER_NAME = "HamManager";

    GameObject m_blackScreen;

    float m_scaleWidth = 0.0f;
    float m_scaleHeight = 0.0f;

    State m_state = State.NONE;

    GameObject m_dataManagerObj;
    GameObject m_sceneManagerObj;
    GameObject m_resourceManagerObj;
    GameObject m_persistentManagerObj;
    GameObject m_hamManagerObj;
    #endregion

    static Main s_main = null;

    void Awake()
    {
        s_main = this;
        m_state = State.INITIALIZE;
    }

    public static Main Instance
    {
        get
        {
            return s_main;
        }
    }

    /// <summary>
    /// Does nothing unless the black screen was created. The wheels are only hidden together with
    /// the removal of the black screen.
    /// </summary>
    public void RemoveBlackScreen()
    {
        if (m_blackScreen != null)
        {
            Destroy(m_blackScreen);
            if (AnalogSticksManager.Instance != null)
            {
                AnalogSticksManager.Instance.HideWheels();
            }
        }
    }

    void Update()
    {
        _Update();
    }

    void _Update()
    {
        switch (m_state)
        {
            case State.INITIALIZE:
                // If the black screen prefab is missing, the state stays INITIALIZE and the load
                // is retried on the next frame.
                if (!_InitializeBlackScreen())
                {
                    break;
                }
                if (!_Initialize())
                {
                    break;
                }
                m_state = State.WAIT_INITIALIZE;
                break;
            case State.WAIT_INITIALIZE:
                if (!_WaitInitialize())
                {
                    break;
                }
                m_state = State.RUNNING;
                break;
            case State.RUNNING:
                _UpdateManagers();
                break;
            default:
                break;
        }
    }
    
    bool _InitializeBlackScreen()
    {
        var blackScreenPrefab = Resources.Load("Prefabs/Black Screen") as GameObject;
        if (blackScreenPrefab != null)
        {
            m_blackScreen = GameObject.Instantiate(blackScreenPrefab) as GameObject;
            if (m_blackScreen != null)
            {
                return true;
            }
        }
        // Reached only on failure. The message is logged every frame while the load keeps failing.
        Debug.Log("Loading black screen prefab");
        return false;
    }

    bool _Initialize()
    {
        // Allows only the two landscape orientations for auto-rotation.
        Screen.autorotateToPortrait = false;
        Screen.autorotateToPortraitUpsideDown = false;
        Screen.autorotateToLandscapeLeft = true;
        Screen.autorotateToLandscapeRight = true;
        Application.targetFrameRate = TARGET_FRAME_RATE;
        Screen.orientation = ORIENTATION;
        _ComputeScale();
        _InitializeManagers();
        return true;
    }

    public float ScaleWidth
    {
        get
        {
            return m_scaleWidth;
        }
    }

    public float ScaleHeight
    {
        get
        {
            return m_scaleHeight;
        }
    }

    private void _ComputeScale()
    {
        float ratio = 1.6f;
        // Both scales come from Screen.height. Since 1.6 = 1280/800, ScaleWidth equals
        // ScaleHeight. For example, a 1080-pixel-high screen gives 1.35 for both.
        m_scaleWidth = ratio * Screen.height / IDEAL_WIDTH;
        m_scaleHeight = Screen.height / IDEAL_HEIGHT;
    }

    bool _WaitInitialize()
    {
        // A null list counts as not ready.
        if (m_listManagers == null)
        {
            return false;
        }
        for (int i = 0; i < m_listManagers.Count; ++i)
        {
            // Stops at the first manager that is not ready, so only that one is logged in a given
            // frame.
            if (!m_listManagers[i].HasInitialized())
            {
                Debug.Log(m_listManagers[i].name + " is initializing...");
                return false;
            }
        }
        return true;
    }

    void _UpdateManagers()
    {
        // Read once, so every manager gets the same delta time in a frame.
        float deltaTime = Time.deltaTime;
        for (int i = 0; i < m_listManagers.Count; ++i)
        {
            // Null entries are skipped.
            if (m_listManagers[i] != null)
            {
                m_listManagers[i].UpdateManager(deltaTime);
            }
        }
    }

    #region Private
    void _InitializeManagers()
    {
        _CreateDataManager();
        _CreateBackground();
        _CreateSceneManager();
        _CreateResourceManager();
        _CreateHamManager();
        _CreatePersistentManager();
        // Runs after every manager has been created and registered. It starts on the splash scene,
        // which is handed the title scene.
        SceneManager.Instance.SetCurrentSceneChild(new SplashScene(new TitleScene()));
    }

    void _CreateDataManager()
    {
        DataManager manager = ResourceLib.CreateManager<DataManager>(ref m_dataManagerObj, DATA_MANAGER_NAME);
        // Only the data manager also gets Load, which needs its concrete type rather than Manager.
        manager.Initialize();
        manager.Load();
        AddUnit(manager);
    }

    void _CreateBackground()
    {
        GameObject wheels = Instantiate(ResourceManager.GetPrefab(PrefabID.GameWheel)) as GameObject;
        // The name "Wheels" matches the first segment of BG_OBJ_PATH.
        wheels.name = WHEEL_OBJ_NAME;
    }

    void _CreateSceneManager()
    {
        Manager manager = ResourceLib.CreateManager<SceneManager>(ref m_sceneManagerObj, SCENE_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    void _CreateResourceManager()
    {
        Manager manager = ResourceLib.CreateManager<ResourceManager>(ref m_resourceManagerObj, RESOURCE_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    void _CreatePersistentManager()
    {
        Manager manager = ResourceLib.CreateManager<PersistentManager>(ref m_persistentManagerObj, PERSISTENT_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    void _CreateHamManager()
    {
        Manager manager = ResourceLib.CreateManager<HamsterManager>(ref m_hamManagerObj, HAM_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }
    #endregion
}
