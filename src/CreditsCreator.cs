/*
 * Builds a credits roll out of TextMesh objects and scrolls it upward. Named groups and blank
 * spaces are queued in display order, and each group creates its member text lines under its own
 * GameObject when InitializeMembers runs. _CreateCredits then walks the queue, gives each group a
 * header TextMesh, and stacks it below the previous entry using a running line counter. Each frame
 * in SCROLLING_UP mode, the whole object rises and every text fades out as it nears the top of the
 * UI camera's view. The static Instance, set in Awake, lets the nested Group read the font
 * settings.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreditsCreator : MonoBehaviour
{
    /// <summary>
    /// SCROLLING_UP moves and fades the roll each frame; NONE leaves it still.
    /// </summary>
    public enum CreditsAnimation
    {
        SCROLLING_UP = 0,
        NONE,
    }

    /// <summary>
    /// Fractions of screen height measured from the bottom: fading starts at 60% and text is fully
    /// transparent from 80% up.
    /// </summary>
    private const float SCREEN_START_FADE = 0.6f;
    private const float SCREEN_END_FADE = 0.8f;

    [SerializeField]
    private Material m_fontMaterial;
    [SerializeField]
    private Font m_font;
    [SerializeField]
    private float m_characterSize = 5.0f;
    [SerializeField]
    private float m_additionalLineSpacing = 0.0f;
    [SerializeField]
    private Color m_fontColor = Color.white;
    [SerializeField]
    private float m_scrollingSpeed = 10.0f;

    [SerializeField]
    private Camera m_uiCamera;

    /// <summary>
    /// Spaces are stored as groups with an empty name, so this list alone fixes the vertical order.
    /// </summary>
    private List<Group> m_groupList;
    /// <summary>
    /// Next free line, counted in header-line heights below the creator's origin.
    /// </summary>
    private int m_lineIndex;

    /// <summary>
    /// Filled by _CreateCredits, which Awake reaches through _SampleUsage, so it is set before the
    /// first Update iterates it.
    /// </summary>
    private TextMesh[] m_textArray;

    private CreditsAnimation m_currentType = CreditsAnimation.NONE;


    /*
     *  STATIC INTERFACE
     */
    private static CreditsCreator s_creditsCreator = null;
    /// <summary>
    /// Each Awake overwrites this, so Groups read the settings of the last CreditsCreator to wake.
    /// </summary>
    public static CreditsCreator Instance
    {
        get
        {
            return s_creditsCreator;
        }
    }

    public void Initialize(CreditsAnimation animType)
    {
        _Initialize(animType);
    }

    public void UpdateAnimation(float deltaTime)
    {
        _UpdateAnimation(deltaTime);
    }

    public void AddGroup(Group groupAdd)
    {
        _AddGroup(groupAdd);
    }

    public void AddSpace(int spaceCount)
    {
        _AddSpace(spaceCount);
    }

    public void CreateCredits()
    {
        _CreateCredits();
    }

    /*
     *  MonoBehaviour FUNCTIONS
     */
    public Vector3 TransformScale
    {
        set
        {
            this.transform.localScale = value;
        }
    }
    /// <summary>
    /// The instance must be registered before _SampleUsage, because Group.InitializeMembers reads
    /// font settings through Instance.
    /// </summary>
    void Awake()
    {
        s_creditsCreator = this;

        Initialize(CreditsAnimation.SCROLLING_UP);
        _SampleUsage();
    }

    void Update()
    {
        UpdateAnimation(Time.deltaTime);
    }

    /*
     *  PRIVATE FUNCTIONS
     */
    private void _Initialize(CreditsAnimation animType)
    {
        m_groupList = new List<Group>();
        m_currentType = animType;
        m_lineIndex = 0;
    }

    /// <summary>
    /// Each group receives all its AddMember calls before InitializeMembers, since members are
    /// created only at that point.
    /// </summary>
    private void _SampleUsage()
    {
        // Sample 1: Top Header (Credits / Acknowledgements)
        Group header = new Group("Credits", this.transform);
        AddGroup(header);

        // Sample 2: Positive space (1 distance between Header & Project Managers)
        AddSpace(1);

        // Sample 3: Project Managers
        Group projMan = new Group("Project Managers", this.transform);
        projMan.AddMember("First Name");
        projMan.AddMember("Second Name");
        projMan.InitializeMembers();

        AddGroup(projMan);

        // Sample 4: Developers
        Group devs = new Group("Developers", this.transform);
        devs.AddMember("First Dev");
        devs.AddMember("Second Dev");
        devs.InitializeMembers();

        AddGroup(devs);

        _CreateCredits();
    }

    private void _CreateCredits()
    {
        for (int i = 0; i < m_groupList.Count; i++)
        {
            // Spacing (Empty string) means that it's really just a negative space
            if (m_groupList[i].Name == string.Empty)
            {
                m_lineIndex++;
                continue;
            }

            GameObject groupObj = _InitializeGroup(m_groupList[i]);
            groupObj.transform.localPosition = _GetTransformLocalPosition(m_lineIndex, m_characterSize);

            // A group with no members keeps 0 here and takes a single line.
            float lastMemberY = m_groupList[i].LastMemberYPosition;
            if (lastMemberY != 0.0f)
            {
                // Converts the last member's absolute y back to a line index. The ceiling pushes
                // any partial line down to the next whole one.
                m_lineIndex = _GetLineIndex(groupObj.transform.localPosition.y + lastMemberY, m_characterSize);
            }
            
            m_lineIndex++;
        }

        // Gathers the header and member TextMeshes together, since members are children of the
        // group objects.
        m_textArray = this.transform.GetComponentsInChildren<TextMesh>();
    }

    /// <summary>
    /// Headers use the full character size; members use 0.8 of it.
    /// </summary>
    private GameObject _InitializeGroup(Group newGroup)
    {
        GameObject groupObj = newGroup.GroupObj;

        MeshRenderer meshRenderer = groupObj.AddComponent<MeshRenderer>();
        meshRenderer.castShadows = false;
        meshRenderer.receiveShadows = false;
        meshRenderer.material = m_fontMaterial;
        TextMesh textMesh = groupObj.AddComponent<TextMesh>();
        textMesh.text = newGroup.Name;
        textMesh.anchor = TextAnchor.MiddleCenter;
        textMesh.alignment = TextAlignment.Center;
        textMesh.font = m_font;
        textMesh.characterSize = m_characterSize;
        textMesh.color = m_fontColor;
        return groupObj;
    }

    private Vector3 _GetTransformLocalPosition(int lineIndex, float characterSize)
    {
        float newYPos = lineIndex * (-1.0f) * (0.125f) * ((45.0f * characterSize) + 30.0f + m_additionalLineSpacing);
        return new Vector3(0, newYPos, 0);
    }

    private int _GetLineIndex(float yLocalCoordinate, float characterSize)
    {
        return (Mathf.CeilToInt((-1.0f) * 8.0f * yLocalCoordinate / ((45.0f * characterSize) + 30.0f + m_additionalLineSpacing)));
    }

    private void _AddGroup(Group groupAdd)
    {
        m_groupList.Add(groupAdd);
    }

    /// <summary>
    /// A zero or negative count adds nothing. Each space is a nameless group with no GameObject,
    /// which _CreateCredits only counts as a line.
    /// </summary>
    private void _AddSpace(int spaceCount)
    {
        if (spaceCount > 0)
        {
            for (int i = 0; i < spaceCount; i++)
            {
                m_groupList.Add(new Group(string.Empty, this.transform));
            }
        }
    }

    /// <summary>
    /// NONE does no work at all, including no fading.
    /// </summary>
    private void _UpdateAnimation(float deltaTime)
    {
        switch (m_currentType)
        {
            case CreditsAnimation.SCROLLING_UP:
                _MoveUp(deltaTime);
                _ScrollingAnimation();
                break;
            case CreditsAnimation.NONE:
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Moves in world space, so a speed of 10 at a 0.02 s frame raises the roll by 0.2 units.
    /// </summary>
    private void _MoveUp(float deltaTime)
    {
        Vector3 pos = this.transform.position;
        pos.y += deltaTime * m_scrollingSpeed;
        this.transform.position = pos;
    }

    private void _ScrollingAnimation()
    {
        foreach (TextMesh textMesh in m_textArray)
        {
            _ChangeAlpha(textMesh);
        }
    }

    /// <summary>
    /// Text below 60% of the screen keeps whatever alpha it already has, which is the creation
    /// colour until it reaches the fade band.
    /// </summary>
    private void _ChangeAlpha(TextMesh text)
    {
        Vector2 screenPos = _GetUIScreenPosition(text.transform.position);
        if (screenPos.y < Screen.height * SCREEN_START_FADE)
        {
            return;
        }
        
        Color c = text.color;
        if (screenPos.y < Screen.height * SCREEN_END_FADE)
        {
            // Alpha falls linearly from 1 at 0.6h to 0 at 0.8h. For example, with h = 1000 and y =
            // 700, alpha = 1 − 100/200 = 0.5.
            c.a = (1.0f - ((1.0f / (Screen.height * (1.0f - SCREEN_END_FADE))) * (screenPos.y - Screen.height * SCREEN_START_FADE)));
        }
        else
        {
            c.a = 0.0f;
        }
        
        text.color = c;
    }

    private Vector3 _GetUIWorldPosition(Vector2 screenPosition)
    {
        Vector3 pos = Vector3.zero;
        if (m_uiCamera != null)
        {
            pos = m_uiCamera.ScreenToWorldPoint(new Vector3(screenPosition.x, screenPosition.y, 0.0f));
            pos.z = 0.0f;
        }
        return pos;
    }

    /// <summary>
    /// With no UI camera this returns the origin, which lies below the fade band, so no text fades.
    /// </summary>
    private Vector2 _GetUIScreenPosition(Vector3 worldPosition)
    {
        Vector2 screenPos = Vector2.zero;
        if (m_uiCamera != null)
        {           
            screenPos = m_uiCamera.WorldToScreenPoint(worldPosition);
        }
        return screenPos;
    }

    /// <summary>
    /// One heading with member names beneath it. The heading's GameObject is parented to the
    /// creator, and the member objects are parented to the heading.
    /// </summary>
    public class Group
    {
        private const float SIZE_RATIO = 0.8f;
        
        private string m_groupName = string.Empty;
        private GameObject m_groupObj;
        private List<string> m_members;

        private float m_lastMemberLocalYCoordinate;

        /// <summary>
        /// An empty name returns before _Initialize, which leaves GroupObj and the member list
        /// null. Such groups serve only as spacers and cannot take members.
        /// </summary>
        public Group(string name, Transform parent)
        {
            if (name == string.Empty)
            {
                return;
            }
            m_groupName = name;
            _Initialize(parent);
        }

        public float LastMemberYPosition
        {
            get
            {
                return m_lastMemberLocalYCoordinate;
            }
        }

        public string Name
        {
            get
            {
                return m_groupName;
            }
        }

        public void AddMember(string memberName)
        {
            m_members.Add(memberName);
        }

        /*
         *  INITIALIZE THE MEMBER ONLY AFTER ALL
         *  THE AddMember has been finished being called
         */
        public void InitializeMembers()
        {
            _InitializeMembers();
        }

        public GameObject GroupObj
        {
            get
            {
                return m_groupObj;
            }
        }

        private void _Initialize(Transform parent)
        {
            m_groupObj = new GameObject(m_groupName);
            m_groupObj.transform.parent = parent;
            m_groupObj.layer = LayerMask.NameToLayer("GUI");
            m_members = new List<string>();
        }

        /// <summary>
        /// Members start one line below the heading, at 0.8 character size. The last member's local
        /// y is kept so _CreateCredits knows how far the group extends.
        /// </summary>
        private void _InitializeMembers()
        {
            for (int i = 0; i < m_members.Count; i++)
            {
                GameObject memberObj = new GameObject(m_members[i]);
                memberObj.transform.parent = m_groupObj.transform;

                // With character size 5, a member line is 0.125 × (180 + 30) = 26.25 units, so the
                // second member sits at -52.5.
                memberObj.transform.localPosition = _GetTransformLocalPosition(i + 1, CreditsCreator.Instance.m_characterSize * SIZE_RATIO);
                m_lastMemberLocalYCoordinate = memberObj.transform.localPosition.y;

                memberObj.layer = LayerMask.NameToLayer("GUI");

                MeshRenderer meshRenderer = memberObj.AddComponent<MeshRenderer>();
                meshRenderer.castShadows = false;
                meshRenderer.receiveShadows = false;
                meshRenderer.material = CreditsCreator.Instance.m_fontMaterial;
                TextMesh textMesh = memberObj.AddComponent<TextMesh>();
                textMesh.text = m_members[i];
                textMesh.anchor = TextAnchor.MiddleCenter;
                textMesh.alignment = TextAlignment.Center;
                textMesh.font = CreditsCreator.Instance.m_font;
                textMesh.characterSize = CreditsCreator.Instance.m_characterSize * SIZE_RATIO;
                textMesh.color = CreditsCreator.Instance.m_fontColor;
            }
        }

        private Vector3 _GetTransformLocalPosition(int lineIndex, float characterSize)
        {
            float newYPos = lineIndex * (-1.0f) * (0.125f) * ((45.0f * characterSize) + 30.0f + CreditsCreator.Instance.m_additionalLineSpacing);
            return new Vector3(0, newYPos, 0);
        }

    }
}
