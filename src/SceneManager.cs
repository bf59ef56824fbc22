using UnityEngine;

/// <summary>
/// Scene manager manages the transition of scenes, can be called
/// by any script without any reference to it through instantiating
/// an object of it there. Use it by:
/// 	SceneManager.Instance

/// Class-specific description:
/// This class manages the transitions of Scenes, usually defined as Animator events
/// called by the main game loop to call the current Scene's Update() function.
/// </summary>
public class SceneManager : Manager
{
	/// <summary>
	/// Holds the last instance to run Awake; a second SceneManager overwrites it, and disposal
	/// clears it back to null.
	/// </summary>
	private static SceneManager		s_instance = null;

	bool					m_isDisposed;	/// Determines whether SceneManager is disposed.
	bool					m_hasInitialized;	/// Determines whether SceneManager has initialized.
	Scene					m_currScene;	/// Current scene object.

	/// <summary>
	/// Awake this instance. The first function that is called when a script
	/// is created, and before the Start() function.
	/// </summary>
	void Awake()
	{
		s_instance = this;
		m_hasInitialized = true;
	}

	/// <summary>
	/// Static accessor to the singleton instance of the class, to allow other
	/// classes to view the current scene.
	/// </summary>
	/// <value>The instance.</value>
	public static SceneManager Instance
	{
		get { return s_instance; }
	}
	
	/// <summary>
	/// Pre-update of all initializations that need to take place before moving
	/// to main scene, per Manager script requirements.
	/// </summary>
	/// <returns><c>true</c>, if initialized was successful, <c>false</c> otherwise.</returns>
	public override bool HasInitialized()
	{
		return m_hasInitialized;
	}

	/// <summary>
	/// Update this instance. Called by the main Update function in GameManager.
	/// </summary>
	/// <param name="dt">Dt.</param>
	public override void UpdateManager(float dt)
	{
		_UpdateCurrentScene(dt);
	}

	/// <summary>
	/// Dispose the manager. Called by OnApplicationQuit as clean-up. 
	/// </summary>
	public override void DisposeManager()
	{
		// Guards against running twice, since OnDestroy calls this after any explicit dispose.
		if (m_isDisposed) {
			return;
		}
		
		// NotifyExit first pops back to the parent so the exiting scene gets OnExit and is
		// disposed; the walk below then disposes the whole parent chain.
		NotifyExit();
		Scene scene = m_currScene;
		m_currScene = null;
		
		// Disposes from the current scene up through every ancestor, so no scene in the stack
		// outlives the manager.
		while (scene != null) {
			Scene parent = scene.Parent;
			scene.Dispose();
			scene = parent;
		}
		
		s_instance = null;
		m_isDisposed = true;
	}

	/// <summary>
	/// Gets the current scene.
	/// </summary>
	/// <value>The current scene.</value>
	public Scene CurrentScene
	{
		get { return m_currScene; }
	}

	/// <summary>
	/// Updates the current scene by calling it's Update() function.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	private void _UpdateCurrentScene(float deltaTime)
	{
		// Nothing runs until a scene has been set through ReplaceCurrentScene or
		// SetCurrentSceneChild.
		if (m_currScene == null) {
			return;
		}
		
		m_currScene.Update(deltaTime);
	}

	/// <summary>
	/// Replaces the current scene with a new scene, defining the old scene as the new scene's
	/// parent.
	/// </summary>
	/// <param name="newScene">New scene to be set to.</param>
	public void ReplaceCurrentScene(Scene newScene)
	{
		if (newScene == null) {
			return;
		}
		
		// Replacing a scene with itself is a no-op, so the current scene is never disposed and
		// then reused.
		if (m_currScene != newScene) {
			if (m_currScene != null) {
				// The new scene takes over the old scene's parent, not the old scene itself, so
				// the stack depth stays the same.
				newScene.Parent = m_currScene.Parent;
				m_currScene.OnExit();
				// The old scene gets OnExit before it is disposed; it is not kept anywhere after
				// this.
				ResourceLib.SafeDispose(ref m_currScene);
			}
			
			m_currScene = newScene;
			
			// Scenes built ahead of time and already initialized are not loaded twice.
			if (!m_currScene.IsInitialized) {
				m_currScene.Initialize();
			}
		}
	}

	/// <summary>
	/// Sets the current scene child, using the current scene as the new scene's parent.
	/// </summary>
	/// <param name="child">Child to be set.</param>
	public void SetCurrentSceneChild(Scene child)
	{
		if (child == null) {
			return;
		}
		
		if (m_currScene != child) {
			// Unlike a replace, the old scene is kept alive as the parent and only deactivated, so
			// NotifyExit can return to it.
			child.Parent = m_currScene;
			
			if (m_currScene != null) {
				m_currScene.OnDeactivate();
			}
			
			m_currScene = child;
			
			if (!m_currScene.IsInitialized) {
				m_currScene.Initialize();
			}
		}
	}

	/// <summary>
	/// Tells the current scene to be ended, and to set the parent to be the new current scene.
	/// </summary>
	public void NotifyExit()
	{
		if (m_currScene == null) {
			return;
		}
		
		Scene parent = m_currScene.Parent;
		
		// A root scene with no parent stays current; exit only pops when there is something to
		// return to.
		if (parent != null) {
			m_currScene.OnExit();
			m_currScene.Dispose();
			parent.OnReactivate();
			m_currScene = parent;
		}
	}

	/// <summary>
	/// Raises the destroy event. Called by Unity when it closes.
	/// </summary>
	public void OnDestroy()
	{
		DisposeManager();
	}
}
