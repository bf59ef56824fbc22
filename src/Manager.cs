using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of Main, every manager and Hamster: its owner calls Initialize once, polls HasInitialized,
/// then drives it each frame through UpdateManager. Sub-managers are registered with AddUnit.
/// </summary>
public class Manager : MonoBehaviour
{
    /// <summary>
    /// Null until the first AddUnit.
    /// </summary>
    protected List<Manager> m_listManagers = null;

    public void AddUnit(Manager manager)
    {
        if (m_listManagers == null)
        {
            m_listManagers = new List<Manager>();
        }
        m_listManagers.Add(manager);
    }

    public virtual void Initialize()
    {
    }

    public virtual bool HasInitialized()
    {
        return true;
    }

    public virtual void UpdateManager(float dt)
    {
    }

    public virtual void PauseManager()
    {
    }

    public virtual void UnpauseManager()
    {
    }

    public virtual void DisposeManager()
    {
    }
}
