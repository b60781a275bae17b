// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform, RectTransform). Plain: it keeps the hierarchy, paths, activation, Unity's null
// for destroyed objects and the calls into the life cycle; the frame loop is in Player.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Keeps Unity's object model as plain lists: each GameObject holds its components and its
    /// transform, and scene roots sit in Player.roots. A destroyed flag, set only when Player
    /// flushes its queue at the end of a frame, makes ==, the bool conversion and every lookup
    /// treat the object as gone. Adding a script, activating an object or reparenting it hands
    /// control to Player, which sends Awake once per script; OnEnable and OnDisable are never sent,
    /// unlike Unity.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        string m_Name = string.Empty;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Prefab.Clone(original); }
        public static void Destroy(Object obj) { Player.Destroy(obj); }
        /// <summary>
        /// An empty body: Unity keeps such an object through a scene load, while here it gets no
        /// mark, and Player.Reset destroys it along with every other root.
        /// </summary>
        public static void DontDestroyOnLoad(Object obj) { }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal RectTransform m_Transform;
        internal bool m_Active = true;
        /// <summary>A prefab held by Resources (or a copy being built): outside the scene, never awake.</summary>
        internal bool isAsset;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] types) : this(name, false)
        {
            foreach (Type t in types)
                AddComponent(t);
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            m_Transform = new RectTransform();
            m_Transform.m_GameObject = this;
            components.Add(m_Transform);
            if (!asset)
                Player.roots.Add(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_Active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_Active) return false;
                Transform p = m_Transform.m_Parent;
                return p == null ? !isAsset : p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            if (value && activeInHierarchy)
                Player.Activate(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
                return m_Transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_GameObject = this;
            components.Add(c);
            var mb = c as MonoBehaviour;
            if (mb != null && activeInHierarchy)
                Player.Awake(mb);
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            found.AddRange(go.components.Where(c => !c.destroyed).OfType<T>());
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
                Collect(child.gameObject, includeInactive, found);
        }

        /// <summary>The first active object of that name (or path) in the scene.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject root in Player.roots.ToArray())
            {
                if (name.Contains("/"))
                {
                    string[] parts = name.TrimStart('/').Split(new[] { '/' }, 2);
                    Transform t = root.name == parts[0] ? root.transform.Find(parts[1]) : null;
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                    continue;
                }
                GameObject found = FindIn(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject FindIn(GameObject go, string name)
        {
            if (!go.activeInHierarchy) return null;
            if (go.name == name) return go;
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                GameObject found = FindIn(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        /// <summary>Calls the named method on every script of this object, as native callbacks arrive.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour mb in components.OfType<MonoBehaviour>().ToArray())
                received |= Player.Call(mb, methodName, value);
            if (!received)
                Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    public class Component : Object
    {
        internal GameObject m_GameObject;

        public GameObject gameObject { get { return m_GameObject; } }
        public Transform transform { get { return m_GameObject.m_Transform; } }
        public override string name { get { return m_GameObject.name; } set { m_GameObject.name = value; } }
        /// <summary>A script made with new (tos_default) has no object: it prints as null, as in Unity.</summary>
        public override string ToString() { return m_GameObject == null ? "null" : name; }

        public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return m_GameObject.GetComponent(type); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field, not Unity's property: turning it off or on sends no OnDisable or
        /// OnEnable; Player only reads it each frame before Start, Update and LateUpdate.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Player.StartCoroutine(this, routine); }
        public void Invoke(string methodName, float time) { Player.invokes.Add(new Player.Pending(this, methodName, Time.time + time)); }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        [SerializeField] public Vector3 localPosition;
        [SerializeField] public Vector3 localScale = Vector3.one;
        [SerializeField] public Vector3 localEulerAngles;

        public Transform parent { get { return m_Parent; } set { SetParent(value); } }
        public int childCount { get { return m_Children.Count; } }
        public Transform GetChild(int index) { return m_Children[index]; }
        public IEnumerator GetEnumerator() { return m_Children.ToList().GetEnumerator(); }

        Vector3 lossyScale { get { return m_Parent == null ? localScale : Vector3.Scale(m_Parent.lossyScale, localScale); } }

        public Vector3 position
        {
            // Only parent positions and scales are combined; localEulerAngles is ignored, whereas
            // Unity also rotates the offset by each parent's rotation. A parent at (10,0,0) scaled
            // 2 puts a child at local (1,1,0) at (12,2,0).
            get { return m_Parent == null ? localPosition : m_Parent.position + Vector3.Scale(m_Parent.lossyScale, localPosition); }
            set
            {
                if (m_Parent == null) { localPosition = value; return; }
                Vector3 s = m_Parent.lossyScale, d = value - m_Parent.position;
                localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
            }
        }

        public void SetParent(Transform p, bool worldPositionStays = true)
        {
            Vector3 world = position;
            GameObject go = gameObject;
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else Player.roots.Remove(go);
            m_Parent = p;
            if (p != null) p.m_Children.Add(this);
            else if (!go.isAsset) Player.roots.Add(go);
            if (worldPositionStays) position = world;
            if (go.activeInHierarchy) Player.Activate(go);
        }

        /// <summary>A child by name or path, inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.m_Children.FirstOrDefault(c => !c.destroyed && c.name == part);
                if (t == null) return null;
            }
            return t;
        }

        List<Transform> Siblings { get { return m_Parent != null ? m_Parent.m_Children : null; } }
        /// <summary>
        /// On a root object these do nothing, unlike Unity, which also reorders the roots of a
        /// scene.
        /// </summary>
        public void SetAsLastSibling() { var s = Siblings; if (s != null) { s.Remove(this); s.Add(this); } }
        public void SetAsFirstSibling() { var s = Siblings; if (s != null) { s.Remove(this); s.Insert(0, this); } }
    }

    public class RectTransform : Transform
    {
        [SerializeField] public Vector2 sizeDelta = new Vector2(100, 100);
        [SerializeField] public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        [SerializeField] public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        [SerializeField] public Vector2 pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            // Just the x and y of localPosition: anchors and pivot are kept but never used, while
            // Unity measures this from the anchor reference point.
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
    }
}
