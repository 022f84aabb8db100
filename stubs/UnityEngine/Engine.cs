// Stand-in for the Unity engine (not served by any registry): the player loop. Engine is the
// stand-in's own entry point, not part of Unity: the example and the tests run frames through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        private static readonly List<GameObject> Prefabs = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        private static readonly List<MonoBehaviour> PendingStart = new List<MonoBehaviour>();
        private static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> MessageCache = new Dictionary<(Type, string), MethodInfo>();
        private static int _building;
        private static double _fixedAccumulator;

        /// <summary>Errors thrown by the game's scripts; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        internal static string PendingScene;
        internal static string ActiveScene = "";
        public static int FrameCount { get; private set; }

        /// <summary>Forgets every object, scene, asset, input and time, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in Objects.Concat(Prefabs))
            {
                go._destroyed = true;
                go._components.ForEach(c => c._destroyed = true);
            }
            Objects.Clear(); Prefabs.Clear(); PendingDestroy.Clear(); Coroutines.Clear(); PendingStart.Clear(); Scenes.Clear();
            Errors.Clear(); Physics2D.Reset(); Resources.Assets.Clear(); Input.Reset(); Time.Reset(); Debug.Lines.Clear();
            Random.Source = new System.Random(1);
            PendingScene = null; ActiveScene = ""; FrameCount = 0; _fixedAccumulator = 0; Application.QuitRequested = false;
        }

        /// <summary>Registers the builder that makes a scene's objects when it is loaded.</summary>
        public static void RegisterScene(string name, Action builder) => Scenes[name] = builder;
        internal static int SceneIndex(string name) => Scenes.Keys.ToList().IndexOf(name);

        /// <summary>Makes the object a prefab asset: it gets no messages, survives scene loads, and its clones are live.</summary>
        public static GameObject Prefab(GameObject go)
        {
            go._prefab = true;
            Objects.Remove(go);
            Prefabs.Add(go);
            return go;
        }

        /// <summary>Holds Awake and OnEnable back while the action builds objects, as a scene's objects are all set up before the engine wakes them.</summary>
        public static void Build(Action build)
        {
            _building++;
            var before = new HashSet<GameObject>(Objects);
            try { build(); }
            finally { _building--; }
            foreach (var go in Objects.Where(g => !before.Contains(g)).ToList()) Activate(go);
        }

        /// <summary>Runs a component's [ContextMenu] item as the editor would; false when it has no such item.</summary>
        public static bool InvokeContextMenu(Component target, string item)
        {
            var method = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(m => m.GetCustomAttribute<ContextMenu>()?.menuItem == item);
            method?.Invoke(target, null);
            return method != null;
        }

        internal static IEnumerable<GameObject> LiveObjects() => Objects.Where(g => !g._destroyed && !g.IsPrefab && g.activeInHierarchy).ToList();

        private static IEnumerable<MonoBehaviour> LiveBehaviours() =>
            LiveObjects().SelectMany(g => g._components).OfType<MonoBehaviour>().Where(b => b._onEnabled).ToList();

        /// <summary>One frame: fixed steps and physics, Update, coroutines, LateUpdate, OnGUI, end of frame, a scene load, destroys.</summary>
        public static void Frame()
        {
            FrameCount++;
            Input.BeginFrame();
            Time.Advance();
            RunStarts();
            _fixedAccumulator += Time.deltaTime;
            while (_fixedAccumulator >= Time.fixedDeltaTime && Time.timeScale > 0)
            {
                _fixedAccumulator -= Time.fixedDeltaTime;
                foreach (var b in LiveBehaviours()) Send(b, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
            }
            foreach (var b in LiveBehaviours()) Send(b, "Update");
            RunCoroutines(false);
            foreach (var b in LiveBehaviours()) Send(b, "LateUpdate");
            GUI.Labels.Clear();
            // Each live script's OnGUI runs once a frame here; Unity calls it at least twice a
            // frame, for the layout event and for repaint, and again for input events.
            foreach (var b in LiveBehaviours()) Send(b, "OnGUI");
            RunCoroutines(true);
            if (PendingScene != null) LoadPendingScene();
            foreach (var o in PendingDestroy.ToList()) DestroyNow(o);
            PendingDestroy.Clear();
        }

        private static void RunStarts()
        {
            while (PendingStart.Count > 0)
            {
                var list = PendingStart.ToList();
                PendingStart.Clear();
                foreach (var b in list.Where(b => b != null && b._onEnabled)) Send(b, "Start");
            }
        }

        private static void LoadPendingScene()
        {
            var name = PendingScene;
            PendingScene = null;
            RunStarts();
            foreach (var go in Objects.Where(g => g.transform.parent == null && !g._kept && !g._prefab).ToList()) DestroyNow(go);
            ActiveScene = name;
            Time.LevelLoaded();
            if (Scenes.TryGetValue(name, out var builder)) Build(builder);
            else Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered");
            SceneManagement.SceneManager.Loaded();
            foreach (var b in LiveBehaviours()) Send(b, "OnLevelWasLoaded", SceneIndex(name));
        }

        internal static void Activate(GameObject go)
        {
            if (_building > 0 || go.IsPrefab || go._destroyed || !go.activeInHierarchy) return;
            foreach (var t in go.transform.Walk().Where(t => t.gameObject.activeInHierarchy).ToList())
            {
                foreach (var b in t.gameObject._components.OfType<MonoBehaviour>().ToList())
                {
                    if (b._destroyed) continue;
                    if (!b._awoken)
                    {
                        b._awoken = true;
                        Send(b, "Awake");
                    }
                    if (b.enabled && !b._onEnabled && !b._destroyed && b.gameObject.activeInHierarchy) SetEnabled(b, true);
                }
            }
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var b in go.transform.Walk().SelectMany(t => t.gameObject._components).OfType<MonoBehaviour>().Where(b => b._onEnabled).ToList())
            {
                SetEnabled(b, false);
                foreach (var c in Coroutines.Where(c => c.Owner == b)) c.Done = true;
            }
        }

        internal static void SetEnabled(MonoBehaviour b, bool on)
        {
            if (b._onEnabled == on) return;
            b._onEnabled = on;
            Send(b, on ? "OnEnable" : "OnDisable");
            if (on && !b._startQueued)
            {
                b._startQueued = true;
                PendingStart.Add(b);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj._destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform._children.ToList()) DestroyNow(child.gameObject);
                if (go.activeInHierarchy) Deactivate(go);
                foreach (var c in go._components.ToList()) DestroyComponent(c);
                go._destroyed = true;
                go.transform.parent?._children.Remove(go.transform);
                Objects.Remove(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b._onEnabled) SetEnabled(b, false);
                DestroyComponent(c);
                c.gameObject._components.Remove(c);
            }
            else if (!(obj is Component)) obj._destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour b)
            {
                foreach (var r in Coroutines.Where(r => r.Owner == b)) r.Done = true;
                if (b._awoken) Send(b, "OnDestroy");
            }
            if (c is Collider2D col) Physics2D.Colliders.Remove(col);
            c._destroyed = true;
        }

        internal static MethodInfo FindMessage(Type type, string name, int maxArgs)
        {
            if (MessageCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= maxArgs);
            }
            return MessageCache[(type, name)] = found;
        }

        /// <summary>Calls a message by name on a script, private or not, the most derived declaration.</summary>
        internal static void Send(MonoBehaviour b, string message, params object[] args)
        {
            if (b._destroyed) return;
            var m = FindMessage(b.GetType(), message, args.Length);
            if (m == null) return;
            try
            {
                var result = m.Invoke(b, args.Take(m.GetParameters().Length).ToArray());
                if (result is IEnumerator routine) StartCoroutine(b, routine, message);
            }
            catch (TargetInvocationException e)
            {
                Errors.Add(e.InnerException);
                Debug.LogError(e.InnerException.ToString());
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { Owner = owner, MethodName = methodName, StartFrame = FrameCount };
            c.Stack.Push(routine);
            Coroutines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            while (!c.Done)
            {
                var top = c.Stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Errors.Add(e);
                    Debug.LogError(e.ToString());
                    c.Done = true;
                    return;
                }
                if (!moved)
                {
                    c.Stack.Pop();
                    if (c.Stack.Count == 0) c.Done = true;
                    continue;
                }
                if (top.Current is IEnumerator nested)
                {
                    c.Stack.Push(nested);
                    continue;
                }
                c.Waiting = top.Current;
                c.StartFrame = FrameCount;
                c.WaitStart = Time.timeAsDouble;
                return;
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (c.Done || c.Owner._destroyed || (c.Waiting is WaitForEndOfFrame) != endOfFrame) continue;
                var ready = c.Waiting switch
                {
                    WaitForSeconds w => Time.timeAsDouble > c.WaitStart + w.Seconds,
                    Coroutine other => other.Done,
                    AsyncOperation op => op.isDone,
                    WaitForEndOfFrame _ => true,
                    _ => c.StartFrame < FrameCount,
                };
                if (ready) Step(c);
            }
            Coroutines.RemoveAll(c => c.Done);
        }
    }

    /// <summary>Copies objects and hierarchies as Instantiate does.</summary>
    internal static class Cloner
    {
        public static T Clone<T>(T original, Vector3? position, Quaternion? rotation, Transform parent, bool worldSpace) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = null;
            Engine.Build(() =>
            {
                copy = CloneTree(source, map);
                foreach (var pair in map.ToList())
                {
                    if (pair.Key is Component from && !(from is Transform)) Serialization.CopyFields(from, pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                if (parent != null) copy.transform.SetParent(parent, worldSpace);
                if (position.HasValue)
                {
                    copy.transform.position = position.Value;
                    copy.transform.rotation = rotation.Value;
                }
            });
            return original is GameObject ? copy as T : (T)map[original];
        }

        private static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { layer = source.layer, tag = source.tag };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source._components.Where(c => !(c is Transform))) map[c] = go.AddComponent(c.GetType());
            foreach (var child in source.transform._children) CloneTree(child.gameObject, map).transform.SetParent(go.transform, false);
            go.SetActive(source.activeSelf);
            return go;
        }
    }

    /// <summary>Which fields the engine serializes, and copies of them.</summary>
    internal static class Serialization
    {
        public static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerializable(f.FieldType)) yield return f;
                }
            }
        }

        public static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t == typeof(string) || t.IsEnum || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
            // Jagged arrays pass here because the check recurses into the element type, so an
            // int[][] or a List<int[]> field counts as serialized and is copied; Unity does not
            // serialize nested arrays or lists.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            return t.IsValueType || t.IsDefined(typeof(SerializableAttribute), false) || t.BaseType != null && IsSerializable(t.BaseType);
        }

        public static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        private static object Copy(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                // A null field stays null in the copy whatever its type; Unity's serializer keeps
                // no null for a plain field of a custom serializable class and gives such a field
                // a new instance instead.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var clone) ? clone : o;
                case string _: return value;
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (var i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list:
                    var newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return value;
            var copy = RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(value, copy, map);
            return copy;
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Waiting;
        internal int StartFrame;
        internal double WaitStart;
        internal bool Done;
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
