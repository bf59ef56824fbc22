// Stand-in for Unity's object model: Object, GameObject, Component, Behaviour, MonoBehaviour, Transform.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// GameObjects, components and transforms act like Unity's for lookup, parenting and null
    /// checks, with these stub rules: a blank placeholder creates missing children and art
    /// components on demand, rotation never moves or turns children, and component copies are
    /// shallow.
    /// </summary>
    public class Object
    {
        private string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        /// <summary>Deep-copies a GameObject into the scene, named name + "(Clone)".</summary>
        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be copied here; Unity also accepts a component and returns the
            // matching component of the copy.
            GameObject go = original as GameObject;
            if (go == null)
            {
                throw new ArgumentException("The stand-in instantiates GameObjects only");
            }
            return go.Clone(null, go.name + "(Clone)");
        }

        /// <summary>Takes effect at the end of the frame, with the object's children.</summary>
        public static void Destroy(Object obj)
        {
            World.Destroy(obj);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.m_destroyed;
            bool bNull = ReferenceEquals(b, null) || b.m_destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return obj != null;
        }

        public override bool Equals(object other)
        {
            return this == (other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        private readonly Transform m_transform;
        private bool m_active = true;
        /// <summary>Marks a blank placeholder (a prefab whose layout is not here) and its clones.</summary>
        internal bool m_blank;
        /// <summary>False for prefabs loaded through Resources, which are not part of the scene.</summary>
        internal readonly bool m_inScene;

        public int layer;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            m_inScene = inScene;
            m_transform = new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (inScene)
            {
                World.Register(this);
            }
        }

        public Transform transform
        {
            get { return m_transform; }
        }

        public bool activeSelf
        {
            get { return m_active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = m_transform.parent;
                return m_active && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            m_active = value;
        }

        public Camera camera
        {
            get { return GetComponent<Camera>(); }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        /// <summary>Adds the component and runs its Awake at once.</summary>
        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_gameObject = this;
            m_components.Add(component);
            World.SendMessage(component, "Awake");
            return component;
        }

        /// <summary>
        /// The first component assignable to T. On a blank placeholder a missing art component is
        /// added blank, as the prefab would have held one.
        /// </summary>
        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    return (T)component;
                }
            }
            if (m_blank && World.IsArtComponent(typeof(T)))
            {
                return (T)World.AddBlankComponent(this, typeof(T));
            }
            return null;
        }

        /// <summary>Every component of type T on this object; adds nothing.</summary>
        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    found.Add((T)component);
                }
            }
            return found.ToArray();
        }

        /// <summary>The components of type T on this object and its active descendants.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            _CollectInChildren(found);
            return found.ToArray();
        }

        private void _CollectInChildren<T>(List<T> found) where T : Component
        {
            if (!m_active)
            {
                return;
            }
            foreach (Component component in m_components)
            {
                if (component is T && !component.m_destroyed)
                {
                    found.Add((T)component);
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject._CollectInChildren(found);
            }
        }

        /// <summary>The first active object in the scene with this name.</summary>
        public static GameObject Find(string name)
        {
            // This matches the name alone, while Unity treats a name containing '/' as a path
            // through the hierarchy.
            foreach (GameObject go in World.Objects)
            {
                if (go.name == name && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            // This gives null when no active object has the tag; Unity throws when the tag is not
            // defined in the project.
            foreach (GameObject go in World.Objects)
            {
                if (go.tag == tag && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }

        /// <summary>Copies this object, its components with their fields and its children.</summary>
        internal GameObject Clone(Transform parent, string cloneName)
        {
            GameObject copy = new GameObject(cloneName, true);
            copy.m_active = m_active;
            copy.m_blank = m_blank;
            copy.layer = layer;
            copy.tag = tag;
            copy.m_transform.SetParentLocal(parent);
            copy.m_transform.localPosition = m_transform.localPosition;
            copy.m_transform.localScale = m_transform.localScale;
            copy.m_transform.localEulerAngles = m_transform.localEulerAngles;
            foreach (Component component in m_components)
            {
                if (!(component is Transform) && !component.m_destroyed)
                {
                    copy.m_components.Add(component.CopyTo(copy));
                }
            }
            foreach (Transform child in m_transform.m_children)
            {
                child.gameObject.Clone(copy.m_transform, child.name);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public override string name
        {
            get { return m_gameObject.name; }
            set { m_gameObject.name = value; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
            set { m_gameObject.tag = value; }
        }

        public Camera camera
        {
            get { return m_gameObject.camera; }
        }

        public Renderer renderer
        {
            get { return m_gameObject.renderer; }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }

        internal virtual Component CopyTo(GameObject owner)
        {
            // MemberwiseClone is shallow, so reference fields such as lists or links to other
            // objects in the copied hierarchy still point at the originals; Unity copies
            // serialized fields and remaps such links to the clones.
            Component copy = (Component)MemberwiseClone();
            copy.m_gameObject = owner;
            return copy;
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// This is a plain field, so setting it calls no OnEnable or OnDisable, as Unity does for a
        /// MonoBehaviour.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        internal override Component CopyTo(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)base.CopyTo(owner);
            copy.m_started = false;
            return copy;
        }
    }

    /// <summary>
    /// Position and scale through the parent chain. Rotation is kept as local Euler degrees only;
    /// the stand-in does no rotation math on children.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 m_localPosition = Vector3.zero;
        private Vector3 m_localScale = Vector3.one;
        private Vector3 m_localEulerAngles = Vector3.zero;
        private Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition
        {
            get { return m_localPosition; }
            set { m_localPosition = value; }
        }

        public Vector3 localScale
        {
            get { return m_localScale; }
            set { m_localScale = value; }
        }

        /// <summary>
        /// The value is stored as set; Unity reads back an equivalent angle in [0, 360), so -90
        /// reads as 270.
        /// </summary>
        public Vector3 localEulerAngles
        {
            get { return m_localEulerAngles; }
            set { m_localEulerAngles = value; }
        }

        public Vector3 position
        {
            get
            {
                if (ReferenceEquals(m_parent, null))
                {
                    return m_localPosition;
                }
                return m_parent.position + Vector3.Scale(m_parent.lossyScale, m_localPosition);
            }
            set
            {
                if (ReferenceEquals(m_parent, null))
                {
                    m_localPosition = value;
                }
                else
                {
                    m_localPosition = _Divide(value - m_parent.position, m_parent.lossyScale);
                }
            }
        }

        public Vector3 lossyScale
        {
            get
            {
                if (ReferenceEquals(m_parent, null))
                {
                    return m_localScale;
                }
                return Vector3.Scale(m_parent.lossyScale, m_localScale);
            }
        }

        /// <summary>Setting the parent keeps the world position and scale.</summary>
        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 worldPosition = position;
                Vector3 worldScale = lossyScale;
                SetParentLocal(value);
                position = worldPosition;
                m_localScale = ReferenceEquals(value, null) ? worldScale : _Divide(worldScale, value.lossyScale);
            }
        }

        public int childCount
        {
            get { return m_children.Count; }
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string part in path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Transform next = current.m_children.Find(child => child.name == part);
                // Unity returns null for a missing child; on a blank placeholder this stub creates
                // the child instead.
                if (next == null && current.gameObject.m_blank)
                {
                    next = World.CreateBlankChild(current, part);
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public Transform FindChild(string path)
        {
            return Find(path);
        }

        public Transform GetChild(int index)
        {
            // On a blank placeholder this creates children until the index exists, where Unity
            // fails on an out-of-range index.
            while (index >= m_children.Count && gameObject.m_blank)
            {
                World.CreateBlankChild(this, "child" + m_children.Count);
            }
            return m_children[index];
        }

        /// <summary>Adds Euler degrees to the local rotation, kept in [0, 360).</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            // Adding each axis separately matches Unity only for a turn about one axis; Unity
            // composes the three rotations, so mixed turns give other angles.
            m_localEulerAngles = new Vector3(Mathf.Repeat(m_localEulerAngles.x + xAngle, 360f),
                                             Mathf.Repeat(m_localEulerAngles.y + yAngle, 360f),
                                             Mathf.Repeat(m_localEulerAngles.z + zAngle, 360f));
        }

        /// <summary>Moves this transform under parent without touching its local values.</summary>
        internal void SetParentLocal(Transform parent)
        {
            if (!ReferenceEquals(m_parent, null))
            {
                m_parent.m_children.Remove(this);
            }
            m_parent = parent;
            if (!ReferenceEquals(parent, null))
            {
                parent.m_children.Add(this);
            }
        }

        internal override Component CopyTo(GameObject owner)
        {
            throw new InvalidOperationException("A Transform is copied with its GameObject");
        }

        /// <summary>Component-wise division where a zero divisor gives 0, never NaN.</summary>
        private static Vector3 _Divide(Vector3 value, Vector3 divisor)
        {
            return new Vector3(divisor.x == 0 ? 0 : value.x / divisor.x,
                               divisor.y == 0 ? 0 : value.y / divisor.y,
                               divisor.z == 0 ? 0 : value.z / divisor.z);
        }
    }
}
