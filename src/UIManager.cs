/*
 * Turns single-touch input into button presses. A button is notified down when a touch begins over
 * it, and notified up only if the touch ends over that same button. GetButton hit-tests through
 * the UI camera first, letting a Cover collider block everything and a pop-up button beat a menu
 * button. It falls back to the main camera when the UI camera hits nothing.
 */
using UnityEngine;

public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Compared directly against gameObject.layer values, unlike Cover and GUI, which are looked up
    /// by name.
    /// </summary>
    private const int POP_UP_LAYER = 9;
    private const int MENU_UI_LAYER = 8;

    private static UIManager s_instance = null;

    private Camera m_camera;
    private Button m_currButton;

    public void Initialize()
    {
        // Runs from Start, after every Awake, so a camera tagged UICamera must exist by then.
        // GetButton and IsHitUI both depend on m_camera.
        m_camera = GameObject.FindGameObjectWithTag("UICamera").camera;
    }

    public static UIManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    public Camera UICamera
    {
        get
        {
            return m_camera;
        }
    }

    void Awake()
    {
        s_instance = this;
    }

    void Start()
    {
        Initialize();
    }

    void OnDestroy()
    {
        s_instance = null;
    }

    /// <summary>
    /// Two or more touches leave m_currButton untouched. A drop to zero touches clears it without
    /// any NotifyButtonUp.
    /// </summary>
    void Update()
    {
        if (InputHandler.TouchCount == 1)
        {
            InputHandler.Touch touch = InputHandler.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    // Check gui here
                    m_currButton = GetButton(touch.position);
                    if (m_currButton != null)
                    {
                        m_currButton.NotifyButtonDown();
                    }
                    break;
                case TouchPhase.Ended:
                    // Check gui here
                    Button btn = GetButton(touch.position);
                    // Releasing over a different button or empty space sends no up event.
                    // m_currButton then stays set until the next touch begins or no touches
                    // remain.
                    if (m_currButton != null && m_currButton == btn)
                    {
                        btn.NotifyButtonUp();
                        m_currButton = null;
                    }
                    break;
            } // switch
        }
        else if (InputHandler.TouchCount == 0 && m_currButton != null)
        {
            // The pressed button is forgotten, so a later touch cannot complete this press.
            m_currButton = null;
        }
    }

    /// <summary>
    /// A Cover collider anywhere in the hit list returns null, even if a button was found first.
    /// Otherwise the first button found is kept, unless it is on MENU_UI_LAYER and a later one is
    /// on POP_UP_LAYER. For example, [menu A, pop-up B] gives B, and [B, A] also gives B.
    /// </summary>
    public Button GetButton(Vector2 position)
    {
        Button currButton = null;
        // The Vector2 becomes a Vector3 with z 0 before conversion, and OverlapPointAll then uses
        // only x and y.
        Vector3 newPosition = m_camera.ScreenToWorldPoint(position);
        Collider2D[] colliders = Physics2D.OverlapPointAll(newPosition);

        foreach (Collider2D col in colliders)
        {
            if (col.gameObject.layer == LayerMask.NameToLayer("Cover"))
            {
                return null;
            }

            Button touchedButton = col.GetComponent<Button>();

            if (touchedButton != null)
            {
                if (currButton != null)
                {
                    switch (currButton.gameObject.layer)
                    {
                        case POP_UP_LAYER:
                            break;

                        case MENU_UI_LAYER:
                            if (touchedButton.gameObject.layer == POP_UP_LAYER)
                            {
                                currButton = touchedButton;
                            }
                            break;
                    }
                }
                else
                {
                    currButton = touchedButton;
                }
            }
        }

        // The main camera is tried only when the UI camera found no button, with the same Cover
        // and layer rules.
        if (currButton == null)
        {
            _GetMainCameraButton(position, ref currButton);
        }

        return currButton;
    }

    /// <summary>
    /// Reports any Button under the first touch through the UI camera. Unlike GetButton, it ignores
    /// Cover and never tries the main camera.
    /// </summary>
    public bool IsHitUI()
    {
        if (InputHandler.TouchCount == 0) return false;

        InputHandler.Touch touch = InputHandler.GetTouch(0);

        Vector3 newPosition = m_camera.ScreenToWorldPoint(touch.position);
        Collider2D[] colliders = Physics2D.OverlapPointAll(newPosition);

        foreach (Collider2D col in colliders)
        {
            Button touchedButton = col.GetComponent<Button>();
            if (touchedButton != null)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Does nothing if a button is already set or there is no main camera. A Cover hit clears the
    /// ref result to null.
    /// </summary>
    private void _GetMainCameraButton(Vector2 position, ref Button currButton)
    {
        if (currButton == null && Camera.main != null)
        {
            Vector3 newPosition = Camera.main.ScreenToWorldPoint(position);
            Collider2D[] colliders = Physics2D.OverlapPointAll((Vector2)newPosition);

            foreach (Collider2D col in colliders)
            {
                if (col.gameObject.layer == LayerMask.NameToLayer("Cover"))
                {
                    currButton = null;
                    return;
                }

                Button touchedButton = col.GetComponent<Button>();

                if (touchedButton != null)
                {
                    if (currButton != null)
                    {
                        switch (currButton.gameObject.layer)
                        {
                            case POP_UP_LAYER:
                                break;

                            case MENU_UI_LAYER:
                                if (touchedButton.gameObject.layer == POP_UP_LAYER)
                                {
                                    currButton = touchedButton;
                                }
                                break;
                        }
                    }
                    else
                    {
                        currButton = touchedButton;
                    }
                }
            }
        }
    }
}
