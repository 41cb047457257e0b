// Stand-in for the engine (UnityEngine): Input, Application, Debug, JsonUtility, AssetBundle and the
// script attributes, for running the game's scripts outside the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>Keyboard keys (the engine's numbers).</summary>
    public enum KeyCode
    {
        Space = 32,
        T = 116
    }

    /// <summary>Input read from the values the host sets.</summary>
    public static class Input
    {
        private static readonly Dictionary<string, float> s_axes = new Dictionary<string, float>();
        private static HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        private static HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        /// <summary>Stand-in only: sets an axis value; it holds until set again.</summary>
        public static void SetAxis(string name, float value)
        {
            lock (s_axes)
            {
                s_axes[name] = value;
            }
        }

        /// <summary>Stand-in only: the key reads as pressed down during the next frame only.</summary>
        public static void PressKey(KeyCode key)
        {
            lock (s_axes)
            {
                s_pressed.Add(key);
            }
        }

        public static float GetAxis(string axisName)
        {
            lock (s_axes)
            {
                return s_axes.TryGetValue(axisName, out float v) ? v : 0;
            }
        }

        public static float GetAxisRaw(string axisName) => GetAxis(axisName);

        /// <summary>True during the frame after the key was pressed.</summary>
        public static bool GetKeyDown(KeyCode key) => s_down.Contains(key);

        internal static void BeginFrame()
        {
            lock (s_axes)
            {
                s_down = s_pressed;
                s_pressed = new HashSet<KeyCode>();
            }
        }

        internal static void EndFrame()
        {
            s_down = new HashSet<KeyCode>();
        }

        internal static void Reset()
        {
            lock (s_axes)
            {
                s_axes.Clear();
                s_pressed = new HashSet<KeyCode>();
                s_down = new HashSet<KeyCode>();
            }
        }
    }

    /// <summary>The running program.</summary>
    public static class Application
    {
        /// <summary>StreamingAssets beside the program.</summary>
        public static string streamingAssetsPath => Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

        /// <summary>HorrorGame under the user's local data folder (read each time; created).</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "HorrorGame");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Held only; the host runs frames at its own pace.</summary>
        public static int targetFrameRate { get; set; } = -1;

        /// <summary>Asks the host to stop (EngineHost.QuitRequested).</summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
        }
    }

    /// <summary>Logging: one line each, to standard output (errors to standard error).</summary>
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(Text(message));

        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));

        public static void LogError(object message) => Console.Error.WriteLine(Text(message));

        public static void LogErrorFormat(string format, params object[] args) => LogError(string.Format(format, args));

        /// <summary>The exception's type, message and the place it was thrown, on one line.</summary>
        internal static void LogException(Exception exception)
        {
            string where = exception.StackTrace?.Split('\n').FirstOrDefault()?.Trim();
            Console.Error.WriteLine($"{exception.GetType().FullName}: {exception.Message} {where}");
        }

        /// <summary>Draws nothing here.</summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color)
        {
        }

        private static string Text(object message) => message?.ToString() ?? "Null";
    }

    /// <summary>JSON of public and [SerializeField] fields (lists, arrays, nested classes, enums as numbers).</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            return obj == null ? "" : Write(obj, obj.GetType()).ToJsonString();
        }

        public static T FromJson<T>(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return default;
            }
            return (T)Read(JsonNode.Parse(json), typeof(T));
        }

        private static IEnumerable<FieldInfo> Fields(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                fields.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute))));
            }
            return fields;
        }

        private static JsonNode Write(object value, Type type)
        {
            if (value == null)
            {
                return type == typeof(string) ? JsonValue.Create("") : null;
            }
            switch (value)
            {
                case string s: return JsonValue.Create(s);
                case bool b: return JsonValue.Create(b);
                case float f: return JsonValue.Create(f);
                case double d: return JsonValue.Create(d);
                case Enum e: return JsonValue.Create(Convert.ToInt64(e, CultureInfo.InvariantCulture));
            }
            if (type.IsPrimitive)
            {
                return JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            if (value is IList list)
            {
                Type element = ElementType(type);
                JsonArray array = new JsonArray();
                foreach (object item in list)
                {
                    array.Add(Write(item, element));
                }
                return array;
            }
            JsonObject obj = new JsonObject();
            foreach (FieldInfo f in Fields(type))
            {
                obj[f.Name] = Write(f.GetValue(value), f.FieldType);
            }
            return obj;
        }

        private static Type ElementType(Type type) => type.IsArray ? type.GetElementType() : type.GetGenericArguments().FirstOrDefault() ?? typeof(object);

        private static object Read(JsonNode node, Type type)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return node.GetValue<string>();
            }
            if (type == typeof(bool))
            {
                return node.GetValue<bool>();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, node.GetValue<long>());
            }
            if (type.IsPrimitive)
            {
                return Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
            }
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                Type element = ElementType(type);
                JsonArray array = node.AsArray();
                IList items = type.IsArray ? Array.CreateInstance(element, array.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < array.Count; i++)
                {
                    object item = Read(array[i], element);
                    if (type.IsArray)
                    {
                        items[i] = item;
                    }
                    else
                    {
                        items.Add(item);
                    }
                }
                return items;
            }
            object result = Activator.CreateInstance(type, true);
            JsonObject obj = node.AsObject();
            foreach (FieldInfo f in Fields(type))
            {
                if (obj.TryGetPropertyValue(f.Name, out JsonNode child))
                {
                    f.SetValue(result, Read(child, f.FieldType));
                }
            }
            return result;
        }
    }

    /// <summary>A bundle of assets (prefabs) that the host registered under a file name.</summary>
    public class AssetBundle : Object
    {
        private static readonly Dictionary<string, AssetBundle> s_bundles = new Dictionary<string, AssetBundle>();
        private Object[] m_assets;

        /// <summary>
        /// Stand-in only: registers a bundle under a file name. Game objects given here become assets:
        /// they leave their scene and sleep (their copies from Instantiate run).
        /// </summary>
        public static void Register(string fileName, params Object[] assets)
        {
            foreach (GameObject go in assets.OfType<GameObject>())
            {
                go.SetScene(null);
                go.RefreshTree();
            }
            s_bundles[fileName] = new AssetBundle { m_name = fileName, m_assets = assets };
        }

        /// <summary>The bundle registered under the path's file name (either slash separates folders), or null.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string fileName = path.Substring(path.LastIndexOfAny(new[] { '/', '\\' }) + 1);
            if (s_bundles.TryGetValue(fileName, out AssetBundle bundle))
            {
                return bundle;
            }
            Debug.LogError($"Unable to open archive file: {path}");
            return null;
        }

        /// <summary>The asset with that name, or null.</summary>
        public Object LoadAsset(string name) => m_assets.FirstOrDefault(a => a != null && a.name == name);

        internal static void Reset()
        {
            s_bundles.Clear();
        }
    }

    /// <summary>Serializes a private field (JsonUtility writes it too).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    /// <summary>Hides a field in the inspector (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    /// <summary>Limits a value in the inspector (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }

    /// <summary>An inspector tooltip (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    /// <summary>Runs a script in the editor (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    /// <summary>Lets an image effect show in the scene view (no effect here).</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ImageEffectAllowedInSceneView : Attribute
    {
    }

    /// <summary>AddComponent first adds the required (non-abstract) component when it is missing.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type m_type;

        public RequireComponent(Type requiredComponent)
        {
            m_type = requiredComponent;
        }
    }

    /// <summary>Orders a script's messages before (negative) or after others.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DefaultExecutionOrder : Attribute
    {
        public DefaultExecutionOrder(int order)
        {
            this.order = order;
        }

        public int order { get; }
    }
}
