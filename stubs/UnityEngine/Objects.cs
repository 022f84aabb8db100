// Stand-in for the Unity engine (not served by any registry): objects, components and the
// transform hierarchy, plain and written for this project.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public enum Space { World, Self }

    public class Object
    {
        [NonSerialized] private string _name = "";
        [NonSerialized] internal bool _destroyed;

        public string name
        {
            get => this is Component c ? c.gameObject.name : _name;
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        /// <summary>A destroyed object equals null, as in the engine.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a._destroyed, bNull = b is null || b._destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object o) => o is Object u ? this == u : o is null && this == null;
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name;

        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original, null, null, null, true);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => Cloner.Clone(original, null, null, parent, false);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Cloner.Clone(original, position, rotation, null, true);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => Cloner.Clone(original, position, rotation, parent, true);

        /// <summary>Destroys the object at the end of the frame.</summary>
        public static void Destroy(Object obj)
        {
            if (obj != null) Engine.PendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj) => Engine.DestroyNow(obj);

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject._kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.LiveObjects().SelectMany(g => g._components.Cast<Object>().Prepend(g)).OfType<T>().Where(c => c != null).ToArray();
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Names the instance after its type and needs a public parameterless constructor; Unity's
        /// CreateInstance leaves the name empty and has no such constraint.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T { name = typeof(T).Name };
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        [NonSerialized] internal bool _kept, _prefab;
        private bool _activeSelf = true;

        public int layer { get; set; }
        public string tag { get; set; } = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            _components.Add(transform);
            Engine.Objects.Add(this);
        }

        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        internal bool IsPrefab => _prefab || transform.parent != null && transform.parent.gameObject.IsPrefab;

        public void SetActive(bool value)
        {
            if (_activeSelf == value || _destroyed) return;
            var wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy) Engine.Activate(this);
            else if (wasActive && !activeInHierarchy) Engine.Deactivate(this);
        }

        /// <summary>
        /// A tag on no live object gives null; unlike Unity, which throws for a tag that is not
        /// defined, this stub throws for no tag.
        /// </summary>
        public static GameObject FindWithTag(string tag) => Engine.LiveObjects().FirstOrDefault(g => g.tag == tag);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            _components.Add(c);
            if (type.IsSubclassOf(typeof(Collider2D))) Physics2D.Colliders.Add((Collider2D)c);
            Engine.Activate(this);
            return c;
        }

        public T GetComponent<T>() => _components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => _components.OfType<T>().ToArray();
        /// <summary>
        /// Walks every descendant, inactive ones too; Unity's GetComponentsInChildren without
        /// arguments leaves out components on inactive objects.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => transform.Walk().SelectMany(t => t.gameObject._components.OfType<T>()).ToArray();
    }

    public class Component : Object
    {
        [NonSerialized] private GameObject _gameObject;
        public GameObject gameObject { get => _gameObject; internal set => _gameObject = value; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
        public T GetComponentInParent<T>() => transform.parent == null ? GetComponent<T>() : GetComponent<T>() ?? transform.parent.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool _enabled = true;
        [NonSerialized] internal bool _awoken, _onEnabled, _startQueued;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour m && _awoken) Engine.SetEnabled(m, value && gameObject.activeInHierarchy);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMessage(GetType(), methodName, 0);
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }

        public void StopCoroutine(string methodName) => Engine.Coroutines.Where(c => c.Owner == this && c.MethodName == methodName).ToList().ForEach(c => c.Done = true);

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Done = true;
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] private Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent { get => _parent; set => SetParent(value); }
        public Transform root => _parent == null ? this : _parent.root;
        public Transform GetChild(int i) => _children[i];
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();
        internal IEnumerable<Transform> Walk() => new[] { this }.Concat(_children.ToList().SelectMany(c => c.Walk()));

        /// <summary>
        /// Internal here, where Unity's lossyScale is public; it multiplies the local scales axis
        /// by axis and ignores parent rotation, which Unity takes into account.
        /// </summary>
        internal Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
            set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 up => rotation * Vector3.up;
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformPoint(Vector3 p) => position + rotation * Vector3.Scale(lossyScale, p);

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            var wasActive = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            var rot = rotation;
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                var ps = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
            if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
            else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
        }

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) =>
            position += relativeTo == Space.Self ? rotation * translation : translation;

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q;
            else rotation = q * rotation;
        }
    }
}
