// Stand-in for Unity's immediate-mode GUI: records what OnGUI draws and answers taps and typed characters.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rects are in GUI coordinates (origin top-left). A tap that ends inside a Button's rect makes
    /// it return true on that frame; a tap in a TextField focuses it, and a character typed on a
    /// frame is added to the focused field's text unless the code blanked it to '\0'.
    /// </summary>
    public static class GUI
    {
        public delegate void WindowFunction(int id);

        public struct DrawnControl
        {
            public string kind;
            public string text;
            public Rect rect;
        }

        private static readonly List<DrawnControl> s_drawn = new List<DrawnControl>();
        private static Vector2 s_offset = Vector2.zero;
        private static Vector2? s_tap;
        private static Rect? s_focus;

        /// <summary>The controls drawn in the last frame, window contents placed inside their window.</summary>
        public static IList<DrawnControl> Drawn
        {
            get { return s_drawn.AsReadOnly(); }
        }

        public static bool Button(Rect position, string text)
        {
            Rect rect = _Draw("Button", text, position);
            return s_tap.HasValue && rect.Contains(s_tap.Value);
        }

        public static void Label(Rect position, string text)
        {
            _Draw("Label", text, position);
        }

        public static string TextField(Rect position, string text)
        {
            Rect rect = _Place(position);
            if (s_tap.HasValue && rect.Contains(s_tap.Value))
            {
                s_focus = rect;
            }
            if (s_focus.Equals(rect) && Event.current.character != '\0')
            {
                text += Event.current.character;
            }
            _Draw("TextField", text, position);
            return text;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            _Draw("Window", text, clientRect);
            Vector2 outer = s_offset;
            s_offset = new Vector2(outer.x + clientRect.x, outer.y + clientRect.y);
            func(id);
            s_offset = outer;
            return clientRect;
        }

        internal static void BeginFrame()
        {
            s_drawn.Clear();
            s_offset = Vector2.zero;
            s_tap = null;
            for (int i = 0; i < Input.touchCount; ++i)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.phase == TouchPhase.Ended)
                {
                    s_tap = new Vector2(touch.position.x, Screen.height - touch.position.y);
                }
            }
        }

        internal static void Reset()
        {
            s_drawn.Clear();
            s_tap = null;
            s_focus = null;
        }

        private static Rect _Place(Rect position)
        {
            return new Rect(position.x + s_offset.x, position.y + s_offset.y, position.width, position.height);
        }

        private static Rect _Draw(string kind, string text, Rect position)
        {
            Rect rect = _Place(position);
            s_drawn.Add(new DrawnControl { kind = kind, text = text, rect = rect });
            return rect;
        }
    }
}
