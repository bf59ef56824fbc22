/*
 * Builds the long-lived managers (sound effects, music, ads, Facebook, social, analog sticks,
 * curtain) and then acts as their parent Manager. Initialize runs each _Create method in a fixed
 * order. Every one gets its manager from ResourceLib.CreateManager, initializes it at once and
 * registers it with AddUnit. Callers then poll HasInitialized until every listed manager reports
 * ready. Each frame they call UpdateManager, which passes the same dt to the listed managers in
 * list order.
 */
using UnityEngine;

public class PersistentManager : Manager
{
	// -------------------------------------------------------------------------
    // Constant Variables
    // -------------------------------------------------------------------------
    private const string SFX_MANAGER_NAME              = "SfxManager";
    private const string SOUND_MANAGER_NAME            = "SoundManager";
    private const string AD_MANAGER_NAME               = "AdManager";
    private const string FB_MANAGER_NAME               = "FacebookManager";
    private const string SOCIAL_MANAGER_NAME           = "SocialManager"; 
    private const string ANALOG_STICKS_MANAGER_NAME    = "AnalogSticksManager";
    private const string CURTAIN_MANAGER_NAME          = "CurtainManager";

	// -------------------------------------------------------------------------
    // Member Variables
    // -------------------------------------------------------------------------
    private GameObject m_sfxManagerObj            = null;
    private GameObject m_soundManagerObj          = null;
    private GameObject m_adManagerObj             = null;
    private GameObject m_fbManagerObj             = null;
    private GameObject m_socialManagerObj         = null;
    private GameObject m_analogSticksManagerObj   = null;
    private GameObject m_curtainManagerObj        = null;
	
	// -------------------------------------------------------------------------
	// Public Methods
	// -------------------------------------------------------------------------
    public override void Initialize()
    {
        _InitializeManagers();
    }

    public override bool HasInitialized()
    {
        return _HasInitialized();
    }

    public override void UpdateManager(float dt)
    {
        // Null entries in the list are skipped rather than ending the loop.
        foreach (Manager m in m_listManagers) 
        {
            if (m != null) 
            {
                m.UpdateManager(dt);
            }    
        }
    }

	// -------------------------------------------------------------------------
	// Private Methods
	// -------------------------------------------------------------------------
    private void _InitializeManagers()
    {
        // Each manager is fully initialized before the next is created, so a later manager's
        // Initialize runs after the earlier ones have started; the curtain manager comes last.
        _CreateSFXManager();
        _CreateSoundManager();
        _CreateAdManager();
        _CreateFbManager();
        _CreateSocialManager();
        _CreateAnalogSticksManager();
        _CreateCurtainManager();
    }

    private bool _HasInitialized()
    {
        foreach (Manager m in m_listManagers)
        {
            // Stops at the first manager that is not yet ready, logs its name and reports false.
            // The result is true only once every manager in the list passes, and an empty list
            // yields true.
            if (!m.HasInitialized()) 
            {
                Debug.Log(m.name + " is initializing...");
                return false; 
            }
        }

        return true;
    }

    private void _CreateSFXManager()
    {
        Manager manager = ResourceLib.CreateManager<SFXManager>(ref m_sfxManagerObj, SFX_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    private void _CreateSoundManager()
    {
        SoundManager manager = ResourceLib.CreateManager<SoundManager>(ref m_soundManagerObj, SOUND_MANAGER_NAME);
        manager.Initialize();
        // The saved music and effect on/off flags from DataManager are applied after Initialize,
        // so the switches act on an already initialized manager.
        manager.ToggleBGMOnOff(DataManager.Instance.IsBGMPlaying);
        manager.ToggleSFXOnOff(DataManager.Instance.IsSFXPlaying);

        AddUnit(manager);
    }

    private void _CreateAdManager()
    {
        AdManager manager = ResourceLib.CreateManager<AdManager>(ref m_adManagerObj, AD_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    private void _CreateFbManager()
    {
        Manager manager = ResourceLib.CreateManager<FacebookManager>(ref m_fbManagerObj, FB_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    private void _CreateSocialManager()
    {
        Manager manager = ResourceLib.CreateManager<SocialManager>(ref m_socialManagerObj, SOCIAL_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }

    private void _CreateAnalogSticksManager()
    {
        AnalogSticksManager manager =
            ResourceLib.CreateManager<AnalogSticksManager>(
                ref m_analogSticksManagerObj, 
                ANALOG_STICKS_MANAGER_NAME);
        manager.Initialize();

        AnalogSticksManager.AnalogStickSettings settings = new AnalogSticksManager.AnalogStickSettings();
        // LeftAnalogPos and RightAnalogPos are read as arrays with index 0 as x and index 1 as y;
        // an array with fewer than two entries throws here.
        settings.leftOldPosition = new Vector2(DataManager.Instance.LeftAnalogPos[0],
                                               DataManager.Instance.LeftAnalogPos[1]);
        settings.rightOldPosition = new Vector2(DataManager.Instance.RightAnalogPos[0], 
                                                DataManager.Instance.RightAnalogPos[1]);
        settings.leftOldScale = DataManager.Instance.LeftAnalogScale;
        settings.rightOldScale = DataManager.Instance.RightAnalogScale;

        // The saved settings are passed only after Initialize has run, and the manager is
        // registered after that.
        manager.SetSettings(settings);
        AddUnit(manager);
    }

    private void _CreateCurtainManager()
    {
        Manager manager = ResourceLib.CreateManager<CurtainManager>(ref m_curtainManagerObj, CURTAIN_MANAGER_NAME);
        manager.Initialize();
        AddUnit(manager);
    }
}
