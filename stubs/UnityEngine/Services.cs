// Stand-in for the Unity engine (not served by any registry): time, input, resources, scenes,
// application, JSON, logging and immediate-mode GUI, plain and written for this project.
// Members marked "stand-in only" are not Unity's: through them the example plays the editor's and
// the keyboard's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    /// <summary>Frames last 1/64 s, a fraction that adds up without rounding; the fixed step is one frame long.</summary>
    public static class Time
    {
        private const double Frame = 1.0 / 64;
        private static double _time, _levelLoad;
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime => (float)Frame;
        public static float fixedDeltaTime => (float)Frame;
        public static float time => (float)_time;
        public static float timeSinceLevelLoad => (float)(_time - _levelLoad);
        internal static double timeAsDouble => _time;

        internal static void Advance()
        {
            deltaTime = (float)(Frame * timeScale);
            _time += Frame * timeScale;
        }

        internal static void LevelLoaded() => _levelLoad = _time;
        internal static void Reset() { _time = _levelLoad = 0; timeScale = 1; deltaTime = 0; }
    }

    /// <summary>
    /// Only these keys, numbered from zero; Unity's KeyCode has many more and numbers them
    /// otherwise, Space being 32.
    /// </summary>
    public enum KeyCode { None, Escape, Space, Return, LeftArrow, RightArrow, UpArrow, DownArrow }

    public static class Input
    {
        private static readonly HashSet<object> Held = new HashSet<object>();
        private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
        private static HashSet<object> _now = new HashSet<object>(), _before = new HashSet<object>();

        /// <summary>Stand-in only: the keyboard holds or lets go of a key.</summary>
        public static void SetKey(KeyCode key, bool held) => Set(key, held);
        /// <summary>Stand-in only: the keyboard holds or lets go of a virtual button ("Jump", "Fire1").</summary>
        public static void SetButton(string button, bool held) => Set(button, held);
        /// <summary>Stand-in only: the keyboard sets a virtual axis ("Horizontal", "Vertical").</summary>
        public static void SetAxis(string axis, float value) => Axes[axis] = value;

        private static void Set(object input, bool held)
        {
            if (held) Held.Add(input);
            else Held.Remove(input);
        }

        internal static void BeginFrame()
        {
            _before = _now;
            _now = new HashSet<object>(Held);
        }

        internal static void Reset()
        {
            Held.Clear(); Axes.Clear(); _now.Clear(); _before.Clear();
        }

        /// <summary>
        /// An axis never set reads 0 and an unset button reads false; Unity throws for axis or
        /// button names not set up in its input manager.
        /// </summary>
        public static float GetAxis(string axis) => Axes.TryGetValue(axis, out var v) ? v : 0;
        public static bool GetKey(KeyCode key) => _now.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _now.Contains(key) && !_before.Contains(key);
        public static bool GetButton(string button) => _now.Contains(button);
        public static bool GetButtonDown(string button) => _now.Contains(button) && !_before.Contains(button);
        public static bool GetButtonUp(string button) => !_now.Contains(button) && _before.Contains(button);
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: adds an asset under a Resources path, as the editor's Resources folders hold it.</summary>
        public static void Register(string path, Object asset) => Assets[path] = asset;

        public static T Load<T>(string path) where T : Object => As<T>(Assets.TryGetValue(path, out var a) ? a : null);

        public static T[] LoadAll<T>(string path) where T : Object =>
            Assets.Where(p => p.Key.StartsWith(path + "/")).Select(p => As<T>(p.Value)).Where(a => a != null).ToArray();

        /// <summary>
        /// Loads at once and is done on return; Unity's request finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest { asset = Load<T>(path), isDone = true };

        private static T As<T>(Object asset) where T : Object => asset as T ?? (asset as GameObject)?.GetComponent<T>();
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    namespace SceneManagement
    {
        public struct Scene
        {
            public string name { get; internal set; }
        }

        public static class SceneManager
        {
            private static readonly List<AsyncOperation> Loading = new List<AsyncOperation>();

            /// <summary>The load happens at the end of the frame.</summary>
            public static void LoadScene(string sceneName) => Engine.PendingScene = sceneName;

            public static AsyncOperation LoadSceneAsync(string sceneName)
            {
                LoadScene(sceneName);
                var op = new AsyncOperation();
                Loading.Add(op);
                return op;
            }

            internal static void Loaded()
            {
                Loading.ForEach(op => op.isDone = true);
                Loading.Clear();
            }

            public static Scene GetActiveScene() => new Scene { name = Engine.ActiveScene };
        }
    }

    public static class Application
    {
        /// <summary>Stand-in only: set by Quit; the example's loop ends on it.</summary>
        public static bool QuitRequested { get; internal set; }
        public static void Quit() => QuitRequested = true;

        /// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, or a FunnyMiner folder in the user's data.</summary>
        public static string persistentDataPath => Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FunnyMiner");
    }

    /// <summary>Public and [SerializeField] fields, as the engine serializes them; null arrays and classes are written empty.</summary>
    public static class JsonUtility
    {
        public static string ToJson(object obj, bool prettyPrint = false)
        {
            using var stream = new MemoryStream();
            using (var writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = prettyPrint }))
            {
                Write(writer, obj, obj.GetType());
            }
            return Encoding.UTF8.GetString(stream.ToArray());
        }

        public static T FromJson<T>(string json) => (T)Read(JsonNode.Parse(json), typeof(T));

        private static void Write(Utf8JsonWriter w, object value, Type type)
        {
            if (type == typeof(bool)) w.WriteBooleanValue((bool)value);
            else if (type == typeof(string)) w.WriteStringValue((string)value ?? "");
            else if (type.IsPrimitive || type.IsEnum) w.WriteNumberValue(Convert.ToDouble(value));
            else if (typeof(Object).IsAssignableFrom(type)) w.WriteNullValue();
            else if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                w.WriteStartArray();
                foreach (var item in (IEnumerable)value ?? Array.Empty<object>()) Write(w, item, element);
                w.WriteEndArray();
            }
            else
            {
                (value as ISerializationCallbackReceiver)?.OnBeforeSerialize();
                w.WriteStartObject();
                if (value != null)
                {
                    foreach (var f in Serialization.Fields(type))
                    {
                        w.WritePropertyName(f.Name);
                        Write(w, f.GetValue(value), f.FieldType);
                    }
                }
                w.WriteEndObject();
            }
        }

        private static object Read(JsonNode node, Type type)
        {
            if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type == typeof(string)) return node.GetValue<string>();
            if (type == typeof(bool)) return node.GetValue<bool>();
            if (type.IsEnum) return Enum.ToObject(type, node.GetValue<int>());
            if (type.IsPrimitive) return Convert.ChangeType(node.GetValue<double>(), type);
            if (typeof(Object).IsAssignableFrom(type)) return null;
            if (type.IsArray)
            {
                var items = node.AsArray();
                var array = Array.CreateInstance(type.GetElementType(), items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(Read(items[i], type.GetElementType()), i);
                return array;
            }
            var result = Activator.CreateInstance(type, true);
            if (result is IList list && type.IsGenericType)
            {
                foreach (var item in node.AsArray()) list.Add(Read(item, type.GetGenericArguments()[0]));
                return list;
            }
            var obj = node.AsObject();
            foreach (var f in Serialization.Fields(type))
            {
                if (obj.TryGetPropertyValue(f.Name, out var field)) f.SetValue(result, Read(field, f.FieldType));
            }
            (result as ISerializationCallbackReceiver)?.OnAfterDeserialize();
            return result;
        }
    }

    public static class Debug
    {
        /// <summary>Stand-in only: every line logged since the engine was reset.</summary>
        public static readonly List<string> Lines = new List<string>();

        public static void Log(object message) => Write(message?.ToString());
        public static void LogWarning(object message) => Write("Warning: " + message);
        public static void LogError(object message) => Write("Error: " + message);
        /// <summary>
        /// Draws nothing; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        private static void Write(string line)
        {
            Lines.Add(line);
            Console.WriteLine(line);
        }
    }

    public static class GUI
    {
        /// <summary>Stand-in only: the labels drawn in the last OnGUI pass.</summary>
        public static readonly List<string> Labels = new List<string>();
        public static Color color { get; set; } = Color.white;
        /// <summary>
        /// Label only records its text and Box does nothing; Unity draws both on screen.
        /// </summary>
        public static void Label(Rect position, string text) => Labels.Add(text);
        public static void Box(Rect position, string text) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720; Unity reports the real window size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        /// <summary>
        /// Both draw nothing, unlike Unity's Scene view gizmos.
        /// </summary>
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
    }
}
