/*
 * Draws an Open/Close toggle button and, while open, a debug window that shows the page held in
 * the static m_currentNode. On each frame where the window is open and the root exists, it
 * re-registers a demo menu tree. The name-based lookups in DebugGUINode keep that rebuild from
 * duplicating nodes, and it copies the tweaked values back into the test fields. The root node is
 * only created when the window is first opened.
 */
using UnityEngine;

public class DebugManager : MonoBehaviour
{

    #region Private
    const float BASE_HEIGHT = 960.0f;
    const float BASE_WIDTH = 640.0f;

    const string DEBUG_MENU_OPEN = "Open Debug";
    const string DEBUG_MENU_CLOSE = "Close Debug";
    const string DEBUG_WINDOW_NAME = "Debug Window";
    const int DEBUG_WINDOW_ID = 0;

    bool m_windowOpen;

    /// <summary>
    /// Static and shared with DebugGUINode, whose buttons change it through SetCurrent.
    /// </summary>
    static DebugGUINode m_currentNode;

    static DebugGUINode m_rootNode = null;

    /// <summary>
    /// The window starts at y = 70, just below this button, which spans y 10 to 60.
    /// </summary>
    Rect m_debugButtonRect = new Rect(10, 10, 100, 50);
    /// <summary>
    /// The window size is taken from the screen size each time the window is drawn.
    /// </summary>
    Rect m_debugWindowRect { get { return new Rect(10, 70, Screen.width - 20, Screen.height - 80); } }

    #endregion

    float testFloat = 123.12f;
    int testInt = 12;
    bool testBool = true;

    void Update()
    {

    }

    void OnGUI()
    {
        if (m_windowOpen)
        {
            // Skipped on the first open frame, because the root is only created further down. The
            // tree is filled in from the next frame onward.
            if (m_rootNode != null)
            {
                var application = DebugGUINode.CreateChildNode("application");
                var gameConfig = DebugGUINode.CreateChildNode(application, "gameConfig");
                gameConfig.AddLabel("tweakers under node buttons");
                var tweakerTests = DebugGUINode.CreateChildNode(gameConfig, "tweaker tests");
                tweakerTests.AddLabel("label test");
                tweakerTests.AddFloatTweaker("float test", ref testFloat, 1.0f, 150.0f);
                tweakerTests.AddIntTweaker("int test", ref testInt, 10, 1000);
                tweakerTests.AddBoolTweaker("bool test", ref testBool);
                var otherTest = DebugGUINode.CreateChildNode(gameConfig, "other test");
                otherTest.AddLabel("other node works too");
                
            }
            if (m_currentNode == null)
            {
                // Created only once. Later null current nodes fall back to the same root.
                if (m_rootNode == null)
                {
                    m_rootNode = new DebugGUINode("Root Node");
                }
                m_currentNode = m_rootNode;
            }

            if (m_currentNode != null)
            {
                // Window ID 0. Drawing calls the current node's DebugGUI.
                GUI.Window(DEBUG_WINDOW_ID, m_debugWindowRect, m_currentNode.DebugGUI, DEBUG_WINDOW_NAME);
            }
            
            if (GUI.Button(m_debugButtonRect, DEBUG_MENU_CLOSE))
            {
                m_windowOpen = false;
            }
        }
        else
        {
            if (GUI.Button(m_debugButtonRect, DEBUG_MENU_OPEN))
            {
                m_windowOpen = true;
            }
        }
    }

    public static void SetCurrent(DebugGUINode node)
    {
        m_currentNode = node;
    }

    public static DebugGUINode RootNode
    {
        get { return m_rootNode; }
    }
}
