/*
 * Wraps a SettingsScreenManager: Initialize creates it, Update forwards frames to it, deactivation
 * and reactivation pause and unpause it, and exit disposes it.
 */
using UnityEngine;

public class SettingsScene : Scene
{
    private const string SETTINGS_SCREEN_MANAGER_NAME = "SettingsScreenManager";

    private bool m_isInitialized;
    private GameObject m_settingsScreenManagerObj;
    private SettingsScreenManager m_settingsScreenManager;

    public SettingsScene()
    { 
    }

    public override void Initialize()
    {
        _Initialize();
    }

    public override void Update(float deltaTime)
    {
        if (m_settingsScreenManager != null)
        {
            m_settingsScreenManager.UpdateManager(deltaTime);
        }
    }

    public override void OnReactivate()
    {
        // Assumes Initialize has run; the manager is not null-checked here or in OnDeactivate.
        m_settingsScreenManager.UnpauseManager();
    }

    public override void OnDeactivate()
    {
        m_settingsScreenManager.PauseManager();
    }

    public override void OnExit()
    {
        m_settingsScreenManager.DisposeManager();
    }

    public override bool IsInitialized
    {
        get
        {
            return _IsInitialized();
        }
    }

    private void _Initialize()
    {
        _CreateSettingsScreen();
        // The scene reports ready as soon as the manager is created, without asking the manager
        // whether it has finished its own set-up.
        m_isInitialized = true;
    }

    private bool _IsInitialized()
    {
        return m_isInitialized;
    }

    private void _CreateSettingsScreen()
    {
        m_settingsScreenManager = ResourceLib.CreateManager<SettingsScreenManager>(ref m_settingsScreenManagerObj, SETTINGS_SCREEN_MANAGER_NAME);
        m_settingsScreenManager.Initialize();
    }
}
