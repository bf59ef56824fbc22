// Stand-in for Unity's Input (touches by finger, keys; no mouse) and for the GUI's Event.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity reads touches and keys from the device; this stub takes them only from FingerDown,
    /// FingerMove, FingerUp, PressKey and TypeCharacter, and the mouse reports nothing.
    /// </summary>
    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled,
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        Period = 46,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public float deltaTime;
        public int tapCount;
        public TouchPhase phase;
    }

    /// <summary>
    /// Touches come from the fingers the player puts down: Began on their first frame, Moved when
    /// the position changed since the last frame, else Stationary, and Ended on the frame after
    /// the finger lifts. The player's own calls (FingerDown, FingerMove, FingerUp, PressKey,
    /// TypeCharacter) take effect on the next frame.
    /// </summary>
    public static class Input
    {
        private class Finger
        {
            public int id;
            public Vector2 position;
            public Vector2 lastPosition;
            public bool isNew = true;
            public bool lifted;
        }

        private static readonly List<Finger> s_fingers = new List<Finger>();
        private static readonly List<Touch> s_touches = new List<Touch>();
        private static readonly HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        private static char s_pendingCharacter;

        public static int touchCount
        {
            get { return s_touches.Count; }
        }

        public static Touch GetTouch(int index)
        {
            return s_touches[index];
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return s_keysDown.Contains(key);
        }

        /// <summary>
        /// This is always zero and every mouse button query is always false here, unlike Unity,
        /// which reports the real mouse.
        /// </summary>
        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButton(int button)
        {
            return false;
        }

        public static bool GetMouseButtonDown(int button)
        {
            return false;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return false;
        }

        public static void FingerDown(int id, Vector2 position)
        {
            s_fingers.RemoveAll(f => f.id == id);
            s_fingers.Add(new Finger { id = id, position = position, lastPosition = position });
            s_fingers.Sort((a, b) => a.id.CompareTo(b.id));
        }

        public static void FingerMove(int id, Vector2 position)
        {
            Finger finger = s_fingers.Find(f => f.id == id);
            if (finger != null)
            {
                finger.position = position;
            }
        }

        public static void FingerUp(int id)
        {
            Finger finger = s_fingers.Find(f => f.id == id);
            if (finger != null)
            {
                finger.lifted = true;
            }
        }

        public static void PressKey(KeyCode key)
        {
            s_pendingKeys.Add(key);
        }

        public static void TypeCharacter(char character)
        {
            s_pendingCharacter = character;
        }

        internal static void BeginFrame()
        {
            s_touches.Clear();
            foreach (Finger finger in s_fingers)
            {
                Touch touch = new Touch();
                touch.fingerId = finger.id;
                touch.position = finger.position;
                touch.deltaPosition = finger.position - finger.lastPosition;
                touch.deltaTime = Time.deltaTime;
                // This is fixed at 1, unlike Unity, which counts quick repeated taps.
                touch.tapCount = 1;
                if (finger.lifted)
                {
                    touch.phase = TouchPhase.Ended;
                }
                else if (finger.isNew)
                {
                    touch.phase = TouchPhase.Began;
                }
                else
                {
                    touch.phase = touch.deltaPosition == Vector2.zero ? TouchPhase.Stationary : TouchPhase.Moved;
                }
                s_touches.Add(touch);
            }
            s_keysDown.Clear();
            s_keysDown.UnionWith(s_pendingKeys);
            s_pendingKeys.Clear();
            // This stub rebuilds the event every frame with only the typed character, whereas
            // Unity fills Event.current only while GUI events are handled.
            Event.current = new Event();
            Event.current.character = s_pendingCharacter;
            Event.current.isKey = s_pendingCharacter != '\0';
            Event.current.keyCode = _KeyOf(s_pendingCharacter);
            s_pendingCharacter = '\0';
        }

        internal static void EndFrame()
        {
            s_fingers.RemoveAll(f => f.lifted);
            foreach (Finger finger in s_fingers)
            {
                finger.isNew = false;
                finger.lastPosition = finger.position;
            }
        }

        internal static void Reset()
        {
            s_fingers.Clear();
            s_touches.Clear();
            s_pendingKeys.Clear();
            s_keysDown.Clear();
            s_pendingCharacter = '\0';
            Event.current = new Event();
        }

        private static KeyCode _KeyOf(char c)
        {
            if (c >= '0' && c <= '9')
            {
                return KeyCode.Alpha0 + (c - '0');
            }
            if (char.ToLowerInvariant(c) >= 'a' && char.ToLowerInvariant(c) <= 'z')
            {
                return KeyCode.A + (char.ToLowerInvariant(c) - 'a');
            }
            switch (c)
            {
                case '.': return KeyCode.Period;
                case ' ': return KeyCode.Space;
                default: return KeyCode.None;
            }
        }
    }

    /// <summary>The current GUI event: the character typed on this frame, if any.</summary>
    public class Event
    {
        public static Event current = new Event();

        public char character;
        public bool isKey;
        public KeyCode keyCode;
    }
}
