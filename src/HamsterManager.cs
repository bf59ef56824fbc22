/*
 * Builds and owns a pair of Hamster managers. Each is created with its own game object through
 * ResourceLib.CreateManager and registered with AddUnit, so UpdateManager can drive both from
 * m_listManagers each frame. Initialize places them, turns and moves this root, and leaves both
 * hidden until Show is called. DisposeManager drops both references and destroys the two created
 * objects.
 */
using UnityEngine;

public class HamsterManager : Manager {

    // --- STATIC INSTANCE --- //
    private static HamsterManager s_hamsterManager = null;
    public static HamsterManager Instance {
        get {
            return s_hamsterManager;
        }
    } // --- END INSTANCE

    // --- PRIVATE VARIABLES --- //
    Hamster m_rightHamster = null;
    Hamster m_leftHamster = null;

    GameObject m_leftHamsterObj = null;
    GameObject m_rightHamsterObj = null;

    void Awake()
    {
        s_hamsterManager = this;
    } // End Awake()

    // --- PUBLIC FUNCTIONS --- //
    #region Override Functions

    public override void Initialize()
    {
        m_leftHamsterObj = null;
        // The names are crossed: the "LeftHamster" object backs Right and is held in
        // m_leftHamsterObj, while "RightHamster" backs Left and is held in m_rightHamsterObj.
        // HasInitialized and DisposeManager rely on this exact pairing.
        m_rightHamster = ResourceLib.CreateManager<Hamster>(ref m_leftHamsterObj, "LeftHamster");
        AddUnit(m_rightHamster);
        m_rightHamster.Initialize();

        m_rightHamster.transform.localPosition = new Vector3(0, 0, 0);

        m_rightHamsterObj = null;
        m_leftHamster = ResourceLib.CreateManager<Hamster>(ref m_rightHamsterObj, "RightHamster");
        AddUnit(m_leftHamster);
        m_leftHamster.Initialize();
        // This one is placed by world position, while the other one's local position was zeroed.
        m_leftHamster.transform.position = new Vector3(363, 0, 0);

        // The root is turned half a turn about the vertical axis and moved to z 900 after both
        // hamsters are placed.
        transform.Rotate(0, 180, 0);
        transform.position = new Vector3(0, 0, 900);

        // Starts hidden; Show is needed before either hamster appears.
        Hide();
    }

    public override void UpdateManager(float dt)
    {
        // Updates every manager registered with AddUnit, which includes both hamsters.
        foreach (Manager m in m_listManagers)
        {
            m.UpdateManager(dt);
        }
    }

    public override bool HasInitialized()
    {
        // Ready only once both created objects and both Hamster components exist.
        if (m_leftHamsterObj == null) return false;
        if (m_rightHamsterObj == null) return false;

        if (m_rightHamster == null) return false;
        if (m_leftHamster == null) return false;

        return true;
    }

    public override void DisposeManager()
    {
        m_rightHamster = null;
        m_leftHamster = null;
        ResourceLib.SafeDestroy(ref m_leftHamsterObj);
        ResourceLib.SafeDestroy(ref m_rightHamsterObj);
    }

    public void Hide()
    {
        // Acts only when both hamsters exist, so this method shows or hides them together.
        if (m_leftHamster == null || m_rightHamster == null) return;

        m_leftHamster.gameObject.SetActive(false);
        m_rightHamster.gameObject.SetActive(false);
    }

    public void Show()
    {
        if (m_leftHamster == null || m_rightHamster == null) return;

        m_leftHamster.gameObject.SetActive(true);
        m_rightHamster.gameObject.SetActive(true);
    }
    #endregion
    #region Field G&S's

    public Hamster Right
    {
        get
        {
            return m_rightHamster;
        }
    }
    public Hamster Left
    {
        get
        {
            return m_leftHamster;
        }
    }
    #endregion
}
