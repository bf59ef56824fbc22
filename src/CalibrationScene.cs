/// <summary>
/// Runs the analog-stick calibration screen as a state machine driven by Update. It closes the
/// curtains and hides the settings screen, then builds the calibration UI from a prefab while the
/// curtains are closed, parts them and starts stick modification. While running, it ticks the three
/// button handlers and watches for Escape. Save commits the edited stick layout to DataManager and
/// saves it, while Cancel or Escape undoes the edit. Either path enters Closing, which closes the
/// curtains and, once they stop, notifies SceneManager; OnExit then destroys the prefab instance.
/// </summary>
public class CalibrationScene : Scene {
    /// <summary>
    /// The forward flow is Started, Animating_In_ToCalibration, Init_Calibration,
    /// Animating_Out_ToCalibration, Running, then Closing and Destroy after Save or Cancel, so
    /// Running is not last in the real sequence despite being declared last.
    /// </summary>
    private enum SceneState {
        Started,
        Animating_In_ToCalibration,
        Init_Calibration,
        Animating_Out_ToCalibration,
        Closing,
        Destroy,
        Running
    }

    /// <summary>
    /// Child names looked up under the prefab instance; a name that is not found gets an empty
    /// GameObject of that name, so the UI still has a transform to position.
    /// </summary>
    private const string SAVE_BUTTON_NAME = "Save";
    private const string CANCEL_BUTTON_NAME = "Cancel";
    private const string DEFAULT_BUTTON_NAME = "Default";
    private const string HEADER_NAME = "Header";
    private const string INST1_NAME = "Instructions1";
    private const string INST2_NAME = "Instructions2";

    /// <summary>
    /// Created in _Init and destroyed in OnExit, so it is null before the curtains first close.
    /// </summary>
    private UnityEngine.GameObject m_calibrationObj;

    private ControlSaveButtonHandler m_controlSaveHandler;
    private ControlCancelButtonHandler m_controlCancelHandler;
    private ControlDefaultButtonHandler m_controlDefaultHandler;

    /// <summary>
    /// Read and advanced only by Update, except that the save and cancel paths set it to Closing.
    /// </summary>
    private SceneState m_sceneState;

    /// <summary>
    /// Stays zero until _Init copies Main's scale into it; every created element gets it as
    /// localScale, so _Init must set it before calling the create methods.
    /// </summary>
    private UnityEngine.Vector3 m_scale = UnityEngine.Vector3.zero;

    /// <summary>
    /// Screen fractions are evaluated when the scene object is constructed; for example, on
    /// 1920x1080 Save sits at (672, 216), Cancel at (1248, 216) and Default between them at (960,
    /// 216).
    /// </summary>
    private readonly UnityEngine.Vector3 SAVE_SCREEN_POS = new UnityEngine.Vector3(UnityEngine.Screen.width * 0.35f, UnityEngine.Screen.height * 0.2f, 0);
    private readonly UnityEngine.Vector3 CANCEL_SCREEN_POS = new UnityEngine.Vector3(UnityEngine.Screen.width * 0.65f, UnityEngine.Screen.height * 0.2f, 0);
    private readonly UnityEngine.Vector3 DEFAULT_SCREEN_POS = new UnityEngine.Vector3(UnityEngine.Screen.width * 0.50f, UnityEngine.Screen.height * 0.2f, 0);
    private readonly UnityEngine.Vector3 HEADER_SCREEN_POS = new UnityEngine.Vector3(UnityEngine.Screen.width * 0.5f, UnityEngine.Screen.height * 0.8f, 0f);
    private readonly UnityEngine.Vector3 INST1_SCREEN_POS = new UnityEngine.Vector3(UnityEngine.Screen.width * 0.35f, UnityEngine.Screen.height * 0.5f, 0f);
    private readonly UnityEngine.Vector3 INST2_SCREEN_POS = new UnityEngine.Vector3(UnityEngine.Screen.width * 0.65f, UnityEngine.Screen.height * 0.5f, 0f);

    public override void Initialize() {

        // Restarting at Started makes the next Update close the curtains before anything is shown.
        m_sceneState = SceneState.Started;
    }

    public override void Update(float deltaTime) {

        // Each call performs at most one transition, and the waiting states return early until the
        // curtain animation stops.
        switch (m_sceneState) {
            case SceneState.Started:
                CurtainManager.Instance.CloseCurtains();
                m_sceneState = SceneState.Animating_In_ToCalibration;
                break;
            case SceneState.Animating_In_ToCalibration:
                if (CurtainManager.Instance.IsAnimating) return;
                // The settings screen is hidden only after the curtains have fully closed, so the
                // swap happens out of sight.
                SettingsScreenManager.Instance.gameObject.SetActive(false);
                m_sceneState = SceneState.Init_Calibration;
                break;
            case SceneState.Init_Calibration:
                // The calibration UI is built while the curtains are closed and is revealed by
                // PartCurtains.
                _Init();
                CurtainManager.Instance.PartCurtains();
                m_sceneState = SceneState.Animating_Out_ToCalibration;
                break;
            case SceneState.Animating_Out_ToCalibration:
                if (CurtainManager.Instance.IsAnimating) return;
                // Stick editing begins only once the curtains are fully open, so sticks cannot be
                // modified during the reveal.
                AnalogSticksManager.Instance.StartStickModification();
                m_sceneState = SceneState.Running;
                break;
            case SceneState.Running:
                _UpdateButtons(deltaTime);
                break;
            case SceneState.Closing:
                CurtainManager.Instance.CloseCurtains();
                m_sceneState = SceneState.Destroy;
                break;
            case SceneState.Destroy:
                if (CurtainManager.Instance.IsAnimating) return;
                // The state is left at Destroy here; SceneManager is told to exit once the closing
                // curtains have stopped.
                SceneManager.Instance.NotifyExit();
                break;
        }
    }

    public override void OnExit() {

        // Destroying the prefab root also removes any button or banner objects that the create
        // methods added under it.
        UnityEngine.Object.Destroy(m_calibrationObj);
    }

    private void _Init() {

        // Scale z is 0, so the created elements are flattened on the z axis.
        m_scale = new UnityEngine.Vector3(Main.Instance.ScaleWidth, Main.Instance.ScaleHeight, 0f);

        // Must run before the create methods, which look up and parent their children under this
        // instance.
        m_calibrationObj = UnityEngine.Object.Instantiate(ResourceManager.GetPrefab(PrefabID.CalibrationScene)) as UnityEngine.GameObject;

        _CreateSaveButton();

        _CreateCancelButton();

        _CreateDefaultButton();

        _CreateHeaderBanner();

        _CreateInst1Banner();

        _CreateInst2Banner();
    }

    private void _UpdateButtons(float dt) {
        // Button input and Escape are ignored while the curtains move, so a close cannot be
        // triggered twice mid-animation.
        if(CurtainManager.Instance.IsAnimating) return;

        m_controlSaveHandler.UpdateHandler(dt);

        m_controlCancelHandler.UpdateHandler(dt);

        m_controlDefaultHandler.UpdateHandler(dt);

        // Escape follows the same path as the Cancel button and discards the stick edits.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))
        {
            _CloseSceneCancel();
        }
    }

    private void _CreateSaveButton() {

        // Uses the prefab's own child when present; otherwise an empty object is made and parented
        // so that the positioning below still works.
        UnityEngine.Transform saveButtonTransform = m_calibrationObj.transform.FindChild(SAVE_BUTTON_NAME);
        if (saveButtonTransform == null) {

            UnityEngine.GameObject saveButtonObj = new UnityEngine.GameObject(SAVE_BUTTON_NAME);
            saveButtonObj.transform.parent = m_calibrationObj.transform;
            saveButtonTransform = saveButtonObj.transform;
        }

        // Converts the screen-space constant through the UI camera, then zeroes z so the button
        // lies on the z = 0 plane.
        UnityEngine.Vector3 savePos = UIManager.Instance.UICamera.ScreenToWorldPoint(SAVE_SCREEN_POS);
        savePos.z = 0;
        saveButtonTransform.position = savePos;
        saveButtonTransform.localScale = m_scale;

        // Reuses a handler already on the prefab child and adds one only if it is missing.
        m_controlSaveHandler = saveButtonTransform.GetComponent<ControlSaveButtonHandler>();

        if (m_controlSaveHandler == null) {
            m_controlSaveHandler = saveButtonTransform.gameObject.AddComponent<ControlSaveButtonHandler>();
        }

        m_controlSaveHandler.Initialize();

        // Assumes a TapButton sits on the same object as the handler; its end delegate is what
        // commits and closes the scene.
        m_controlSaveHandler.GetComponent<TapButton>().SetEndDelegate(_CloseSceneSave);
    }

    private void _CloseSceneSave() {

        // Ignored while the curtains animate, which blocks a second save after Closing has begun.
        if(CurtainManager.Instance.IsAnimating) return;

        // Must run before GetSettings so that the values read back reflect this session's edits.
        AnalogSticksManager.Instance.SetStickModification();

        AnalogSticksManager.AnalogStickSettings stickSettings = AnalogSticksManager.Instance.GetSettings();

        // Positions are stored as two-element arrays in x, y order; the old position and old scale
        // fields are what get persisted.
        DataManager.Instance.LeftAnalogPos = new float[] { stickSettings.leftOldPosition.x, stickSettings.leftOldPosition.y };
        DataManager.Instance.RightAnalogPos = new float[] { stickSettings.rightOldPosition.x, stickSettings.rightOldPosition.y };
        DataManager.Instance.LeftAnalogScale = stickSettings.leftOldScale;
        DataManager.Instance.RightAnalogScale = stickSettings.rightOldScale;

        // Persists to storage before the close begins; the next Update then closes the curtains.
        DataManager.Instance.Save();

        m_sceneState = SceneState.Closing;
    }

    private void _CreateCancelButton() {
        UnityEngine.Transform cancelButtonTransform = m_calibrationObj.transform.FindChild(CANCEL_BUTTON_NAME);
        if (cancelButtonTransform == null) {

            UnityEngine.GameObject cancelButtonObj = new UnityEngine.GameObject(CANCEL_BUTTON_NAME);
            cancelButtonObj.transform.parent = m_calibrationObj.transform;
            cancelButtonTransform = cancelButtonObj.transform;
        }

        UnityEngine.Vector3 cancelPos = UIManager.Instance.UICamera.ScreenToWorldPoint(CANCEL_SCREEN_POS);
        cancelPos.z = 0;
        cancelButtonTransform.position = cancelPos;
        cancelButtonTransform.localScale = m_scale;

        m_controlCancelHandler = cancelButtonTransform.GetComponent<ControlCancelButtonHandler>();

        if (m_controlCancelHandler == null) {
            m_controlCancelHandler = cancelButtonTransform.gameObject.AddComponent<ControlCancelButtonHandler>();
        }

        m_controlCancelHandler.Initialize();

        m_controlCancelHandler.GetComponent<TapButton>().SetEndDelegate(_CloseSceneCancel);
    }

    private void _CloseSceneCancel() {

        // Same curtain guard as save, so cancel cannot interrupt a curtain animation.
        if (CurtainManager.Instance.IsAnimating) return;

        // Reverts the sticks before closing, so nothing from this session reaches DataManager.
        AnalogSticksManager.Instance.UndoStickModification();

        m_sceneState = SceneState.Closing;
    }

    /// <summary>
    /// Unlike Save and Cancel, no end delegate is wired here, so this button does not close the
    /// scene from this class.
    /// </summary>
    private void _CreateDefaultButton() {

        UnityEngine.Transform defaultTransform = m_calibrationObj.transform.FindChild(DEFAULT_BUTTON_NAME);
        if (defaultTransform == null) {

            UnityEngine.GameObject defaultObj = new UnityEngine.GameObject(DEFAULT_BUTTON_NAME);
            defaultObj.transform.parent = m_calibrationObj.transform;
            defaultTransform = defaultObj.transform;
        }

        UnityEngine.Vector3 defaultPos = UIManager.Instance.UICamera.ScreenToWorldPoint(DEFAULT_SCREEN_POS);
        defaultPos.z = 0;
        defaultTransform.position = defaultPos;
        defaultTransform.localScale = m_scale;

        m_controlDefaultHandler = defaultTransform.GetComponent<ControlDefaultButtonHandler>();

        if (m_controlDefaultHandler == null) {
            m_controlDefaultHandler = defaultTransform.gameObject.AddComponent<ControlDefaultButtonHandler>();
        }

        m_controlDefaultHandler.Initialize();
    }

    /// <summary>
    /// The header and both instruction banners get only a position and a scale; none of them has a
    /// handler.
    /// </summary>
    private void _CreateHeaderBanner() {

        UnityEngine.Transform headerTransform = m_calibrationObj.transform.FindChild(HEADER_NAME);
        if (headerTransform == null) {

            UnityEngine.GameObject headerObj = new UnityEngine.GameObject(HEADER_NAME);
            headerObj.transform.parent = m_calibrationObj.transform;
            headerTransform = headerObj.transform;
        }

        UnityEngine.Vector3 headerPos = UIManager.Instance.UICamera.ScreenToWorldPoint(HEADER_SCREEN_POS);
        headerPos.z = 0;
        headerTransform.position = headerPos;
        headerTransform.localScale = m_scale;
    }

    private void _CreateInst1Banner() {

        UnityEngine.Transform instruction1Transform = m_calibrationObj.transform.FindChild(INST1_NAME);
        if (instruction1Transform == null) {

            UnityEngine.GameObject instruction1Obj = new UnityEngine.GameObject(INST1_NAME);
            instruction1Obj.transform.parent = m_calibrationObj.transform;
            instruction1Transform = instruction1Obj.transform;
        }

        UnityEngine.Vector3 instruction1Pos = UIManager.Instance.UICamera.ScreenToWorldPoint(INST1_SCREEN_POS);
        instruction1Pos.z = 0;
        instruction1Transform.position = instruction1Pos;
        instruction1Transform.localScale = m_scale;
    }

    private void _CreateInst2Banner() {

        UnityEngine.Transform instruction2Transform = m_calibrationObj.transform.FindChild(INST2_NAME);
        if (instruction2Transform == null) {

            UnityEngine.GameObject instruction2Obj = new UnityEngine.GameObject(INST2_NAME);
            instruction2Obj.transform.parent = m_calibrationObj.transform;
            instruction2Transform = instruction2Obj.transform;
        }

        UnityEngine.Vector3 instruction2Pos = UIManager.Instance.UICamera.ScreenToWorldPoint(INST2_SCREEN_POS);
        instruction2Pos.z = 0;
        instruction2Transform.position = instruction2Pos;
        instruction2Transform.localScale = m_scale;
    }
}
