// Stand-in for Unity's camera, renderers, text, animation and audio components; nothing is drawn or heard.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight,
    }

    public enum TextAlignment
    {
        Left,
        Center,
        Right,
    }

    /// <summary>
    /// Orthographic camera: screen pixels (origin bottom-left) map to world units through its
    /// position and orthographicSize, at 2 x size / Screen.height units a pixel.
    /// </summary>
    public class Camera : Behaviour
    {
        public bool orthographic = true;
        public float orthographicSize = 5f;

        /// <summary>The first camera tagged MainCamera, else null.</summary>
        public static Camera main
        {
            // Does not check that the Camera component is enabled, which Unity's Camera.main
            // requires.
            get
            {
                foreach (GameObject go in World.Objects)
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (go.tag == "MainCamera" && camera != null && go.activeInHierarchy)
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        private float _UnitsPerPixel
        {
            get { return 2f * orthographicSize / Screen.height; }
        }

        /// <summary>
        /// Maps as an unrotated orthographic camera even when orthographic is false; Unity follows
        /// the camera's real projection and rotation.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3(origin.x + (position.x - Screen.width * 0.5f) * _UnitsPerPixel,
                               origin.y + (position.y - Screen.height * 0.5f) * _UnitsPerPixel,
                               origin.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 origin = transform.position;
            return new Vector3((position.x - origin.x) / _UnitsPerPixel + Screen.width * 0.5f,
                               (position.y - origin.y) / _UnitsPerPixel + Screen.height * 0.5f,
                               position.z - origin.z);
        }
    }

    public class Material : Object
    {
    }

    public class Font : Object
    {
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material;
        public bool castShadows = true;
        public bool receiveShadows = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class MeshRenderer : Renderer
    {
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Font font;
        public float characterSize = 1f;
        public Color color = Color.white;
    }

    public class AnimationState
    {
        public string name;
        public float speed = 1f;
    }

    /// <summary>Holds no clips here; it remembers the last clip it was told to play.</summary>
    public class Animation : Behaviour, IEnumerable
    {
        private readonly List<AnimationState> m_states = new List<AnimationState>();

        /// <summary>The name of the last clip played, for the player's dump.</summary>
        public string LastPlayed { get; private set; }

        public bool isPlaying
        {
            get { return false; }
        }

        public bool Play(string clip)
        {
            LastPlayed = clip;
            return false;
        }

        public void Stop()
        {
        }

        public IEnumerator GetEnumerator()
        {
            return m_states.GetEnumerator();
        }
    }

    public class AudioClip : Object
    {
        public float length;
    }

    /// <summary>Play, Stop and Pause print a line naming the object and its volume.</summary>
    public class AudioSource : Behaviour
    {
        public float volume = 1f;
        public bool loop;
        public float time;
        public AudioClip clip;
        public bool playOnAwake = true;
        private bool m_isPlaying;

        /// <summary>
        /// Stays true until Stop or Pause because nothing plays; in Unity it turns false by itself
        /// when a non-looping clip ends.
        /// </summary>
        public bool isPlaying
        {
            get { return m_isPlaying; }
        }

        public void Play()
        {
            m_isPlaying = true;
            _Print("Play");
        }

        public void Stop()
        {
            m_isPlaying = false;
            _Print("Stop");
        }

        public void Pause()
        {
            m_isPlaying = false;
            _Print("Pause");
        }

        private void _Print(string action)
        {
            World.Log("[audio] " + action + " " + name + " volume " + Mathf.Format(volume));
        }
    }
}
