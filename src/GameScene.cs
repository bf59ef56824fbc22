/*
 * Scene wrapper around a GameManager object: Initialize creates it, Update drives it,
 * IsInitialized reports ready only once that manager says it has initialised, and OnExit disposes
 * it and destroys its object.
 */
using UnityEngine;

public class GameScene : Scene
{
    private const string GAME_MANAGER_NAME = "GameManager";

    private GameObject m_gameManagerObj;
    private GameManager m_gameManager;

    public GameScene()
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

    }

    public override void OnExit()
    {
        // Assumes Initialize has run, since m_gameManager is not null-checked; the manager is
        // disposed before its object is destroyed.
        m_gameManager.DisposeManager();
        ResourceLib.SafeDestroy(ref m_gameManagerObj);
    }

    /// <summary>
    /// True once the game manager exists and reports its assets loaded.
    /// </summary>
    public override bool IsInitialized
    {
        get 
        { 
            return _IsInitialized(); 
        }
    }

    private void _Initialize()
    {
        _CreateGameManager();
    }

    private void _OnDeactivate()
    {
    }

    private void _UpdateManager(float deltaTime)
    {
        // Frames arriving before the manager exists are skipped.
        if (m_gameManager != null)
        {
            m_gameManager.UpdateManager(deltaTime);
        }
    }

    private bool _IsInitialized()
    {
        if (m_gameManagerObj == null)
            return false;

        if (m_gameManager == null)
            return false;

        return m_gameManager.HasInitialized();
    }

    private void _CreateGameManager()
    {
        // CreateManager fills m_gameManagerObj through ref, so OnExit can destroy that object
        // later.
        m_gameManager = ResourceLib.CreateManager<GameManager>(ref m_gameManagerObj, GAME_MANAGER_NAME);
        m_gameManager.Initialize();
    }
}
