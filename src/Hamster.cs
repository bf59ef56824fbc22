using UnityEngine;

/// <summary>
/// Drives one hamster's animation as a small state machine: public calls only change the state, and
/// UpdateManager plays the clip once the current one has finished.
/// </summary>
public class Hamster : Manager
{
    #region ENUM HAMSTER ANIMATIONS
    public enum AnimState {
        RunLeft,
        RunRight,
        IdleLeft,
        IdleRight,
        FlipLeft,
        FlipRight,
        None
    }
    #endregion

    // --- CONSTANTS --- //
    private const string IDLE_LEFT  = "Hamster_Idle_Left";
    private const string IDLE_RIGHT = "Hamster_Idle_Right";

    private const string RUN_LEFT   = "Hamster_Run_Left";
    private const string RUN_RIGHT  = "Hamster_Run_Right";

    private const string FLIP_LEFT  = "Hamster_Flip_Left";
    private const string FLIP_RIGHT = "Hamster_Flip_Right";

    // --- Private Variables --- //
    private UnityEngine.Animation m_anim = null;
    private GameObject m_hamster = null;
    
    private AnimState m_animState = AnimState.None;

    // --- G &S --
    public AnimState CurrState {
        get { return m_animState; }
    } // Get the Current State of Hamster Animation

    // --- PUBLIC METHODS --//
    // Called just after instantiation
    public override void Initialize() {

        // Create new hamster in game
        m_hamster           = Instantiate(ResourceManager.GetPrefab(PrefabID.Hamster)) as GameObject;

        // See if successful
        if (m_hamster == null)
            return;

        m_hamster.transform.parent = transform;

        // Create fields
        m_anim  = m_hamster.GetComponent<UnityEngine.Animation>();

        // Set Speed of Animation
        foreach (AnimationState a in m_anim) {
            // Run clips play at 4x and every other clip at 1.25x, so the run cycle loops much
            // faster than idle or flip.
            if (a.name == RUN_LEFT || a.name == RUN_RIGHT) {
                a.speed = 4.0f;
            }
            else {
                a.speed = 1.25f;
            }
        }

        // Start the Idle Animation
        m_animState = AnimState.IdleRight;
    } // End Initialize()

    // Updates animation
    public override void UpdateManager(float dt) {

        // Wait until the animation is done
        if (m_anim.isPlaying)
            return;

        // Change the animation
        switch (m_animState) {
        // A flip plays once and then hands over to running in the same direction, so the next
        // finished clip starts the run loop.
        case AnimState.FlipRight:
            m_anim.Play(FLIP_RIGHT);
            m_animState = AnimState.RunRight;
            break;
        case AnimState.FlipLeft:
            m_anim.Play(FLIP_LEFT);
            m_animState = AnimState.RunLeft;
            break;
        case AnimState.IdleRight:
            m_anim.Play(IDLE_RIGHT);
            break;
        case AnimState.IdleLeft:
            m_anim.Play(IDLE_LEFT);
            break;
        case AnimState.RunRight:
            m_anim.Play(RUN_RIGHT);
            break;
        case AnimState.RunLeft:
            m_anim.Play(RUN_LEFT);
            break;
        // None plays nothing; the state is only None before Initialize succeeds.
        default:     break;
        }
    } // End UpdateManager()
    
    // This function cleans up Hamster
    public override void DisposeManager() {
        ResourceLib.SafeDestroy(ref m_hamster);
    } // End DisposeManager()
    #region ANIMATION CODE

    public void FlipLeft() {
        m_animState = AnimState.FlipLeft;
    }

    // Changes Hamster Animation to Flipping Based on Direction
    public void Flip() {
        // Keeps the current facing: any left state flips left and any right state flips right.
        // From None nothing changes.
        switch (m_animState) {
            case AnimState.RunLeft:
            case AnimState.IdleLeft:
            case AnimState.FlipLeft:   m_animState = AnimState.FlipLeft; break;
            
            case AnimState.RunRight:
            case AnimState.IdleRight:
            case AnimState.FlipRight:  m_animState = AnimState.FlipRight; break;
        }
    } // End Flip()

    // Check to see if Hamster is Currently Flipping
    public bool IsFlipping()
    {
        return m_animState == AnimState.FlipLeft || m_animState == AnimState.FlipRight;
    } // End IsFlipping()

    // Changes Animation to Run Left
    public void RunLeft() {
        // A flip in progress cannot be cut short by a run request; the run follows once the flip
        // clip ends.
        if (m_animState == AnimState.FlipLeft || m_animState == AnimState.FlipRight) return;

        if (m_animState != AnimState.RunLeft) {
            m_anim.Stop();
            m_animState = AnimState.RunLeft;
        }
    } // End RunLeft()

    // Changes Animation to Run Right
    public void RunRight()
    {
        if (m_animState == AnimState.FlipRight || m_animState == AnimState.FlipLeft) return;
        
        if (m_animState != AnimState.RunRight)
        {
            m_anim.Stop();
            m_animState = AnimState.RunRight;
        }
    } // End RunRight()
    
    // Changes Animation to Idle
    public void Idle() {
        // Idle faces the same side as the current state and, unlike RunLeft and RunRight, also
        // cancels a flip. From None nothing changes.
        switch (m_animState) {
            case AnimState.RunLeft:
            case AnimState.IdleLeft:
            case AnimState.FlipLeft:    
                    if (m_animState != AnimState.IdleLeft) {
                        m_anim.Stop();
                        m_animState = AnimState.IdleLeft;
                    }
                    break;

            case AnimState.RunRight:
            case AnimState.IdleRight:
            case AnimState.FlipRight:
                    if (m_animState != AnimState.IdleRight) {
                        m_anim.Stop();
                        m_animState = AnimState.IdleRight;
                    }
                    break;
        }
    }
    #endregion
} // End of Hamster.cs
