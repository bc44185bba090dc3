// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour): a plain stand-in, Unity is not rebuilt. Objects live in one world
// that the frame loop (EngineLoop) drives; prefabs are blank placeholders (see Placeholder.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        private static int _nextId;
        private readonly int _id = ++_nextId;
        internal bool _destroyed;

        public string name { get; set; } = string.Empty;

        internal virtual bool IsAlive => !_destroyed;

        public override string ToString() => name + " (" + GetType().Name + ")";

        public override bool Equals(object other) => ReferenceEquals(this, other) || (other is Object o && this == o);

        public override int GetHashCode() => _id;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || !a.IsAlive;
            bool bNull = b is null || !b.IsAlive;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => !(o is null) && o.IsAlive;

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float delay)
        {
            if (obj is null) return;
            EngineLoop.ScheduleDestroy(obj, delay);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its root here. Unity's DontDestroyOnLoad works only on root
            // objects, or components on them, and warns for a child.
            if (go != null) go.transform.root.gameObject._dontDestroyOnLoad = true;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Placeholder.Copy(original, null);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Placeholder.Copy(original, parent);

        /// <summary>
        /// worldPositionStays is ignored here. In Unity it decides whether the copy keeps its world
        /// pose or takes its pose relative to the new parent.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
            => (T)Placeholder.Copy(original, parent);

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = (T)Placeholder.Copy(original, null);
            var t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var root in EngineLoop.Roots.ToList())
            {
                if (!root.IsAlive || !root.activeInHierarchy) continue;
                foreach (var go in root.transform.Walk())
                {
                    if (!go.activeInHierarchy) continue;
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    found.AddRange(go._components.Where(c => c.IsAlive && type.IsInstanceOfType(c)
                        && (!(c is Behaviour b) || b.enabled)));
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _dontDestroyOnLoad;
        internal bool _pendingDestroy;
        /// <summary>True for objects that come from a stand-in bundle or the Player's scene table.</summary>
        internal bool _placeholder;
        /// <summary>Prefab assets are not in the world: they never run and are never found.</summary>
        internal bool _isAsset;
        /// <summary>The prefab or scene object whose plain data (list sizes) this object follows.</summary>
        internal Placeholder.Data _data;
        internal bool _isDataRoot;
        /// <summary>Set once the object has been active in the world.</summary>
        internal bool _everActive;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            _isAsset = isAsset;
            // Every object gets a RectTransform here. Unity gives a plain Transform unless the
            // object is built for UI.
            transform = new RectTransform();
            transform.Attach(this);
            _components.Add(transform);
            if (!isAsset)
            {
                EngineLoop.Roots.Add(this);
                _everActive = true;
            }
        }

        public Transform transform { get; }

        public GameObject gameObject => this;

        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy
            => _activeSelf && (transform.parent is null ? EngineLoop.Roots.Contains(this) : transform.parent.gameObject.activeInHierarchy);

        internal override bool IsAlive => !_destroyed;

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            bool isActive = activeInHierarchy;
            if (!wasActive && isActive) EngineLoop.Activate(this);
            else if (wasActive && !isActive) EngineLoop.Deactivate(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(this);
            _components.Add(component);
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var needed in new[] { require.m_Type0, require.m_Type1 })
                {
                    if (needed != null && GetComponent(needed) == null) AddComponent(needed);
                }
            }
            if (_placeholder) Placeholder.FillFields(component);
            if (activeInHierarchy) EngineLoop.Awaken(component);
            return component;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            var found = _components.FirstOrDefault(c => c.IsAlive && type.IsInstanceOfType(c));
            // On placeholder objects, a missing component of a non-abstract type is created on
            // demand. Unity's GetComponent just returns null.
            if (found == null && _placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
            {
                found = AddComponent(type);
                // The prefab held it all along: it woke when the object was first active.
                if (!activeInHierarchy && _everActive) EngineLoop.Awaken(found);
            }
            return found;
        }

        public T[] GetComponents<T>() => _components.Where(c => c.IsAlive).OfType<T>().ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
            => transform.Walk().Where(go => includeInactive || go.activeInHierarchy || go._isAsset)
                .SelectMany(go => go._components.Where(c => c.IsAlive).OfType<T>()).ToArray();

        public static GameObject Find(string name)
        {
            foreach (var root in EngineLoop.Roots.ToList())
            {
                // Only whole names are matched here. Unity's GameObject.Find also takes a
                // slash-separated path of parent and child names.
                var go = root.transform.Walk().FirstOrDefault(x => x.activeInHierarchy && x.name == name);
                if (go != null) return go;
            }
            return null;
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        internal void Attach(GameObject go) => _gameObject = go;

        internal override bool IsAlive => !_destroyed && !(_gameObject is null) && !_gameObject._destroyed;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject.transform;

        public new string name
        {
            get => _gameObject.name;
            set => _gameObject.name = value;
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public Component GetComponent(Type type) => _gameObject.GetComponent(type);

        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();

        public T[] GetComponentsInChildren<T>() => _gameObject.GetComponentsInChildren<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy && mb._awoken)
                {
                    EngineLoop.Send(mb, value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;

        internal bool enabledSilently
        {
            set => _enabled = value;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _awoken;
        internal bool _started;
        internal readonly List<Coroutine> _coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            _coroutines.Add(coroutine);
            EngineLoop.Step(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
            _coroutines.Remove(routine);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var c in _coroutines.Where(c => c.Root == routine).ToList()) StopCoroutine(c);
        }

        public void StopAllCoroutines()
        {
            foreach (var c in _coroutines.ToList()) c.Stop();
            _coroutines.Clear();
        }

        public void Invoke(string methodName, float time) => EngineLoop.AddInvoke(this, methodName, time, -1f);

        public void InvokeRepeating(string methodName, float time, float repeatRate)
            => EngineLoop.AddInvoke(this, methodName, time, repeatRate);

        public void CancelInvoke() => EngineLoop.CancelInvoke(this, null);

        public void CancelInvoke(string methodName) => EngineLoop.CancelInvoke(this, methodName);
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped. Unity keeps it to draw a heading above the field in the
        /// Inspector.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class DisallowMultipleComponent : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public Type m_Type1;

        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }

        public RequireComponent(Type requiredComponent, Type requiredComponent2)
        {
            m_Type0 = requiredComponent;
            m_Type1 = requiredComponent2;
        }
    }
}
