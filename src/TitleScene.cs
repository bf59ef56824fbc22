/*
 * Title screen scene. Initialize removes the black cover, creates the TitleScreenManager and marks
 * the scene ready at once. Update drives that manager and quits the application on Escape.
 * Reactivation closes the curtains and asks the title screen manager to show a new GameScene.
 */
using UnityEngine;

public class TitleScene : Scene
{
    private const string TITLE_SCREEN_MANAGER_NAME = "TitleScreenManager";

    private bool m_hasInitialized;
    private GameObject m_titleScreenManagerObj;
    private TitleScreenManager m_titleScreenManager;

    public TitleScene()
    {
    }

    public override void Initialize()
    {
        _Initialize();
    }

    public override void Update(float deltaTime)
    {
        _UpdateManager(deltaTime);
    }

    public override void OnDeactivate()
    {
        _OnDeactivate();
    }

    public override void OnReactivate()
    {
        _OnReactivate();
    }

    public override bool IsInitialized
    {
        get
        { 
            // Returns the flag set at the end of _Initialize rather than asking the manager.
            return m_hasInitialized;
        }
    }

    private void _Initialize()
    {
        // Remove black cover;
        if (Main.Instance != null)
        {
            Main.Instance.RemoveBlackScreen();
        }
        _CreateTitleScreen();

        m_hasInitialized = true;
    }

    private bool _IsInitialized()
    {
        if (m_titleScreenManagerObj == null)
            return false;

        if (m_titleScreenManager == null)
            return false;

        return m_titleScreenManager.HasInitialized();
    }

    private void _UpdateManager(float deltaTime)
    {
        if (m_titleScreenManager != null)
        {
            m_titleScreenManager.UpdateManager(deltaTime);
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Application.Quit has no effect in the editor, so there the log line is the only
            // visible result.
            Application.Quit();

            Debug.Log("Application has quit!");
        }
    }

    private void _OnDeactivate()
    {
    }
    private void _OnReactivate()
    {
        // Both singletons are checked, so reactivating without a title screen manager does
        // nothing, and a missing curtain manager only skips the curtains.
        if (TitleScreenManager.Instance != null)
        {
            if (CurtainManager.Instance != null)
            {
                CurtainManager.Instance.CloseCurtains();
            }

            TitleScreenManager.Instance.ShowScene(new GameScene());
        }
    }

    private void _CreateTitleScreen()
    {
        m_titleScreenManager = ResourceLib.CreateManager<TitleScreenManager>(ref m_titleScreenManagerObj, TITLE_SCREEN_MANAGER_NAME);
        m_titleScreenManager.Initialize();
    }
}
