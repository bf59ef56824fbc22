/*
 * Drives the title screen. It instantiates the title prefab, places the achievement, leaderboard
 * and settings buttons at screen-relative spots and parents them to the curtains, then slides the
 * logo vertically between an off-screen and an on-screen height with SmoothStep. The manager
 * update runs a state machine: NONE or HIDDEN starts the show slide, SHOWING and SHOWN tick the
 * buttons, and rotating both sticks while shown, or finishing a settings tap, starts the hide
 * slide. When the hide slide ends, m_nextScene is handed to SceneManager and the title object is
 * deactivated. A shared one-second timer limits how often presses are accepted.
 */
using UnityEngine;

public class TitleScreenManager : Manager
{
    /// <summary>
    /// NONE is the start state and makes the first update begin the show slide; SHOWING and HIDING
    /// are the animated states in which button presses are refused.
    /// </summary>
    private enum State
    {
        SHOWING,
        SHOWN,
        HIDING,
        HIDDEN,
        NONE
    }
    /// <summary>
    /// Minimum gap, in seconds, between accepted presses, shared by all three buttons.
    /// </summary>
    private const float BUTTON_PRESS_TIME_OUT = 1f;
    /// <summary>
    /// Slide length in seconds; at 60 fps each frame adds about 0.0139 to the progress, reaching 1
    /// after 72 frames.
    /// </summary>
    private const float ANIMATION_DURATION = 1.2f;

    /// <summary>
    /// Set by ShowScene, by a stick rotation (GameScene) or by a settings tap, and consumed by
    /// _StartNextScene when the hide slide ends.
    /// </summary>
    private Scene m_nextScene;

    private State m_currentState = State.NONE;

    private GameObject m_titleSceneObj;
    private Transform m_achievementRoot;
    private Transform m_settingsRoot;
    private Transform m_logoRoot;

    private Camera m_uiCamera;

    private TapButton m_achievementButton;
    private TapButton m_settingsButton;
    private TapButton m_leaderboardsButton;
    private TextMesh m_highScoreText;

    /// <summary>
    /// Fraction of the current slide from 0 to 1; SmoothStep clamps values above 1.
    /// </summary>
    private float m_smoothStepProgress = 0;

    /// <summary>
    /// Shown y is the top screen edge and hidden y is twice the height, e.g. 1080 and 2160 on a
    /// 1080-pixel-tall screen, so the hidden logo sits a full screen above view.
    /// </summary>
    private readonly Vector2 LOGO_SHOWN_POSITION = new Vector2(Screen.width * 0.5f, Screen.height);
    private readonly Vector2 LOGO_HIDDEN_POSITION = new Vector2(Screen.width * 0.5f, Screen.height * 2);

    private readonly Vector2 ACHIEVEMENT_BUTTON_POSITION = new Vector2(Screen.width * 0.05f, Screen.height * 0.85f);
    private readonly Vector2 SETTINGS_BUTTON_POSITION = new Vector2(Screen.width * 0.95f, Screen.height * 0.85f);

    /// <summary>
    /// Reset to the timeout in _Initialize, so the first press is accepted at once.
    /// </summary>
    private float m_buttonTimer = 1.1f;

    /// <summary>
    /// Only the y component is animated; x and z are copied from the logo when a slide starts.
    /// </summary>
    private Vector2 m_currentAnimationPosition = Vector2.zero;
    private Vector2 m_lastAnimationPosition = Vector2.zero;
    private Vector2 m_destinationAnimationPosition = Vector2.zero;
    
    /// <summary>
    /// Assigned in Awake, so Instance is null until this component has woken.
    /// </summary>
    private static TitleScreenManager s_titleScreenManager = null;

    public static TitleScreenManager Instance {
        get {
            return s_titleScreenManager;
        }
    }

    public override void Initialize() {
        _Initialize();
    }

    public override void UpdateManager(float dt) {
        _UpdateManager(dt);
    }

    public override void PauseManager() {

    }

    public override void UnpauseManager() {

    }

    public override void DisposeManager() {

    }

    public override bool HasInitialized() {
        return _HasInitialized();
    }

    /// <summary>
    /// Stores the scene and starts the show slide only from HIDDEN; in any other state the scene is
    /// just remembered.
    /// </summary>
    public void ShowScene(Scene toShow) {

        m_nextScene = toShow;

        if (m_currentState == State.HIDDEN) {
            _StartShowAnimation();
        }
    }

    /// <summary>
    /// The roots are switched back on by _StartShowAnimation.
    /// </summary>
    public void HideButtons() {

        m_settingsRoot.gameObject.SetActive(false);
        m_achievementRoot.gameObject.SetActive(false);

    }

    private void Awake() {
        s_titleScreenManager = this;
    }

    private void _Initialize() {

        // Sets the timer to exactly the timeout so that the check in the tap handlers passes
        // immediately.
        m_buttonTimer = BUTTON_PRESS_TIME_OUT;

        if (SoundManager.Instance != null)
        {
            SoundManager.Instance.PlayBGM(SoundManager.GameSoundName.MenuLoop, 0, true);
        }

        if (UIManager.Instance != null) {
            m_uiCamera = UIManager.Instance.UICamera;
        }

        GameObject titleScreenPrefab = ResourceManager.GetPrefab(PrefabID.TitleScene);
        if (titleScreenPrefab != null) {
            m_titleSceneObj = Instantiate(titleScreenPrefab) as GameObject;
        }

        // Runs after the camera and prefab are set, because it converts positions with the UI
        // camera and searches the new instance.
        _PositionOnScreen();

        if (m_titleSceneObj != null)
        {
            // Sets a sorting layer and order on the score text's renderer; the path is the same
            // one _PositionOnScreen uses for m_highScoreText.
            Transform scoreText = m_titleSceneObj.transform.FindChild("Root/Logo Root/title_logo/title_score/Text");

            if (scoreText != null)
            {
                MeshRenderer scoreRenderer = scoreText.GetComponent<MeshRenderer>();
                if (scoreRenderer != null)
                {
                    scoreRenderer.sortingLayerName = "6-Title";
                    scoreRenderer.sortingOrder = 5;
                }
            }
        }
    }

    private void _PositionOnScreen() {

        if (m_titleSceneObj != null) {
            Vector3 initialScale = new Vector3(Main.Instance.ScaleWidth, Main.Instance.ScaleHeight, 0);

            //Achievements button at top left
            m_achievementRoot = m_titleSceneObj.transform.FindChild("Root/Achievement Root");
            // Falls back to the curtain's child when the prefab no longer has it, which is where
            // the root lives after the reparenting below.
            if(m_achievementRoot == null) {
                m_achievementRoot = CurtainManager.Instance.LeftCurtain.transform.FindChild("Achievement Root");
            }
            if (m_achievementRoot != null) {
                // Positions are applied in world space from the UI camera, before scaling and
                // reparenting.
                m_achievementRoot.position = _GetUIWorldPosition(ACHIEVEMENT_BUTTON_POSITION);
                Transform achievementButtonTransform = m_achievementRoot.FindChild("title_achievements");
                _InitializeTapButton(achievementButtonTransform, ref m_achievementButton, _OnAchievementTap, _OnAchievementTapEnd);
                
                Transform leaderboardsButtonTransform = m_achievementRoot.FindChild("title_leaderboards");
                _InitializeTapButton(leaderboardsButtonTransform, ref m_leaderboardsButton, _OnLeaderBoardsTap, _OnLeaderBoardsTapEnd);
                
                m_achievementRoot.localScale = initialScale;
            }

            //Options button at top right
            m_settingsRoot = m_titleSceneObj.transform.FindChild("Root/Settings Root");
            if (m_settingsRoot == null) {
                m_settingsRoot = CurtainManager.Instance.RightCurtain.transform.FindChild("Settings Root");
            }
            if (m_settingsRoot != null) {
                m_settingsRoot.position = _GetUIWorldPosition(SETTINGS_BUTTON_POSITION);
                Transform settingsButtonTransform = m_settingsRoot.FindChild("title_settings");
                _InitializeTapButton(settingsButtonTransform, ref m_settingsButton, _OnSettingsTap, _OnSettingsTapEnd);
                m_settingsRoot.localScale = initialScale;
            }

            //logo
            m_logoRoot = m_titleSceneObj.transform.FindChild("Root/Logo Root");
            if(m_logoRoot != null) {
                // The logo starts at the hidden height so the first show slide moves it down into
                // view.
                m_logoRoot.position = _GetUIWorldPosition(LOGO_HIDDEN_POSITION);
                m_logoRoot.localScale = initialScale;

                Transform score = m_logoRoot.FindChild("title_logo/title_score/Text");

                if (score != null) {
                    m_highScoreText = score.GetComponent<TextMesh>();
                }
            }

            // Parenting the button roots to the curtains makes them move with the curtain
            // animations.
            if (CurtainManager.Instance != null) {
                m_achievementRoot.parent = CurtainManager.Instance.LeftCurtain.transform;
                m_settingsRoot.parent = CurtainManager.Instance.RightCurtain.transform;
            }
        }
    }

    private void _UpdateHighScore() {
        
        float highScore = 0;

        if (DataManager.Instance != null) {
            highScore = DataManager.Instance.HighScore;
        }

        // Example: 3725.456 s gives 62:05.46. The 456 ms times 0.1 is 45.6, which rounds to 46,
        // and hours and days are folded into minutes. 995 ms would round to 100, which is carried
        // into the seconds.
        System.TimeSpan t = System.TimeSpan.FromSeconds(highScore);
        // Tenths of a millisecond count become hundredths, giving two decimal digits.
        int milli = Mathf.RoundToInt(t.Milliseconds * 0.1f);
        if(milli >= 100) {
            milli -= 100;
            t += System.TimeSpan.FromSeconds(1);
        }
        // D2 pads to at least two digits, so 62 minutes prints as 62 and 125 minutes as 125.
        m_highScoreText.text = string.Format("{0:D2}:{1:D2}.{2:D2}",
            t.Minutes + (t.Hours + t.Days * 24) * 60,
            t.Seconds,
            milli);
    }

    /// <summary>
    /// Adds a new TapButton to the transform's object; when the transform is null, the ref field is
    /// left unchanged.
    /// </summary>
    private void _InitializeTapButton(Transform buttonTransform, ref TapButton tapButton, TapButton.TapDelegate startDeleg, TapButton.TapDelegate endDeleg) {

        if (buttonTransform != null) {
            tapButton = buttonTransform.gameObject.AddComponent<TapButton>();
            tapButton.Initialize();
            tapButton.SetStartDelegate(startDeleg);
            tapButton.SetEndDelegate(endDeleg);            
        }
    }

    /// <summary>
    /// Reports ready once the title prefab has been instantiated.
    /// </summary>
    private bool _HasInitialized() {

		if(m_titleSceneObj == null) {
			return false;
		}

		return true;
    }
	
    private void _OnAchievementTap() {

        // Refuses presses that come within one second of the last accepted one.
        if (m_buttonTimer < BUTTON_PRESS_TIME_OUT)
        {
            return;
        }

        // The timer resets here, before _OnButtonPress checks the state, so a press refused during
        // a slide still starts the lockout.
        m_buttonTimer = 0;

        _OnButtonPress(ref m_achievementButton);
    }

    /// <summary>
    /// Tap start only plays feedback, and the achievement view opens on tap end.
    /// </summary>
    private void _OnAchievementTapEnd() {

		if(SocialManager.Instance != null)
		{
			SocialManager.Instance.ShowAchievements ();
		}
    }

    private void _OnLeaderBoardsTap() {

        if (m_buttonTimer < BUTTON_PRESS_TIME_OUT)
        {
            return;
        }

        m_buttonTimer = 0;

        _OnButtonPress(ref m_leaderboardsButton);
    }

    private void _OnLeaderBoardsTapEnd()
    {
        if (SocialManager.Instance != null)
        {
            SocialManager.Instance.ShowLeaderboards();
        }
    }

    private void _OnSettingsTap() {

        if (m_buttonTimer < BUTTON_PRESS_TIME_OUT)
        {
            return;
        }

        m_buttonTimer = 0;

        _OnButtonPress(ref m_settingsButton);
    }

    /// <summary>
    /// Chooses SettingsScene and starts the hide slide; the hide starts only from SHOWN.
    /// </summary>
    private void _OnSettingsTapEnd() {
        if (SceneManager.Instance != null) {

            m_nextScene = new SettingsScene();
            _OnStickRotation();
        }
    }

    /// <summary>
    /// Refuses presses during a slide; otherwise plays the pop sound and lets the button run its
    /// press.
    /// </summary>
    private void _OnButtonPress(ref TapButton button) {
        if (button != null) {
            if (m_currentState == State.HIDING || m_currentState == State.SHOWING) {
                return;
            }

            if (SoundManager.Instance != null)
            {
                SoundManager.Instance.PlaySoundOnce(SoundManager.GameSoundName.ButtonPop, 0);
            }

            button.OnPress();
        }
    }

    private void _UpdateButtons(float deltaTime) {

        // The timer advances only while the state machine calls this in SHOWING and SHOWN.
        m_buttonTimer += deltaTime;

        if (m_achievementButton != null) {
            m_achievementButton.UpdateButton(deltaTime);
        }

        if(m_settingsButton != null) {
            m_settingsButton.UpdateButton(deltaTime);
        }

        if (m_leaderboardsButton != null) {
            m_leaderboardsButton.UpdateButton(deltaTime);
        }
    }

    /// <summary>
    /// Starts the game only when both sticks are rotating; with no stick manager it never starts.
    /// </summary>
    private bool _CheckIfStart() {
        if (AnalogSticksManager.Instance != null) {
            return AnalogSticksManager.Instance.IsRotatingBothSticks;
        }
        return false;
    }

    private void _OnStickRotation() {
        if (m_currentState == State.SHOWN) {
            _StartHideAnimation();
        }
    }

    /// <summary>
    /// Parts the curtains only when the next scene's ToString yields "SettingsScene", the route set
    /// by a settings tap.
    /// </summary>
    private void _StartNextScene() {

        if (m_titleSceneObj != null && SceneManager.Instance != null) {
            if(m_nextScene.ToString() == "SettingsScene")
            {
                CurtainManager.Instance.PartCurtains();
            }
            // Hands the scene over to SceneManager, then hides the title object until the next
            // show slide reactivates it.
            SceneManager.Instance.SetCurrentSceneChild(m_nextScene);
            m_titleSceneObj.SetActive(false);
        }
    }

    private void _UpdateManager(float deltaTime) {
        switch (m_currentState) {
            case State.HIDDEN:
                break;
            case State.SHOWING:
                _ShowingAnimation(deltaTime);
                _UpdateButtons(deltaTime);
                break;
            case State.SHOWN:
                _UpdateButtons(deltaTime);

                if (_CheckIfStart()) {
                    _OnStickRotation();
                    // The scene is set after the hide starts; this is safe because it is read only
                    // when the slide finishes.
                    m_nextScene = new GameScene();
                }

                break;
            case State.HIDING:
                _HidingAnimation(deltaTime);
                break;
            // The first update after initialization starts the show slide and retries every frame
            // while the logo root is missing.
            case State.NONE:
                _StartShowAnimation();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Returns the origin when there is no UI camera; otherwise returns the camera's world point
    /// with z forced to 0.
    /// </summary>
    private Vector3 _GetUIWorldPosition(Vector2 screenPosition) {
        Vector3 worldPos = Vector3.zero;
        if (m_uiCamera != null) {
            worldPos = m_uiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0));
            worldPos.z = 0;
        }
        return worldPos;
    }

    /// <summary>
    /// Returns the zero vector when there is no UI camera; the z of the camera result is dropped.
    /// </summary>
    private Vector2 _GetUIScreenPosition(Vector3 worldPosition) {
        Vector2 screenPos = Vector2.zero;
        if (m_uiCamera != null) {
            screenPos = m_uiCamera.WorldToScreenPoint(worldPosition);
        }
        return screenPos;
    }

    /// <summary>
    /// Captures the start and end positions and resets progress; called from any other state, it
    /// does nothing.
    /// </summary>
    private void _StartHideAnimation() {
        if (m_currentState == State.SHOWN) {
            m_smoothStepProgress = 0;
            m_currentAnimationPosition = m_logoRoot.position;
            m_lastAnimationPosition = m_currentAnimationPosition;
            m_destinationAnimationPosition = _GetUIWorldPosition(LOGO_HIDDEN_POSITION);
            m_currentState = State.HIDING;
        }
    }

    private void _HidingAnimation(float deltaTime) {
        // The arrival check runs before the step, so the next scene starts on the frame after the
        // logo reaches its destination.
        if (m_logoRoot.position.y == m_destinationAnimationPosition.y) {
            _StartNextScene();
            m_currentState = State.HIDDEN;
        }

        if (m_currentState == State.HIDING) {
            m_smoothStepProgress += (deltaTime / ANIMATION_DURATION);
            // SmoothStep eases in and out; once progress reaches 1, the y equals the destination,
            // which ends the slide on the next call.
            m_currentAnimationPosition.y = Mathf.SmoothStep(m_lastAnimationPosition.y, m_destinationAnimationPosition.y, m_smoothStepProgress);
            m_logoRoot.position = m_currentAnimationPosition;
        }
    }

    private void _StartShowAnimation() {
        if (m_currentState == State.HIDDEN || m_currentState == State.NONE) {

            // Without a logo there is nothing to slide, so the state is kept and the attempt
            // repeats.
            if (m_logoRoot == null) {
                return;
            }

            if (m_titleSceneObj != null) {
                m_titleSceneObj.SetActive(true);
            }

            m_smoothStepProgress = 0;
            m_currentAnimationPosition = m_logoRoot.position;
            m_lastAnimationPosition = m_currentAnimationPosition;
            m_destinationAnimationPosition = _GetUIWorldPosition(LOGO_SHOWN_POSITION);

            // Re-enables the button roots that HideButtons switched off.
            m_settingsRoot.gameObject.SetActive(true);
            m_achievementRoot.gameObject.SetActive(true);

            // Refreshes the score text each time the title is shown, so a new best appears after a
            // game.
            _UpdateHighScore();

            m_currentState = State.SHOWING;
        }
    }

    private void _ShowingAnimation(float deltaTime) {

        if (m_logoRoot == null) {
            return;
        }

        // On arrival, the settings screen object is destroyed if one exists and the state becomes
        // SHOWN, which stops further stepping.
        if (m_logoRoot.position.y == m_destinationAnimationPosition.y) {
            if (SettingsScreenManager.Instance != null) {
                Destroy(SettingsScreenManager.Instance.gameObject);
            }
            m_currentState = State.SHOWN;
        }

        if (m_currentState == State.SHOWING) {
            m_smoothStepProgress += (deltaTime / ANIMATION_DURATION);
            m_currentAnimationPosition.y = Mathf.SmoothStep(m_lastAnimationPosition.y, m_destinationAnimationPosition.y, m_smoothStepProgress);
            m_logoRoot.position = m_currentAnimationPosition;
        }
    }
}
