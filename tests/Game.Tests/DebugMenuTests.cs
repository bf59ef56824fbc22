/*
 * Exercises the in-game debug menu: opening it from an on-screen button, walking its node tree by
 * tapping buttons, typing into tweaker fields, and the node rules for duplicate children and
 * disposal. Assertions read the harness's dump of drawn GUI controls and, through reflection, the
 * manager's private tweaked fields. Node tests build trees by hand and count the controls GUI
 * records for one draw.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class DebugMenuTests
{
    // The node tree is static: each test starts from an empty root at the root.
    private static DebugManager _Open(Harness harness)
    {
        // On the first test no root exists yet, so disposal is skipped. Clearing the current node
        // makes the menu start at the root.
        if (DebugManager.RootNode != null)
        {
            DebugManager.RootNode.Dispose();
        }
        DebugManager.SetCurrent(null);
        // One frame lets the manager draw its Open Debug button before the tap, and two more let
        // the window appear.
        DebugManager manager = (DebugManager)harness.Player.Add("DebugManager");
        harness.Player.Frames(1);
        harness.Player.Tap("Open Debug");
        harness.Player.Frames(2);
        return manager;
    }

    private static void _Walk(Harness harness, params string[] buttons)
    {
        foreach (string button in buttons)
        {
            // Every tap must hit a drawn button, so a misspelled or missing button fails here
            // instead of at a later assert.
            Assert.True(harness.Player.Tap(button));
            harness.Player.Frames(1);
        }
    }

    private static T _Field<T>(DebugManager manager, string name)
    {
        // Reads a private instance field by name. A wrong name makes GetField return null, and the
        // call then throws.
        return (T)typeof(DebugManager).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
    }

    [Fact]
    public void OpenWalkTheTreeAndClose()
    {
        using (Harness harness = new Harness())
        {
            _Open(harness);
            _Walk(harness, "application", "gameConfig");
            Assert.Contains("GUI Button \"other test\"", harness.Player.Dump());
            _Walk(harness, "tweaker tests");
            string dump = harness.Player.Dump();
            Assert.Contains("GUI Label \"label test\"", dump);
            Assert.Contains("GUI TextField \"12\"", dump);
            // Two Backs climb from the tweaker node to the level where the gameConfig button is
            // drawn again.
            _Walk(harness, "Back", "Back");
            Assert.Contains("GUI Button \"gameConfig\"", harness.Player.Dump());
            _Walk(harness, "Close Debug");
            Assert.Contains("GUI Button \"Open Debug\"", harness.Player.Dump());
            // Closing removes the window, leaving only the Open Debug button.
            Assert.DoesNotContain("Debug Window", harness.Player.Dump());
        }
    }

    [Fact]
    public void TweakersClampAndWriteBack()
    {
        using (Harness harness = new Harness())
        {
            DebugManager manager = _Open(harness);
            _Walk(harness, "application", "gameConfig", "tweaker tests");

            // The int field (12): digits go in, a letter is blanked, 1299 clamps to 1000.
            harness.Player.Tap(320, 580);
            foreach (char c in "9x9")
            {
                harness.Player.Type(c);
                harness.Player.Frames(1);
            }
            // The float field (123.1200) takes a digit and redraws with four decimals; the bool button flips.
            harness.Player.Tap(320, 620);
            harness.Player.Type('7');
            harness.Player.Frames(1);
            // The bool tweaker is a button labelled with its value; tapping True flips the field
            // and the label to False.
            _Walk(harness, "True");
            harness.Player.Frames(1);

            string dump = harness.Player.Dump();
            Assert.Contains("GUI TextField \"1000\"", dump);
            Assert.Contains("GUI Button \"False\"", dump);
            Assert.Equal(1000, _Field<int>(manager, "testInt"));
            // Worked: typing 7 after 123.1200 gives 123.12007, which at four decimals is 123.1201.
            Assert.Equal(123.1201f, _Field<float>(manager, "testFloat"));
            Assert.False(_Field<bool>(manager, "testBool"));

            // Values outside the range clamp on the next draw: the int up to its min, the float down to its max.
            DebugGUINode node = new DebugGUINode("clamp");
            int low = 5;
            float high = 200f;
            node.AddIntTweaker("int", ref low, 10, 1000);
            node.AddFloatTweaker("float", ref high, 1f, 150f);
            // The clamped values only show in low and high after the same tweakers are added again
            // with ref, following one draw.
            node.DebugGUI(0);
            node.AddIntTweaker("int", ref low, 10, 1000);
            node.AddFloatTweaker("float", ref high, 1f, 150f);
            Assert.Equal(10, low);
            Assert.Equal(150f, high);
        }
    }

    [Fact]
    public void NodeTreeRules()
    {
        using (Harness harness = new Harness(boot: false))
        {
            DebugGUINode root = new DebugGUINode("root");
            DebugGUINode child = DebugGUINode.CreateChildNode(root, "child");
            // Asking for an existing child name returns the same node instead of adding a
            // duplicate.
            Assert.Same(child, DebugGUINode.CreateChildNode(root, "child"));
            DebugGUINode.CreateChildNode(child, "grandchild");

            child.AddLabel("label");
            child.AddLabel("label");
            // The duplicate label draws once, and a child node draws one Back button.
            child.DebugGUI(0);
            Assert.Single(GUI.Drawn, c => c.text == "label");
            Assert.Single(GUI.Drawn, c => c.text == "Back");

            // Dispose detaches the node from its parent and clears its own children, so a later
            // create under the same name yields a new node.
            child.Dispose();
            Assert.Empty(root.ChildrenNodes);
            Assert.Empty(child.ChildrenNodes);
            Assert.NotSame(child, DebugGUINode.CreateChildNode(root, "child"));
        }
    }
}
