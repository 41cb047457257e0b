// Stand-in for the engine (UnityEngine): the frame loop, time, the engine's SynchronizationContext,
// messages by name, Destroy and Instantiate, for running the game's scripts outside the engine.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>
    /// Stand-in only: what the engine itself would do. The host calls RunFrame once a frame; tests call
    /// Reset to start afresh. Objects made before any scene is loaded belong to no scene and sleep (as
    /// prefabs do) until copied with Instantiate, moved with DontDestroyOnLoad or parented into a scene.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        private static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        private static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
        private static readonly List<(Object obj, double time)> s_destroyQueue = new List<(Object, double)>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();
        private static EngineSynchronizationContext s_context = new EngineSynchronizationContext();
        private static double s_fixedAccumulator;

        private sealed class InvokeEntry
        {
            public MonoBehaviour Owner;
            public string Method;
            public double Time;
            public float Rate;
        }

        /// <summary>Set by Application.Quit: the host should stop running frames.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>
        /// Runs one frame of the given length in seconds: scene operations, fixed steps (FixedUpdate,
        /// physics), Start, navigation, Update, coroutines, invokes, LateUpdate, rendering, posted async
        /// work, then the Destroy queue. The calling thread gets the engine's SynchronizationContext.
        /// </summary>
        public static void RunFrame(float deltaTime)
        {
            EnsureContext();
            s_context.m_thread = Thread.CurrentThread;
            Time.s_frameCount++;
            Time.s_deltaTime = deltaTime * Time.timeScale;
            Time.s_time += Time.s_deltaTime;
            Input.BeginFrame();

            SceneManager.StepOperations();
            RunStarts();
            s_fixedAccumulator += Time.s_deltaTime;
            while (s_fixedAccumulator >= Time.fixedDeltaTime - 1e-6)
            {
                s_fixedAccumulator -= Time.fixedDeltaTime;
                Time.s_inFixedStep = true;
                SendAll("FixedUpdate");
                Physics.Simulate();
                Time.s_inFixedStep = false;
            }
            RunStarts();
            UnityEngine.AI.NavMeshAgent.StepAll(Time.s_deltaTime);
            SendAll("Update");
            StepCoroutines();
            StepInvokes();
            SendAll("LateUpdate");
            Camera.RenderAll();
            s_context.RunPosted();
            // Queued destroys take effect here only after Camera.RenderAll and the posted async
            // work of the frame, whereas Unity carries out delayed destruction after the Update
            // loop but before rendering.
            ProcessDestroyQueue();
            Input.EndFrame();
        }

        /// <summary>Gives the calling thread the engine's SynchronizationContext (scripts run with it, as in the engine).</summary>
        internal static void EnsureContext()
        {
            if (SynchronizationContext.Current != s_context)
            {
                SynchronizationContext.SetSynchronizationContext(s_context);
            }
        }

        /// <summary>Forgets every object, scene, bundle, input value, invoke, coroutine and time (for tests).</summary>
        public static void Reset()
        {
            foreach (GameObject g in s_objects)
            {
                g.m_destroyed = true;
                foreach (Component c in g.m_components)
                {
                    c.m_destroyed = true;
                }
            }
            s_objects.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_destroyQueue.Clear();
            s_context = new EngineSynchronizationContext();
            s_fixedAccumulator = 0;
            QuitRequested = false;
            Time.Reset();
            Input.Reset();
            SceneManager.Reset();
            AssetBundle.Reset();
            Application.targetFrameRate = -1;
        }

        private static IEnumerable<MonoBehaviour> LiveScripts()
        {
            var scripts = GameObject.AllActive().SelectMany(g => g.m_components).OfType<MonoBehaviour>().Where(m => m.m_enabledState);
            return scripts.OrderBy(m => ExecutionOrder(m.GetType())).ToArray();
        }

        private static readonly Dictionary<Type, int> s_order = new Dictionary<Type, int>();

        internal static int ExecutionOrder(Type type)
        {
            if (!s_order.TryGetValue(type, out int order))
            {
                order = type.GetCustomAttribute<DefaultExecutionOrder>(true)?.order ?? 0;
                s_order[type] = order;
            }
            return order;
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour m in LiveScripts())
            {
                if (!m.m_started && m.m_enabledState && !m.m_destroyed)
                {
                    m.m_started = true;
                    Send(m, "Start");
                }
            }
        }

        private static void SendAll(string message)
        {
            foreach (MonoBehaviour m in LiveScripts())
            {
                if (m.m_started && m.m_enabledState && !m.m_destroyed)
                {
                    Send(m, message);
                }
            }
        }

        /// <summary>
        /// Calls a message by name on a script (private too, base classes searched); a method returning
        /// IEnumerator is started as a coroutine. Exceptions are logged, as the engine does.
        /// </summary>
        internal static void Send(MonoBehaviour target, string message, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), message);
            if (method == null)
            {
                return;
            }
            EnsureContext();
            try
            {
                object[] callArgs = method.GetParameters().Length == 0 ? null : args;
                object result = method.Invoke(target, callArgs);
                if (result is IEnumerator routine && target.m_gameObject.IsLive)
                {
                    StartCoroutine(target, routine);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            if (s_methods.TryGetValue((type, name), out MethodInfo found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition);
                if (found != null)
                {
                    break;
                }
            }
            s_methods[(type, name)] = found;
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            s_coroutines.Add(c);
            c.Step();
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines)
            {
                if (c.m_owner == (object)owner)
                {
                    c.m_done = true;
                }
            }
        }

        private static void StepCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_lastStepFrame == Time.frameCount)
                {
                    continue;
                }
                if (c.m_owner.m_destroyed || !c.m_owner.m_gameObject.IsLive)
                {
                    c.m_done = true;
                    continue;
                }
                if (Time.s_time >= c.m_resumeAt)
                {
                    c.Step();
                }
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate)
        {
            s_invokes.Add(new InvokeEntry { Owner = owner, Method = method, Time = Time.s_time + time, Rate = rate });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            s_invokes.RemoveAll(i => i.Owner == (object)owner && (method == null || i.Method == method));
        }

        private static void StepInvokes()
        {
            foreach (InvokeEntry entry in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(entry) || Time.s_time < entry.Time)
                {
                    continue;
                }
                if (entry.Rate > 0)
                {
                    entry.Time += entry.Rate;
                }
                else
                {
                    s_invokes.Remove(entry);
                }
                if (!entry.Owner.m_destroyed)
                {
                    Send(entry.Owner, entry.Method);
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            s_destroyQueue.Add((obj, Time.s_time + delay));
        }

        private static void ProcessDestroyQueue()
        {
            while (true)
            {
                var due = s_destroyQueue.FirstOrDefault(d => d.time <= Time.s_time);
                if (due.obj is null)
                {
                    return;
                }
                s_destroyQueue.Remove(due);
                DestroyNow(due.obj);
            }
        }

        /// <summary>Destroys at once: OnDisable then OnDestroy on every script of the object and its children.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_destroyed)
            {
                return;
            }
            if (obj is GameObject go)
            {
                List<GameObject> tree = new List<GameObject>();
                Collect(go, tree);
                foreach (GameObject g in tree)
                {
                    foreach (Component c in g.m_components.ToArray())
                    {
                        c.OnDestroying();
                    }
                }
                go.transform.m_parent?.m_children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components)
                    {
                        c.m_destroyed = true;
                    }
                    s_objects.Remove(g);
                }
            }
            else if (obj is Component component)
            {
                if (component is Transform)
                {
                    Debug.LogError("Destroying the transform component is not permitted.");
                    return;
                }
                component.OnDestroying();
                component.m_destroyed = true;
                component.m_gameObject.m_components.Remove(component);
            }
            else
            {
                obj.m_destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> tree)
        {
            tree.Add(go);
            foreach (Transform child in go.transform.m_children)
            {
                Collect(child.m_gameObject, tree);
            }
        }

        /// <summary>
        /// Instantiate: copies a game object tree (or a component's tree, returning the copy's component)
        /// with a shallow copy of each component's fields, references inside the tree pointing to the copies.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject sourceRoot = original is Component oc ? oc.gameObject : original as GameObject;
            if (sourceRoot == null)
            {
                Object copy = original.CloneShallow();
                copy.m_name = original.m_name + "(Clone)";
                copy.m_destroyed = false;
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyTree(sourceRoot, map, SceneManager.SceneForNewObject);
            root.m_name = sourceRoot.m_name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component from)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.transform.position = position ?? sourceRoot.transform.position;
            root.transform.rotation = rotation ?? sourceRoot.transform.rotation;
            List<GameObject> tree = new List<GameObject>();
            Collect(root, tree);
            foreach (MonoBehaviour m in tree.SelectMany(g => g.m_components).OfType<MonoBehaviour>().OrderBy(m => ExecutionOrder(m.GetType())).ToArray())
            {
                m.Refresh();
            }
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, SceneData scene)
        {
            GameObject copy = new GameObject(source, scene);
            map[source] = copy;
            foreach (Component c in source.m_components)
            {
                map[c] = copy.AddComponentSilently(c.GetType());
            }
            foreach (Transform child in source.transform.m_children)
            {
                GameObject childCopy = CopyTree(child.m_gameObject, map, scene);
                childCopy.transform.m_parent = copy.transform;
                copy.transform.m_children.Add(childCopy.transform);
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour))
                {
                    continue;
                }
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly && t == typeof(Transform) || typeof(Delegate).IsAssignableFrom(f.FieldType)
                        || t == typeof(Transform) && f.Name == nameof(Transform.m_parent))
                    {
                        continue;
                    }
                    // This stub copies every instance field, private unserialized ones included,
                    // and shares objects of plain serializable classes between original and copy
                    // because Remap returns them unchanged; Unity's Instantiate copies only
                    // serialized fields and gives the copy its own instances of serialized plain
                    // classes.
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
            }
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o)
            {
                return map.TryGetValue(o, out Object copy) ? copy : value;
            }
            if (value is Array array)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(Remap(copy.GetValue(i), map), i);
                }
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }

        /// <summary>
        /// The engine's SynchronizationContext: work posted from any thread runs inside the next frame on
        /// the thread that runs frames, so async methods resume between the engine's calls, never beside them.
        /// </summary>
        private sealed class EngineSynchronizationContext : SynchronizationContext
        {
            private readonly ConcurrentQueue<(SendOrPostCallback callback, object state, ManualResetEventSlim done)> m_queue =
                new ConcurrentQueue<(SendOrPostCallback, object, ManualResetEventSlim)>();
            internal Thread m_thread;

            public override void Post(SendOrPostCallback d, object state) => m_queue.Enqueue((d, state, null));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == m_thread)
                {
                    d(state);
                    return;
                }
                using ManualResetEventSlim done = new ManualResetEventSlim();
                m_queue.Enqueue((d, state, done));
                done.Wait();
            }

            public override SynchronizationContext CreateCopy() => this;

            /// <summary>Runs the work queued before this call; work posted meanwhile waits for the next frame.</summary>
            internal void RunPosted()
            {
                int count = m_queue.Count;
                for (int i = 0; i < count && m_queue.TryDequeue(out var work); i++)
                {
                    try
                    {
                        work.callback(work.state);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                    finally
                    {
                        work.done?.Set();
                    }
                }
            }
        }
    }

    /// <summary>Frame time (scaled by timeScale).</summary>
    public static class Time
    {
        internal static double s_time;
        internal static float s_deltaTime;
        internal static int s_frameCount;
        internal static bool s_inFixedStep;

        /// <summary>Scaled seconds since the start.</summary>
        public static float time => (float)s_time;

        /// <summary>Scaled length of this frame (fixedDeltaTime inside FixedUpdate).</summary>
        public static float deltaTime => s_inFixedStep ? fixedDeltaTime : s_deltaTime;

        /// <summary>0 stops scaled time, fixed steps, WaitForSeconds and invokes.</summary>
        public static float timeScale { get; set; } = 1;

        /// <summary>
        /// Fixed at 0.02 seconds and read-only in this stub; in Unity 0.02 is only the default and
        /// the property can be set.
        /// </summary>
        public static float fixedDeltaTime => 0.02f;

        /// <summary>
        /// Internal in this stub, while Unity's Time.frameCount is public to scripts.
        /// </summary>
        internal static int frameCount => s_frameCount;

        internal static void Reset()
        {
            s_time = 0;
            s_deltaTime = 0;
            s_frameCount = 0;
            s_inFixedStep = false;
            timeScale = 1;
        }
    }
}
