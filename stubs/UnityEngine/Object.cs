// Stand-in for the engine (UnityEngine): Object, GameObject and components (Component, Behaviour,
// MonoBehaviour) with their lifecycle messages, coroutines and invokes, for running the game's scripts
// outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Flags that keep an object out of saving and the hierarchy (a value only here).</summary>
    [Flags]
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    /// <summary>
    /// Base of every engine object. A destroyed object compares equal to null and converts to false.
    /// </summary>
    public class Object
    {
        internal string m_name = "";
        internal bool m_destroyed;

        /// <summary>The name; a component's name is its game object's name.</summary>
        public string name
        {
            get => this is Component c && c.m_gameObject != null ? c.m_gameObject.m_name : m_name;
            set
            {
                if (this is Component c && c.m_gameObject != null)
                {
                    c.m_gameObject.m_name = value;
                }
                else
                {
                    m_name = value;
                }
            }
        }

        public HideFlags hideFlags { get; set; }

        private static bool IsNull(Object o) => o is null || o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = IsNull(a);
            bool bNull = IsNull(b);
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        /// <summary>False when the object is null or destroyed.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);

        public override bool Equals(object other)
        {
            return other == null ? m_destroyed : other is Object o && this == o;
        }

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => $"{name} ({GetType().FullName})";

        /// <summary>Destroys a game object (with its children) or a component at the end of the frame, or after t seconds.</summary>
        public static void Destroy(Object obj, float t = 0)
        {
            if (!IsNull(obj))
            {
                EngineHost.QueueDestroy(obj, t);
            }
        }

        /// <summary>Keeps a root game object (or a component's object) alive when scenes change.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (IsNull(go))
            {
                return;
            }
            if (go.transform.parent != null)
            {
                Debug.Log("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(SceneManager.DontDestroyScene);
            go.RefreshTree();
        }

        /// <summary>The first active object's component of the given type, or null.</summary>
        public static Object FindObjectOfType(Type type)
        {
            return GameObject.AllActive().SelectMany(g => g.m_components).FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        /// <summary>Every component of the given type on active objects of loaded scenes.</summary>
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return GameObject.AllActive().SelectMany(g => g.m_components).OfType<T>().ToArray();
        }

        /// <summary>Every active game object (or component) of the given type, in an array of that type.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            Object[] found = GameObject.AllActive().SelectMany(g => g.m_components.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();
            Object[] result = (Object[])Array.CreateInstance(type, found.Length);
            Array.Copy(found, result, found.Length);
            return result;
        }

        /// <summary>A copy of the original; a game object is copied with its children and components.</summary>
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.Clone(original, null, null);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)EngineHost.Clone(original, position, rotation);
        }

        internal Object CloneShallow() => (Object)MemberwiseClone();
    }

    /// <summary>Base of everything attached to a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;

        public string tag
        {
            get => m_gameObject.tag;
            set => m_gameObject.tag = value;
        }

        public bool CompareTag(string tag) => m_gameObject.CompareTag(tag);

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => m_gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        /// <summary>Brings the engine's view of this component up to date with its object's activity.</summary>
        internal virtual void Refresh()
        {
        }

        /// <summary>Called when the component is destroyed: OnDisable/OnDestroy for scripts.</summary>
        internal virtual void OnDestroying()
        {
        }
    }

    /// <summary>A component that can be enabled and disabled.</summary>
    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled != value)
                {
                    m_enabled = value;
                    Refresh();
                }
            }
        }

        public bool isActiveAndEnabled => m_enabled && !m_destroyed && m_gameObject.activeInHierarchy;
    }

    /// <summary>A running coroutine, as returned by StartCoroutine.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal double m_resumeAt = double.NegativeInfinity;
        internal int m_lastStepFrame = -1;
        internal bool m_done;

        /// <summary>Runs the routine to its next yield.</summary>
        internal void Step()
        {
            m_lastStepFrame = Time.frameCount;
            try
            {
                if (!m_routine.MoveNext())
                {
                    m_done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                m_done = true;
                Debug.LogException(e);
                return;
            }
            m_resumeAt = m_routine.Current is WaitForSeconds w ? Time.s_time + w.m_seconds : double.NegativeInfinity;
        }
    }

    /// <summary>Suspends a coroutine for the given seconds of scaled time.</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float m_seconds;

        public WaitForSeconds(float seconds)
        {
            m_seconds = seconds;
        }
    }

    /// <summary>Base class of the game's scripts: lifecycle messages, coroutines and invokes.</summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        internal bool m_enabledState;

        internal override void Refresh()
        {
            if (m_destroyed || m_gameObject == null)
            {
                return;
            }
            if (!m_awoken && m_gameObject.IsLive)
            {
                m_awoken = true;
                EngineHost.Send(this, "Awake");
            }
            bool on = !m_destroyed && m_enabled && m_gameObject.IsLive;
            if (on && !m_enabledState)
            {
                m_enabledState = true;
                EngineHost.Send(this, "OnEnable");
            }
            else if (!on && m_enabledState)
            {
                m_enabledState = false;
                EngineHost.Send(this, "OnDisable");
            }
            if (!m_gameObject.IsLive)
            {
                EngineHost.StopCoroutines(this);
            }
        }

        internal override void OnDestroying()
        {
            if (m_enabledState)
            {
                m_enabledState = false;
                EngineHost.Send(this, "OnDisable");
            }
            if (m_awoken)
            {
                EngineHost.Send(this, "OnDestroy");
            }
            EngineHost.StopCoroutines(this);
            EngineHost.CancelInvokes(this, null);
        }

        /// <summary>Starts a coroutine: it runs now to its first yield, then once a frame.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!m_gameObject.IsLive)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine);
        }

        /// <summary>Calls the named method after time seconds (scaled time).</summary>
        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1);

        /// <summary>Calls the named method after time seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);

        /// <summary>Cancels the pending invokes of the named method.</summary>
        public void CancelInvoke(string methodName) => EngineHost.CancelInvokes(this, methodName);
    }

    /// <summary>An object in a scene: a transform, components, active flag, tag and layer.</summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true;
        internal SceneData m_scene;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        /// <summary>
        /// Makes an object in the scene being built, else in the active scene; with no scene loaded the
        /// object belongs to no scene and sleeps (an asset such as a prefab) until copied with Instantiate.
        /// Giving typeof(RectTransform) makes its transform a RectTransform.
        /// </summary>
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            t.m_gameObject = this;
            m_components.Add(t);
            m_scene = SceneManager.SceneForNewObject;
            EngineHost.s_objects.Add(this);
            foreach (Type type in components)
            {
                if (type != typeof(Transform) && type != typeof(RectTransform))
                {
                    AddComponent(type);
                }
            }
        }

        /// <summary>A bare copy of source's own values (no components yet), for Instantiate.</summary>
        internal GameObject(GameObject source, SceneData scene)
        {
            m_name = source.m_name;
            tag = source.tag;
            layer = source.layer;
            m_activeSelf = source.m_activeSelf;
            hideFlags = source.hideFlags;
            m_scene = scene;
            EngineHost.s_objects.Add(this);
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;

        /// <summary>True when this object and all its parents are active.</summary>
        public bool activeInHierarchy
        {
            get
            {
                Transform p = transform.m_parent;
                return m_activeSelf && (p == null || p.m_gameObject.activeInHierarchy);
            }
        }

        public Scene scene => new Scene(m_scene);

        /// <summary>Active in a loaded, built scene: the object runs.</summary>
        internal bool IsLive => !m_destroyed && m_scene != null && m_scene.m_ready && activeInHierarchy;

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>Activates or deactivates the object; its scripts get Awake/OnEnable or OnDisable.</summary>
        public void SetActive(bool value)
        {
            if (m_activeSelf != value)
            {
                m_activeSelf = value;
                RefreshTree();
            }
        }

        /// <summary>Brings every component of this object and its children up to date.</summary>
        internal void RefreshTree()
        {
            foreach (Component c in m_components.ToArray())
            {
                c.Refresh();
            }
            foreach (Transform child in transform.m_children.ToArray())
            {
                child.m_gameObject.RefreshTree();
            }
        }

        internal void SetScene(SceneData scene)
        {
            m_scene = scene;
            foreach (Transform child in transform.m_children)
            {
                child.m_gameObject.SetScene(scene);
            }
        }

        internal void OnParentChanged()
        {
            Transform p = transform.m_parent;
            if (p != null && p.m_gameObject.m_scene != m_scene)
            {
                SetScene(p.m_gameObject.m_scene);
            }
            RefreshTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>Adds a component; a script wakes at once when the object is active.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes<RequireComponent>(true))
            {
                if (!r.m_type.IsAbstract && GetComponent(r.m_type) == null)
                {
                    AddComponent(r.m_type);
                }
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            c.Refresh();
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            m_components.Add(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default;
        }

        internal Component GetComponent(Type type) => m_components.FirstOrDefault(c => type.IsInstanceOfType(c));

        public T[] GetComponents<T>() => m_components.OfType<T>().ToArray();

        /// <summary>The first T on this object or its children, depth first (active objects unless includeInactive).</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        /// <summary>Every T on this object and its children, depth first (active objects unless includeInactive).</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            List<T> found = new List<T>();
            CollectInChildren(found, includeInactive);
            return found.ToArray();
        }

        private void CollectInChildren<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
            {
                return;
            }
            found.AddRange(m_components.OfType<T>());
            foreach (Transform child in transform.m_children)
            {
                child.m_gameObject.CollectInChildren(found, includeInactive);
            }
        }

        /// <summary>The first T on this object or its parents, among active objects.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.m_parent)
            {
                if (t.m_gameObject.activeInHierarchy && t.m_gameObject.GetComponent<T>() is T found)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>The first active object with the tag, or null.</summary>
        public static GameObject FindGameObjectWithTag(string tag) => AllActive().FirstOrDefault(g => g.tag == tag);

        /// <summary>Every active object with the tag.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => AllActive().Where(g => g.tag == tag).ToArray();

        /// <summary>Invokes the named method (private too) on every enabled script of this object when it is active.</summary>
        internal void Dispatch(string methodName, params object[] args)
        {
            if (!IsLive)
            {
                return;
            }
            foreach (Component c in m_components.ToArray())
            {
                if (c is MonoBehaviour m && m.m_enabledState && !m.m_destroyed)
                {
                    EngineHost.Send(m, methodName, args);
                }
            }
        }

        /// <summary>Active objects of loaded scenes and of DontDestroyOnLoad.</summary>
        internal static IEnumerable<GameObject> AllActive() => EngineHost.s_objects.Where(g => g.IsLive).ToArray();
    }
}
