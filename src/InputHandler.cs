/*
 * Offers one touch-style input API across platforms. In the editor and the Windows player, Update
 * turns the left or right mouse button into a single emulated touch kept in static fields. On
 * iPhone and Android it copies the first real touch instead. Callers read through the static
 * GetTouch and TouchCount. On desktop these return whatever the latest Update left in the static
 * state.
 */
using UnityEngine;

public class InputHandler : MonoBehaviour
{
    #region Public
    /// <summary>
    /// A writable copy of the fields of UnityEngine.Touch, so the desktop path can fill it in by
    /// hand.
    /// </summary>
    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;

        /// <summary>
        /// Clears the touch to an Ended state but keeps the current frame's deltaTime.
        /// </summary>
        public void Reset()
        {
            fingerId = 0;
            position = Vector2.zero;
            deltaPosition = Vector2.zero;
            deltaTime = Time.deltaTime;
            tapCount = 0;
            phase = TouchPhase.Ended;
        }

        public void Copy(UnityEngine.Touch touch)
        {
            fingerId = touch.fingerId;
            position = touch.position;
            deltaPosition = touch.deltaPosition;
            deltaTime = touch.deltaTime;
            tapCount = touch.tapCount;
            phase = touch.phase;
        }
    }
    #endregion

    #region Private
    static Vector2 s_oldPosition = Vector2.zero;
    static bool s_isTouch = false;
    static Touch s_touch = new Touch();
    #endregion

    void Start()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                s_touch.Reset();
                // Seeds the previous position with the current cursor position, so the first drag
                // frame does not report a jump from the origin.
                s_oldPosition = Input.mousePosition;
                s_touch.position = Input.mousePosition;
                break;
            default:
                break;
        }
    }

    void Update()
    {
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                // Cleared each frame. Only frames with a button down, held or released set it, so
                // TouchCount is 0 on idle frames.
                s_isTouch = false;
                // A cursor outside the window ends the touch and leaves the position and the touch
                // flag untouched for this frame.
                if (Input.mousePosition.x < 0 || 
                    Input.mousePosition.x > Screen.width || 
                    Input.mousePosition.y < 0 || 
                    Input.mousePosition.y > Screen.height)
                {
                    s_touch.phase = TouchPhase.Ended;
                    break;
                }

                s_touch.position = Input.mousePosition;
                s_touch.deltaTime = Time.deltaTime;
                if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
                {
                    s_isTouch = true;
                    // deltaTime is 0 on the first Began frame, matching a fresh touch.
                    if (s_touch.phase != TouchPhase.Began)
                    {
                        s_touch.deltaTime = 0;
                    }
                    else
                    {
                        s_touch.deltaTime = Time.deltaTime;
                    }
                    s_touch.phase = TouchPhase.Began;
                    s_touch.deltaPosition = Vector2.zero;
                    // Resets the drag origin, so the first Moved delta is measured from the press
                    // point.
                    s_oldPosition = s_touch.position;
                }
                else if (Input.GetMouseButton(0) || Input.GetMouseButton(1))
                {
                    s_isTouch = true;
                    if (s_touch.position != s_oldPosition)
                    {
                        s_touch.phase = TouchPhase.Moved;
                        // The delta is the movement since the last frame in pixels. For example,
                        // going from (100,200) to (110,195) gives (10,-5).
                        s_touch.deltaPosition = s_touch.position - s_oldPosition;
                        s_oldPosition = s_touch.position;
                    }
                    else
                    {
                        s_touch.phase = TouchPhase.Stationary;
                        s_touch.deltaPosition = Vector2.zero;
                    }
                     
                }
                else if (Input.GetMouseButtonUp(0) || Input.GetMouseButtonUp(1))
                {
                    // The release frame still counts as a touch, so TouchCount reports 1 while the
                    // phase reads Ended.
                    s_isTouch = true;
                    s_touch.Reset();
                    s_touch.position = Input.mousePosition;
                    s_oldPosition = Input.mousePosition;
                }
                break;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:

                // With no finger down, s_touch keeps the last copied state.
                if (Input.touchCount == 0)
                {
                    break;
                }

                s_touch.Copy(Input.GetTouch(0));
                switch (s_touch.phase)
                {
                    case TouchPhase.Began:
                        break;
                    case TouchPhase.Moved:
                        if (s_touch.deltaTime != 0)
                        {
                            // Rescales the touch delta to this frame's duration. For example, 10
                            // px reported over 0.033 s, with a frame time of 0.016 s, becomes
                            // about 4.8 px. The check against zero avoids dividing by zero.
                            s_touch.deltaPosition *= Time.deltaTime / s_touch.deltaTime;
                        }
                        break; 
                    case TouchPhase.Stationary:
                        break;
                    case TouchPhase.Ended:
                        break;
                    case TouchPhase.Canceled:
                        break;
                    default:
                        break;
                }

                break;
            default:
                break;
        
        }
        

    }

    #region Private
    Vector2 _NormalizeScreenDim(Vector3 mousePos)
    {
        // Maps pixels to fractions of the screen, so x = 320 on a 640-wide screen gives 0.5.
        float xPos = mousePos.x / Screen.width;
        float yPos = mousePos.y / Screen.height;

        return new Vector2(xPos, yPos);
    }
    #endregion

    #region Public
    /// <summary>
    /// On desktop, touchId is ignored and a copy of the emulated touch is returned. On phones it
    /// copies Input.GetTouch(touchId) fresh rather than returning s_touch. On other platforms it
    /// returns a default Touch.
    /// </summary>
    public static Touch GetTouch(int touchId)
    {
        var touch = new Touch();
        switch (Application.platform)
        {
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return s_touch;
            case RuntimePlatform.IPhonePlayer:
            case RuntimePlatform.Android:
                touch.Copy(Input.GetTouch(touchId));
                return touch;
            default:
                return touch;

        }
    }

    public static int TouchCount
    {
        get
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.WindowsPlayer:
                    if (s_isTouch)
                    {
                        return 1;
                    }
                    return 0;
                case RuntimePlatform.IPhonePlayer:
                case RuntimePlatform.Android:
                    return Input.touchCount;
                default:
                    return 0;
            }
        }
    }
    #endregion
}
