// Stand-in for the Unity player loop and asset database: the scene's objects, frames, messages and blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The scene the stand-in runs: every GameObject in creation order, the frame loop that sends
    /// Start, Update and OnGUI, and the end-of-frame destroys. The player and the tests drive it.
    /// </summary>
    public static class World
    {
        private static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Object> s_toDestroy = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> s_messages = new Dictionary<string, MethodInfo>();
        private static readonly Type[] s_artComponents = {
            typeof(SpriteRenderer), typeof(MeshRenderer), typeof(TextMesh), typeof(Animation), typeof(AudioSource)
        };

        /// <summary>Where the engine and the stand-ins print.</summary>
        public static TextWriter Out = Console.Out;

        /// <summary>Exceptions thrown by game scripts during frames; Unity logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Set by Application.Quit; the player ends after the frame.</summary>
        public static bool QuitRequested { get; internal set; }

        public static IList<GameObject> Objects
        {
            get { return s_objects.AsReadOnly(); }
        }

        /// <summary>Empties the scene and puts every engine setting back to its start value.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_objects)
            {
                go.m_destroyed = true;
                foreach (Component component in go.m_components)
                {
                    component.m_destroyed = true;
                }
            }
            s_objects.Clear();
            s_toDestroy.Clear();
            Errors.Clear();
            QuitRequested = false;
            Resources.Reset();
            Input.Reset();
            GUI.Reset();
            Screen.width = 1280;
            Screen.height = 800;
            Social.Active = null;
            Advertisements.Advertisement.Reset();
        }

        /// <summary>One frame: Start for new scripts, Update, OnGUI, then the frame's destroys.</summary>
        public static void Step()
        {
            Input.BeginFrame();
            GUI.BeginFrame();
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                foreach (Component component in go.m_components)
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && _IsRunning(behaviour))
                    {
                        behaviours.Add(behaviour);
                    }
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (!behaviour.m_started && _IsRunning(behaviour))
                {
                    behaviour.m_started = true;
                    SendMessage(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (_IsRunning(behaviour))
                {
                    SendMessage(behaviour, "Update");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (_IsRunning(behaviour))
                {
                    SendMessage(behaviour, "OnGUI");
                }
            }
            _ProcessDestroys();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationQuit to every script, as Unity does when the player closes.</summary>
        public static void Quit()
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                foreach (Component component in go.m_components.ToArray())
                {
                    if (component is MonoBehaviour)
                    {
                        SendMessage(component, "OnApplicationQuit");
                    }
                }
            }
        }

        public static void Log(string line)
        {
            Out.WriteLine(line);
        }

        /// <summary>Calls a message method of any access level; exceptions are logged, as Unity does.</summary>
        internal static void SendMessage(Component component, string message)
        {
            MethodInfo method = _FindMessage(component.GetType(), message);
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(component, null);
            }
            catch (TargetInvocationException ex)
            {
                Errors.Add(ex.InnerException);
                Log("Exception in " + component.GetType().Name + "." + message + ": " + ex.InnerException);
            }
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null) && !s_toDestroy.Contains(obj))
            {
                s_toDestroy.Add(obj);
            }
        }

        internal static bool IsArtComponent(Type type)
        {
            return Array.IndexOf(s_artComponents, type) >= 0;
        }

        /// <summary>A blank GameObject: a blank sprite and a 1 x 1 box, as 2D art in a prefab would have.</summary>
        internal static GameObject CreateBlank(string name, bool inScene)
        {
            GameObject go = new GameObject(name, inScene);
            go.m_blank = true;
            go.AddComponent<SpriteRenderer>().sprite = new Sprite { name = name };
            go.AddComponent<BoxCollider2D>();
            return go;
        }

        /// <summary>A missing child of a blank object, placed beside its earlier siblings.</summary>
        internal static Transform CreateBlankChild(Transform parent, string name)
        {
            int index = parent.childCount;
            GameObject child = CreateBlank(name, parent.gameObject.m_inScene);
            child.transform.SetParentLocal(parent);
            child.transform.localPosition = new Vector3(2 * index, 0, 0);
            return child.transform;
        }

        internal static Component AddBlankComponent(GameObject go, Type type)
        {
            Component component = go.AddComponent(type);
            AudioSource source = component as AudioSource;
            if (source != null)
            {
                source.clip = new AudioClip { name = go.name };
            }
            return component;
        }

        private static bool _IsRunning(MonoBehaviour behaviour)
        {
            return !behaviour.m_destroyed && behaviour.enabled && behaviour.gameObject.activeInHierarchy;
        }

        private static MethodInfo _FindMessage(Type type, string message)
        {
            string key = type.FullName + "." + message;
            MethodInfo method;
            if (s_messages.TryGetValue(key, out method))
            {
                return method;
            }
            for (Type t = type; t != null && method == null; t = t.BaseType)
            {
                method = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                                     null, Type.EmptyTypes, null);
            }
            s_messages[key] = method;
            return method;
        }

        private static void _ProcessDestroys()
        {
            while (s_toDestroy.Count > 0)
            {
                Object obj = s_toDestroy[0];
                s_toDestroy.RemoveAt(0);
                GameObject go = obj as GameObject;
                if (go != null)
                {
                    _DestroyObject(go);
                }
                else if (obj is Component component && !component.m_destroyed)
                {
                    component.m_destroyed = true;
                    component.gameObject.m_components.Remove(component);
                    SendMessage(component, "OnDestroy");
                }
            }
        }

        private static void _DestroyObject(GameObject go)
        {
            if (go.m_destroyed)
            {
                return;
            }
            go.m_destroyed = true;
            foreach (Transform child in go.transform.m_children.ToArray())
            {
                _DestroyObject(child.gameObject);
            }
            foreach (Component component in go.m_components)
            {
                component.m_destroyed = true;
                if (component is MonoBehaviour)
                {
                    SendMessage(component, "OnDestroy");
                }
            }
            go.transform.SetParentLocal(null);
            s_objects.Remove(go);
        }
    }

    /// <summary>
    /// The game's art, prefabs and sounds are not in this repository: every path loads a blank
    /// placeholder named after the last part of the path, the same one each time for a path.
    /// </summary>
    public static class Resources
    {
        /// <summary>The number of placeholders in a sheet loaded with LoadAll.</summary>
        public const int SHEET_SIZE = 8;

        private static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load<GameObject>(path);
        }

        public static T Load<T>(string path) where T : Object
        {
            string key = typeof(T).Name + ":" + path;
            Object asset;
            if (!s_loaded.TryGetValue(key, out asset))
            {
                asset = _CreatePlaceholder(typeof(T), _LastPart(path));
                s_loaded[key] = asset;
            }
            return (T)asset;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            T[] sheet = new T[SHEET_SIZE];
            for (int i = 0; i < SHEET_SIZE; ++i)
            {
                sheet[i] = (T)_CreatePlaceholder(typeof(T), _LastPart(path) + "_" + i);
            }
            return sheet;
        }

        internal static void Reset()
        {
            s_loaded.Clear();
        }

        private static Object _CreatePlaceholder(Type type, string name)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
            {
                return World.CreateBlank(name, false);
            }
            Object asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        private static string _LastPart(string path)
        {
            return path.Substring(path.LastIndexOf('/') + 1);
        }
    }
}
