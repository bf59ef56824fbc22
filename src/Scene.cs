using UnityEngine;

/// <summary>
/// Base of the scenes that SceneManager runs. A scene is not a Unity object: it builds its objects
/// in Initialize and drives them from Update. Parent is the scene it returns to on exit.
/// </summary>
public class Scene
{
    public enum State
    {
        NONE,
        INITIALIZING,
        READY,
        RUNNING
    }

    protected State m_state = State.NONE;

    private Scene m_parent;

    public Scene Parent
    {
        get { return m_parent; }
        set { m_parent = value; }
    }

    /// <summary>
    /// False until a scene that tracks its loading says otherwise, so SceneManager initializes it
    /// when it becomes current.
    /// </summary>
    public virtual bool IsInitialized
    {
        get { return false; }
    }

    public virtual void Initialize()
    {
    }

    public virtual void Update(float deltaTime)
    {
    }

    public virtual void OnDeactivate()
    {
    }

    public virtual void OnReactivate()
    {
    }

    public virtual void OnExit()
    {
    }

    public virtual void Dispose()
    {
    }

    protected static Object Instantiate(Object original)
    {
        return Object.Instantiate(original);
    }

    protected static void Destroy(Object obj)
    {
        Object.Destroy(obj);
    }
}
