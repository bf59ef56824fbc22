/*
 * Builds a tree of debug menu pages, each holding child pages and a list of labelled items, and
 * draws the current page inside an IMGUI window. DebugManager.OnGUI calls the Create and Add
 * methods again on every frame. Lookups by name or label make those calls return what already
 * exists, so the tree is built only once. The repeated Add calls also copy each item's edited
 * value back into the caller's ref variable. The Back and child buttons call
 * DebugManager.SetCurrent, which is shared static state, to choose the page that the next frame
 * draws.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugGUINode : IDisposable
{
    /// <summary>
    /// Null for the root. Used to draw the Back button and to unlink the node in Dispose.
    /// </summary>
    DebugGUINode m_parentNode;
    string m_name;
    List<DebugGUINode> m_childrenNodes = new List<DebugGUINode>();
    List<DebugGUIItem> m_itemList = new List<DebugGUIItem>();
    /// <summary>
    /// Child buttons start at y = 50 and are stacked 30 px apart, which is their height.
    /// </summary>
    Rect m_debugButtonRect = new Rect(10, 50, 150, 30);
    Rect m_backButtonRect = new Rect(10, 20, 100, 25);
    /// <summary>
    /// Items start below the child buttons and are spaced 40 px apart. The value control sits one
    /// width (150 px) to the right of the label.
    /// </summary>
    Rect m_itemBaseRect = new Rect(10, 50, 150, 40);

    public DebugGUINode(string name)
    {
        m_name = name;
    }

    public static DebugGUINode CreateChildNode(DebugGUINode parent, string name)
    {
        return parent._CreateChild(name);
    }

    /// <summary>
    /// Hangs the node under DebugManager.RootNode. That root stays null until the debug window is
    /// first opened, so this overload needs the window to have been opened already.
    /// </summary>
    public static DebugGUINode CreateChildNode(string name)
    {
        return DebugManager.RootNode._CreateChild(name);
    }

    /// <summary>
    /// Idempotent by name. If a child with this name exists, the new node is discarded and the
    /// existing child is returned, so calling this on every frame keeps one node per name. This is
    /// also what keeps child names unique, which RemoveChild relies on.
    /// </summary>
    public DebugGUINode _CreateChild(string name)
    {
        var node = new DebugGUINode(name);
        if (m_childrenNodes.Find(x => x.Name == name) == null)
        {
            node.SetParentNode(this);
            m_childrenNodes.Add(node);
        }
        else
        {
            node = m_childrenNodes.Find(x => x.Name == name);
        }
        return node;
    }

    void SetParentNode(DebugGUINode parent)
    {
        // A null parent is ignored, so the node keeps any parent it already had.
        if (parent != null)
        {
            m_parentNode = parent;
        }
    }

    public void AddLabel(string label)
    {
        var item = new DebugGUIItem(label);


        // A label that is already in the list is not added a second time.
        if (m_itemList.Find(x => x.Label == label) == null)
        {
            m_itemList.Add(item);
        }
    }

    /// <summary>
    /// On the first call, the item stores the caller's current value. On later calls with the same
    /// label, the stored value, which the GUI may have changed, is written back into the ref
    /// argument, so the caller's variable only updates when this is called again. An existing item
    /// wins even if it is of another type.
    /// </summary>
    public void AddBoolTweaker(string label, ref bool boolean)
    {
        var item = new DebugGUIItem(label, boolean);


        if (m_itemList.Find(x => x.Label == label) == null)
        {
            m_itemList.Add(item);
        }
        else
        {
            item = m_itemList.Find(x => x.Label == label);
            boolean = item.BoolValue;
        }
    }

    /// <summary>
    /// Same first-call and later-call behaviour as AddBoolTweaker. min and max are only used when
    /// the item is first created.
    /// </summary>
    public void AddIntTweaker(string label, ref int intValue, int min, int max)
    {
        var item = new DebugGUIItem(label, intValue, min, max);

        if (m_itemList.Find(x => x.Label == label) == null)
        {
            m_itemList.Add(item);
        }
        else
        {
            item = m_itemList.Find(x => x.Label == label);
            intValue = item.IntValue;
        }
    }

    public void AddFloatTweaker(string label, ref float floatValue, float min, float max)
    {
        var item = new DebugGUIItem(label, floatValue, min, max);

        if (m_itemList.Find(x => x.Label == label) == null)
        {
            m_itemList.Add(item);
        }
        else
        {
            item = m_itemList.Find(x => x.Label == label);
            floatValue = item.FloatValue;
        }
    }



    /// <summary>
    /// The callback passed to GUI.Window, which is drawn each GUI pass for the current node. An
    /// item's row follows y = 50 + childCount*30 + index*40. For example, with 2 children the item
    /// at index 1 sits at y = 150.
    /// </summary>
    public void DebugGUI(int windowID)
    {
        if (m_parentNode != null)
        {
            if (GUI.Button(m_backButtonRect, "Back"))
            {
                DebugManager.SetCurrent(m_parentNode);
            }
        }

        for (int i = 0; i < m_childrenNodes.Count; ++i)
        {
            if (GUI.Button(new Rect
                {
                    x = m_debugButtonRect.x,
                    y = m_debugButtonRect.y + i * 30,
                    width = m_debugButtonRect.width,
                    height = m_debugButtonRect.height
                }, m_childrenNodes[i].Name))
            {
                DebugManager.SetCurrent(m_childrenNodes[i]);
            }
        }

        for (int i = 0; i < m_itemList.Count; ++i)
        {
            Rect itemRect = new Rect();

            itemRect.x = m_itemBaseRect.x;
            itemRect.y = m_itemBaseRect.y + m_childrenNodes.Count * 30;
            itemRect.width = m_itemBaseRect.width;
            itemRect.height = m_itemBaseRect.height;

            // BUTTON items skip the row offset and get no label.
            if (m_itemList[i].Type != DebugGUIItem.ItemType.BUTTON)
            {
                itemRect.y += i * 40;
                GUI.Label(itemRect, m_itemList[i].Label);
            }
            // Moves the value control to x = 160, beside the label.
            itemRect.x += m_itemBaseRect.width;

            string value = string.Empty;

            char input;


            switch (m_itemList[i].Type)
            {
                case DebugGUIItem.ItemType.BOOLEAN:
                    if (m_itemList[i].BoolValue)
                    {
                        if (GUI.Button(itemRect, "True"))
                        {
                            m_itemList[i].BoolValue = false;
                        }
                    }
                    else if (GUI.Button(itemRect, "False"))
                    {
                        m_itemList[i].BoolValue = true;
                    }
                    break;
                case DebugGUIItem.ItemType.INT:
                    // Numeric fields are two widths wide (300 px).
                    itemRect.width += m_itemBaseRect.width;
                    value = m_itemList[i].IntValue.ToString();


                    input = Event.current.character;
                    // Character codes 48 to 57 are the digits '0' to '9'. Any other typed
                    // character is blanked before the TextField sees the event, so only digits
                    // reach the field.
                    if (input >= 48 && input <= 57)
                    {

                    }
                    else
                    {
                        Event.current.character = '\0';
                    }


                    value = GUI.TextField(itemRect, value);
                    int val;
                    // Text that will not parse, such as an empty field, keeps the previous value.
                    // The result is then clamped, so with min 10 and max 1000, typing 5 stores 10.
                    if (!int.TryParse(value, out val))
                    {
                        val = m_itemList[i].IntValue;
                    }
                    if (val > m_itemList[i].IntMax)
                    {
                        val = m_itemList[i].IntMax;
                    }
                    else if (val < m_itemList[i].IntMin)
                    {
                        val = m_itemList[i].IntMin;
                    }
                    m_itemList[i].IntValue = val;
                    break;
                case DebugGUIItem.ItemType.FLOAT:
                    itemRect.width += m_itemBaseRect.width;
                    // Shown with four decimals, so 123.12 displays as "123.1200".
                    value = m_itemList[i].FloatValue.ToString("0.0000");

                    if (Event.current.isKey)
                    {
                        // A Period key press appends ".0" to the text before the field is drawn.
                        // Other non-digit characters are blanked, as in the INT case.
                        if (Event.current.keyCode == KeyCode.Period)
                        {
                            value += ".0";
                        }
                        else
                        {
                            input = Event.current.character;
                            if (input >= 48 && input <= 57)
                            {

                            }
                            else
                            {
                                Event.current.character = '\0';
                            }
                            
                        }
                    }

                    value = GUI.TextField(itemRect, value);
                    float floatVal;
                    // As with INT, text that fails to parse keeps the old value, and the result is
                    // clamped to the range FloatMin to FloatMax.
                    if (!float.TryParse(value, out floatVal))
                    {
                        floatVal = m_itemList[i].FloatValue;
                    }
                    if (floatVal > m_itemList[i].FloatMax)
                    {
                        floatVal = m_itemList[i].FloatMax;
                    }
                    else if (floatVal < m_itemList[i].FloatMin)
                    {
                        floatVal = m_itemList[i].FloatMin;
                    }
                    m_itemList[i].FloatValue = floatVal;
                    break;
            }
            
        }
    }

    public void Dispose()
    {
        // Each child's Dispose calls RemoveChild on this node, which changes m_childrenNodes.
        // Looping over a ToArray copy keeps that from breaking the loop.
        foreach (var node in m_childrenNodes.ToArray())
        {
            node.Dispose();
        }

        if (m_parentNode != null)
        {
            m_parentNode.RemoveChild(m_name);
            m_parentNode = null;
        }
    }

    public void RemoveChild(string name)
    {
        for (int i = 0; i < m_childrenNodes.Count; ++i)
        {
            if (m_childrenNodes[i].Name == name)
            {
                // Child names are unique through _CreateChild, so normally only one entry matches.
                m_childrenNodes.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Returns the live list, not a copy.
    /// </summary>
    public List<DebugGUINode> ChildrenNodes
    {
        get
        {
            return m_childrenNodes;
        }
    }

    public string Name
    {
        get
        {
            return m_name;
        }
    }
}
