// Stand-in for the Unity player: builds what the game's scene holds and runs it frame by frame on typed commands.
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

/// <summary>
/// The game's Unity scene holds a UI camera, Main and UIManager; this builds exactly those, then
/// runs frames of 1/60 s with the fingers, keys and characters it is given.
/// </summary>
public class Player
{
    private Camera m_uiCamera;

    /// <summary>Starts from an empty world, saving under dataPath.</summary>
    public Player(string dataPath)
    {
        World.Reset();
        Application.persistentDataPath = dataPath;
    }

    public bool HasQuit
    {
        get { return World.QuitRequested; }
    }

    public void Boot()
    {
        GameObject cameraObj = new GameObject("UICamera");
        cameraObj.tag = "UICamera";
        cameraObj.transform.position = new Vector3(0, 0, -10);
        m_uiCamera = cameraObj.AddComponent<Camera>();
        m_uiCamera.orthographic = true;
        cameraObj.AddComponent<UICamera>();
        new GameObject("Main").AddComponent<Main>();
        new GameObject("UIManager").AddComponent<UIManager>();
    }

    /// <summary>Runs frames; stops early once the game has quit.</summary>
    public void Frames(int count)
    {
        for (int i = 0; i < count && !HasQuit; ++i)
        {
            World.Step();
        }
    }

    public void Down(int finger, float x, float y)
    {
        Input.FingerDown(finger, new Vector2(x, y));
    }

    public void Move(int finger, float x, float y)
    {
        Input.FingerMove(finger, new Vector2(x, y));
    }

    public void Up(int finger)
    {
        Input.FingerUp(finger);
    }

    /// <summary>A finger down, one frame, the finger up, one frame.</summary>
    public void Tap(float x, float y)
    {
        const int TAP_FINGER = 9;
        Down(TAP_FINGER, x, y);
        Frames(1);
        Up(TAP_FINGER);
        Frames(1);
    }

    /// <summary>Taps the first active object, or GUI button drawn in the last frame, of that name.</summary>
    public bool Tap(string name)
    {
        Vector2? point = ScreenPointOf(name);
        if (!point.HasValue)
        {
            World.Log("No active object or GUI button named " + name);
            return false;
        }
        Tap(point.Value.x, point.Value.y);
        return true;
    }

    public Vector2? ScreenPointOf(string name)
    {
        GameObject go = GameObject.Find(name);
        if (go != null)
        {
            return (Vector2)m_uiCamera.WorldToScreenPoint(go.transform.position);
        }
        foreach (GUI.DrawnControl control in GUI.Drawn)
        {
            if (control.kind == "Button" && control.text == name)
            {
                return _GuiCentre(control.rect);
            }
        }
        return null;
    }

    public void Key(string keyName)
    {
        Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), keyName, true));
    }

    public void Type(char character)
    {
        Input.TypeCharacter(character);
    }

    /// <summary>A new GameObject named after the type, with that component, as the editor's Add Component.</summary>
    public Component Add(string typeName)
    {
        System.Type type = typeof(Main).Assembly.GetType(typeName) ?? typeof(GameObject).Assembly.GetType("UnityEngine." + typeName);
        if (type == null || !typeof(Component).IsAssignableFrom(type))
        {
            World.Log("No component type named " + typeName);
            return null;
        }
        return new GameObject(typeName).AddComponent(type);
    }

    /// <summary>Ends the game as the player does when it closes.</summary>
    public void Quit()
    {
        World.Quit();
    }

    /// <summary>Runs one command line; see the README for the commands.</summary>
    public void Run(string line)
    {
        string[] words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0 || words[0].StartsWith("#"))
        {
            return;
        }
        try
        {
            switch (words[0])
            {
                case "frames": Frames(int.Parse(words[1])); break;
                case "down": Down(int.Parse(words[1]), _Number(words[2]), _Number(words[3])); break;
                case "move": Move(int.Parse(words[1]), _Number(words[2]), _Number(words[3])); break;
                case "up": Up(int.Parse(words[1])); break;
                case "tap":
                    if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float x))
                    {
                        Tap(x, _Number(words[2]));
                    }
                    else
                    {
                        Tap(line.Trim().Substring(3).Trim());
                    }
                    break;
                case "key": Key(words[1]); break;
                case "type": Type(line.Trim().Substring(4).Trim()[0]); break;
                case "add": Add(words[1]); break;
                case "dump": World.Log(Dump()); break;
                default: World.Log("Unknown command: " + line.Trim()); break;
            }
        }
        catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException)
        {
            World.Log("Bad command: " + line.Trim() + " (" + ex.Message + ")");
        }
    }

    /// <summary>
    /// The active objects, indented by depth, then the GUI controls drawn in the last frame with the
    /// screen point of their centre.
    /// </summary>
    public string Dump()
    {
        StringBuilder dump = new StringBuilder();
        foreach (GameObject go in World.Objects)
        {
            if (go.transform.parent == null)
            {
                _DumpObject(dump, go, 0);
            }
        }
        foreach (GUI.DrawnControl control in GUI.Drawn)
        {
            dump.AppendLine("GUI " + control.kind + " \"" + control.text + "\" at " + _GuiCentre(control.rect));
        }
        return dump.ToString().TrimEnd();
    }

    private static void _DumpObject(StringBuilder dump, GameObject go, int depth)
    {
        if (!go.activeSelf)
        {
            return;
        }
        Transform t = go.transform;
        dump.Append(new string(' ', depth * 2)).Append(go.name).Append("  pos ").Append(t.position);
        if (t.localEulerAngles != Vector3.zero)
        {
            dump.Append("  rot ").Append(t.localEulerAngles);
        }
        dump.Append("  scale ").Append(t.lossyScale);
        foreach (Component component in go.GetComponents<Component>())
        {
            if (component is TextMesh)
            {
                dump.Append("  text \"").Append(((TextMesh)component).text).Append('"');
            }
            else if (component is SpriteRenderer && ((SpriteRenderer)component).sprite != null)
            {
                dump.Append("  sprite ").Append(((SpriteRenderer)component).sprite.name);
            }
            else if (component is Animation && ((Animation)component).LastPlayed != null)
            {
                dump.Append("  anim ").Append(((Animation)component).LastPlayed);
            }
            else if (component is AudioSource)
            {
                AudioSource source = (AudioSource)component;
                dump.Append("  volume ").Append(source.volume.ToString("0.##", CultureInfo.InvariantCulture)).Append(source.isPlaying ? " playing" : "");
            }
            else if (component is Button)
            {
                dump.Append("  button ").Append(component.GetType().Name);
            }
        }
        dump.AppendLine();
        for (int i = 0; i < t.childCount; ++i)
        {
            _DumpObject(dump, t.GetChild(i).gameObject, depth + 1);
        }
    }

    private static Vector2 _GuiCentre(Rect rect)
    {
        return new Vector2(rect.x + rect.width / 2, Screen.height - (rect.y + rect.height / 2));
    }

    private static float _Number(string word)
    {
        return float.Parse(word, CultureInfo.InvariantCulture);
    }
}
