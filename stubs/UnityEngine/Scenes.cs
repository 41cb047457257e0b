// Stand-in for the engine (UnityEngine.SceneManagement): the build list, scene loading and unloading
// and asynchronous operations, for running the game's scripts outside the engine.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>How a scene is loaded.</summary>
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    /// <summary>The engine's record of one loaded scene.</summary>
    internal sealed class SceneData
    {
        public string Name;
        public int BuildIndex;
        /// <summary>False while the scene is being built: its objects wait to wake until it is done.</summary>
        public bool m_ready;
    }

    /// <summary>A handle to a scene.</summary>
    public struct Scene
    {
        internal readonly SceneData m_data;

        internal Scene(SceneData data)
        {
            m_data = data;
        }

        public string name => m_data?.Name;

        /// <summary>The scene's objects that have no parent, in creation order.</summary>
        public GameObject[] GetRootGameObjects()
        {
            SceneData data = m_data;
            return EngineHost.s_objects.Where(g => g.m_scene == data && g.transform.parent == null).ToArray();
        }

        public static bool operator ==(Scene a, Scene b) => a.m_data == b.m_data;
        public static bool operator !=(Scene a, Scene b) => a.m_data != b.m_data;
        public override bool Equals(object other) => other is Scene s && s.m_data == m_data;
        public override int GetHashCode() => m_data?.GetHashCode() ?? 0;
    }

    /// <summary>Scene paths by build index.</summary>
    public static class SceneUtility
    {
        /// <summary>"Assets/_Scenes/NAME.unity" for the registered scene at that index, or "" when there is none.</summary>
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            return buildIndex >= 0 && buildIndex < SceneManager.s_build.Count ? "Assets/_Scenes/" + SceneManager.s_build[buildIndex].name + ".unity" : "";
        }
    }

    /// <summary>Loads and unloads scenes of the build list.</summary>
    public static class SceneManager
    {
        internal static readonly List<(string name, Action build)> s_build = new List<(string, Action)>();
        private static readonly List<SceneData> s_loaded = new List<SceneData>();
        private static readonly List<AsyncOperation> s_operations = new List<AsyncOperation>();
        private static SceneData s_active;
        private static SceneData s_building;
        private static SceneData s_dontDestroy;

        /// <summary>
        /// Stand-in only: adds a scene to the build list (in order). `build` makes its root objects when
        /// the scene loads; objects made meanwhile belong to it and wake when it is done.
        /// </summary>
        public static void RegisterScene(string name, Action build)
        {
            s_build.Add((name, build));
        }

        public static int sceneCount => s_loaded.Count;
        public static int sceneCountInBuildSettings => s_build.Count;

        public static Scene GetSceneAt(int index) => new Scene(s_loaded[index]);

        /// <summary>The scene new objects go to: the first loaded, unless changed.</summary>
        public static Scene GetActiveScene() => new Scene(s_active);

        internal static SceneData SceneForNewObject => s_building ?? s_active;

        internal static SceneData DontDestroyScene => s_dontDestroy ??= new SceneData { Name = "DontDestroyOnLoad", BuildIndex = -1, m_ready = true };

        /// <summary>Loads a scene at once (Single mode first unloads the others).</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            int sceneBuildIndex = IndexOf(sceneName);
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_build.Count)
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Load(sceneBuildIndex, mode);
        }

        /// <summary>Starts loading a scene; it is done over the next frames (progress stays 0.9 while allowSceneActivation is false).</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (sceneBuildIndex < 0 || sceneBuildIndex >= s_build.Count)
            {
                Debug.LogError($"Scene with build index {sceneBuildIndex} couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            AsyncOperation op = new AsyncOperation { m_buildIndex = sceneBuildIndex, m_mode = mode };
            s_operations.Add(op);
            return op;
        }

        /// <summary>Starts unloading the loaded scene with that build index; null when there is none or it is the last one.</summary>
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex)
        {
            SceneData scene = s_loaded.FirstOrDefault(s => s.BuildIndex == sceneBuildIndex);
            if (scene == null || s_loaded.Count == 1)
            {
                Debug.LogError(scene == null ? "Scene to unload is invalid" : "Unloading the last loaded scene is not supported.");
                return null;
            }
            AsyncOperation op = new AsyncOperation { m_unload = scene };
            s_operations.Add(op);
            return op;
        }

        private static int IndexOf(string name) => s_build.FindIndex(b => b.name == name);

        /// <summary>Advances the pending operations in order, once a frame: first to 0.9, then done.</summary>
        internal static void StepOperations()
        {
            while (s_operations.Count > 0)
            {
                AsyncOperation op = s_operations[0];
                if (op.m_unload != null)
                {
                    s_operations.RemoveAt(0);
                    Unload(op.m_unload);
                    op.Finish();
                    continue;
                }
                if (op.progress < 0.9f)
                {
                    op.progress = 0.9f;
                    return;
                }
                if (!op.allowSceneActivation)
                {
                    return;
                }
                s_operations.RemoveAt(0);
                Load(op.m_buildIndex, op.m_mode);
                op.Finish();
            }
        }

        private static void Load(int index, LoadSceneMode mode)
        {
            EngineHost.EnsureContext();
            if (mode == LoadSceneMode.Single)
            {
                foreach (SceneData loaded in s_loaded.ToArray())
                {
                    Unload(loaded);
                }
            }
            SceneData scene = new SceneData { Name = s_build[index].name, BuildIndex = index };
            s_loaded.Add(scene);
            s_active ??= scene;
            SceneData outer = s_building;
            s_building = scene;
            try
            {
                s_build[index].build?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_building = outer;
            }
            scene.m_ready = true;
            GameObject[] objects = EngineHost.s_objects.Where(g => g.m_scene == scene).ToArray();
            foreach (MonoBehaviour m in objects.SelectMany(g => g.m_components).OfType<MonoBehaviour>()
                .OrderBy(m => EngineHost.ExecutionOrder(m.GetType())).ToArray())
            {
                m.Refresh();
            }
        }

        private static void Unload(SceneData scene)
        {
            s_loaded.Remove(scene);
            foreach (GameObject root in new Scene(scene).GetRootGameObjects())
            {
                EngineHost.DestroyNow(root);
            }
            if (s_active == scene)
            {
                s_active = s_loaded.FirstOrDefault();
            }
        }

        internal static void Reset()
        {
            s_build.Clear();
            s_loaded.Clear();
            s_operations.Clear();
            s_active = null;
            s_building = null;
            s_dontDestroy = null;
        }
    }
}

namespace UnityEngine
{
    using UnityEngine.SceneManagement;

    /// <summary>A scene load or unload in progress.</summary>
    public class AsyncOperation
    {
        internal int m_buildIndex;
        internal LoadSceneMode m_mode;
        internal SceneData m_unload;

        /// <summary>0 at first, 0.9 once loaded but not activated, 1 when done.</summary>
        public float progress { get; internal set; }

        internal bool isDone { get; private set; }

        /// <summary>While false, a load holds at progress 0.9 (and the operations after it wait).</summary>
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1;
            isDone = true;
        }
    }
}
