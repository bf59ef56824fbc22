using UnityEngine;

// Manages the title screen curtains, their animation and their audio
public class CurtainManager : Manager
{
    private enum Curtain { Closing, Parting, None };
    private const float ANIM_DURATION = 1;  // Number of seconds curtain animation lasts for
    private GameObject m_leftCurtain = null;
    private GameObject m_rightCurtain = null;
    private bool m_isInitialized = false;
	private readonly Vector2 CURTAIN_SPRITE_SIZE = new Vector2( 600, 850 );
	/// <summary>
	/// Read once, when the curtains are set up, so a later screen resize does not change how far
	/// the curtains travel.
	/// </summary>
	private Vector3 CURTAIN_MOVE_DIST { get { return new Vector3( Screen.width * 0.52f, 0, 0 ); } }
	private Vector3 m_leftInPos = Vector3.zero;
	private Vector3 m_leftOutPos = Vector3.zero;
	private Vector3 m_rightInPos = Vector3.zero;
	private Vector3 m_rightOutPos = Vector3.zero;
	private Curtain m_curtainState = Curtain.None;
	private float m_curtainAnimTimer = 0;
	
	// for singelton instancing
	private static CurtainManager s_instance = null;
	private void Awake()
	{
		s_instance = this;
	}
	public static CurtainManager Instance
	{
		get { return s_instance; }
	}
	
	// Getters
	public GameObject LeftCurtain { get { return m_leftCurtain; } }
	public GameObject RightCurtain { get { return m_rightCurtain; } }

    public override void Initialize()
    {
        m_isInitialized = true;
        _CreateCurtains();
    }

    public override void UpdateManager(float dt)
    {
        _UpdateCurtains(dt);
    }
    
    public override bool HasInitialized()
    {
        return m_isInitialized;
    }

    // Getter
    public bool IsAnimating { get { return m_curtainState != Curtain.None; } }

    // Create the curtains
	private void _CreateCurtains()
	{
		// Each curtain is scaled to 52% of screen width and 120% of screen height from its 600x850
		// sprite, so the two together overlap slightly and cover the screen top to bottom. At
		// 1000x500 the scale is 0.867 by 0.706.
		float xScale = Screen.width * 0.52f/CURTAIN_SPRITE_SIZE.x;
		float yScale = Screen.height * 1.2f/CURTAIN_SPRITE_SIZE.y;
		
		Vector3 offScreenLeft = new Vector3( -Screen.width * 0.25f, 0, 0 );
		Vector3 offScreenRight = new Vector3(  Screen.width * 0.25f, 0, 0 );
		
		m_leftInPos = offScreenLeft;
		m_rightInPos = offScreenRight;
		// Open positions are the closed positions pushed 52% of screen width further outward. With
		// a 1000 wide screen the left curtain goes from x -250 to -770.
		m_leftOutPos = m_leftInPos - CURTAIN_MOVE_DIST;
		m_rightOutPos = m_rightInPos + CURTAIN_MOVE_DIST;

		// Load in the curtains
		m_leftCurtain = Instantiate( ResourceManager.GetPrefab( PrefabID.LeftCurtain ) ) as GameObject;
		// The flag is cleared on a failed load. The code below still dereferences the curtain,
		// though.
		if( m_leftCurtain == null ){ m_isInitialized = false; }
		m_rightCurtain = Instantiate( ResourceManager.GetPrefab( PrefabID.RightCurtain ) ) as GameObject;
		if( m_rightCurtain == null ){ m_isInitialized = false; }

		// Set position and scale
		m_leftCurtain.transform.position = offScreenLeft;
		m_rightCurtain.transform.position = offScreenRight;
		
		m_leftCurtain.transform.localScale = new Vector3( xScale, yScale, 1 );
		m_rightCurtain.transform.localScale = new Vector3( xScale, yScale, 1 );
		
		// Set parents
		m_leftCurtain.transform.parent = transform;
		m_rightCurtain.transform.parent = transform;
	}

    public void PartCurtains()
    {
        // Without both curtains there is nothing to move, so no state change happens and no sound
        // plays.
        if( m_leftCurtain == null || m_rightCurtain == null ){ return; }
        m_curtainState = Curtain.Parting;

        // The sound is skipped rather than failing when no SoundManager exists.
        if( SoundManager.Instance != null ){ SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.Curtain_Open, 0 ); }
    }

    public void CloseCurtains()
    {
        if( m_leftCurtain == null || m_rightCurtain == null ){ return; }
        m_curtainState = Curtain.Closing;

        if( SoundManager.Instance != null ){ SoundManager.Instance.PlaySoundOnce( SoundManager.GameSoundName.Curtain_Close, 0 ); }
    }

    private void _UpdateCurtains( float dt )
    {
		switch( m_curtainState )
        {
            case Curtain.Parting :
                // Update anim timer
				m_curtainAnimTimer += dt;
				// The timer is clamped to 0..ANIM_DURATION, so the completion check below can
				// compare for equality and a large dt cannot overshoot.
				m_curtainAnimTimer = Mathf.Clamp( m_curtainAnimTimer, 0.0f, ANIM_DURATION );
				
				// Slerps and lerps, make em fancy and stuff
				m_leftCurtain.transform.position = Vector3.Lerp( m_leftInPos, m_leftOutPos, m_curtainAnimTimer/ANIM_DURATION );
				m_rightCurtain.transform.position = Vector3.Lerp( m_rightInPos, m_rightOutPos, m_curtainAnimTimer/ANIM_DURATION );
				
				// Slide transition is done, tell Manager
				if( m_curtainAnimTimer == ANIM_DURATION )
				{
                    // Tell title screen to hide play/help buttons
                    if( TitleScreenManager.Instance != null ){ TitleScreenManager.Instance.HideButtons(); }
					// Going back to None stops the per-frame updates, so HideButtons runs only
					// once per part.
					m_curtainState = Curtain.None;
				}
                break;
            case Curtain.Closing :
                // Update anim timer
                m_curtainAnimTimer -= dt;
                m_curtainAnimTimer = Mathf.Clamp( m_curtainAnimTimer, 0.0f, ANIM_DURATION );

                // Slerps and lerps, make em fancy and stuff
                m_leftCurtain.transform.position = Vector3.Lerp( m_leftInPos, m_leftOutPos, m_curtainAnimTimer/ANIM_DURATION );
                m_rightCurtain.transform.position = Vector3.Lerp( m_rightInPos, m_rightOutPos, m_curtainAnimTimer/ANIM_DURATION );

                // Unparting done
                if( m_curtainAnimTimer == 0 ) { m_curtainState = Curtain.None; }
                break;
        }
    }
}
