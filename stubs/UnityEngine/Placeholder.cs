// Part of the engine stand-in: prefabs and scenes are not written, so an object that comes out of
// a stand-in bundle or the Player's scene table is a blank placeholder. It gives what the code
// asks of it: Transform.Find makes the missing child, GetComponent adds a missing component, and
// a component added to it gets each empty inspector field filled (a child of the field's name
// carrying the field's type, a blank art asset, an empty list). What only a prefab or scene can
// say (list sizes, children that start hidden, inspector values, toggles that start off, toggle
// groups and the buttons wired to a method) is plain data (Placeholder.Data).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Placeholder
    {
        /// <summary>Plain data for one prefab or scene object.</summary>
        public sealed class Data
        {
            /// <summary>Sizes of list and array fields, keyed "Class.Field".</summary>
            public Dictionary<string, int> Lists { get; set; } = new Dictionary<string, int>();

            /// <summary>Paths below the object (e.g. "Container/Lobby") that start hidden.</summary>
            public List<string> Inactive { get; set; } = new List<string>();

            /// <summary>Inspector values set in the prefab, keyed "Class.Member" (e.g.
            /// "Toggle.isOn": false): a field or property of that class on every such component.</summary>
            public Dictionary<string, object> Values { get; set; } = new Dictionary<string, object>();

            /// <summary>Paths of toggles that start off.</summary>
            public List<string> Off { get; set; } = new List<string>();

            /// <summary>Sets of toggle paths (children of one parent) that share the parent's ToggleGroup.</summary>
            public List<List<string>> Groups { get; set; } = new List<List<string>>();

            /// <summary>Paths of buttons whose click the prefab wires to a method, as "Class.Method"
            /// (e.g. "BtnClose": "ProfileManager.Hide"): the component of that class calls it.</summary>
            public Dictionary<string, string> Clicks { get; set; } = new Dictionary<string, string>();
        }

        private static int _depth;

        /// <summary>A placeholder object at the top of the world, as a scene's root object.</summary>
        public static GameObject Create(string name, Data data = null)
        {
            var go = new GameObject(name) { _placeholder = true, _data = data ?? new Data(), _isDataRoot = true };
            return go;
        }

        /// <summary>A placeholder prefab asset: not in the world until instantiated.</summary>
        internal static GameObject CreateAsset(string name, Data data)
            => new GameObject(name, true) { _placeholder = true, _data = data ?? new Data(), _isDataRoot = true };

        internal static Transform MakeChild(Transform parent, string name)
        {
            var owner = parent.gameObject;
            var go = new GameObject(name, true) { _placeholder = true, _data = owner._data };
            if (owner._data != null && owner._data.Inactive.Contains(PathFromDataRoot(parent, name))) go._activeSelf = false;
            parent.AttachChild(go.transform);
            if (go.activeInHierarchy) EngineLoop.Activate(go);
            return go.transform;
        }

        private static string PathFromDataRoot(Transform parent, string name)
        {
            var path = name;
            for (var t = parent; t != null && !t.gameObject._isDataRoot; t = t.parent) path = t.name + "/" + path;
            return path;
        }

        private static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

        /// <summary>The fields Unity serializes: public or [SerializeField], not static or readonly.</summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !IsEngineType(t); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
            }
        }

        private static bool IsArt(Type type)
            => typeof(Sprite).IsAssignableFrom(type) || typeof(Texture).IsAssignableFrom(type) || type == typeof(RuntimeAnimatorController);

        private static object Blank(Type type, Transform owner, string name)
        {
            if (type == typeof(GameObject)) return owner.Find(name).gameObject;
            if (typeof(Component).IsAssignableFrom(type)) return type.IsAbstract ? null : owner.Find(name).GetComponent(type);
            if (IsArt(type))
            {
                var art = (Object)Activator.CreateInstance(type == typeof(Texture) ? typeof(Texture2D) : type, true);
                art.name = name;
                return art;
            }
            return null;
        }

        /// <summary>Fills the empty inspector fields of a component added to a placeholder.</summary>
        internal static void FillFields(Component component)
        {
            if (_depth > 10) return;
            _depth++;
            try
            {
                var owner = component.transform;
                var data = component.gameObject._data;
                if (component is UI.Toggle toggle && data != null) SetUpToggle(toggle, data);
                foreach (var f in SerializedFields(component.GetType()))
                {
                    var type = f.FieldType;
                    var isList = type.IsArray || (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>));
                    // A hidden field is still serialized: a hidden list comes out of the prefab empty, not null.
                    if (f.IsDefined(typeof(HideInInspector), true) && !isList) continue;
                    var value = f.GetValue(component);
                    if (type == typeof(string))
                    {
                        if (value == null) f.SetValue(component, string.Empty);
                    }
                    else if (isList)
                    {
                        var element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                        int count = value is IList l ? l.Count : 0;
                        if (data != null && data.Lists.TryGetValue(f.DeclaringType.Name + "." + f.Name, out var n)) count = n;
                        var items = new object[count];
                        for (int i = 0; i < count; i++)
                        {
                            var old = value is IList list && i < list.Count ? list[i] : null;
                            items[i] = old is Object o && o ? old : Blank(element, owner, f.Name + i) ?? old;
                        }
                        f.SetValue(component, MakeList(type, element, items));
                    }
                    else if (value == null || (value is Object obj && !obj))
                    {
                        var blank = Blank(type, owner, f.Name);
                        if (blank == null && type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false)
                            && type.GetConstructor(Type.EmptyTypes) != null)
                        {
                            blank = Activator.CreateInstance(type);
                        }
                        if (blank != null) f.SetValue(component, blank);
                    }
                }
                foreach (var pair in data?.Values ?? new Dictionary<string, object>()) SetValue(component, pair.Key, pair.Value);
                if (data != null) WireClicks(component, data);
            }
            finally
            {
                _depth--;
            }
        }

        /// <summary>A toggle of the plain data starts off and joins its group, as the prefab says.</summary>
        private static void SetUpToggle(UI.Toggle toggle, Data data)
        {
            var parent = toggle.transform.parent;
            if (parent == null) return;
            var path = PathFromDataRoot(parent, toggle.name);
            if (data.Off.Contains(path)) toggle.SetIsOnWithoutNotify(false);
            if (data.Groups.Any(g => g.Contains(path))) toggle.group = parent.GetComponent<UI.ToggleGroup>();
        }

        /// <summary>The buttons that the prefab wires to a method of this component call it.</summary>
        private static void WireClicks(Component component, Data data)
        {
            foreach (var pair in data.Clicks.Where(p => p.Value.StartsWith(component.GetType().Name + ".")))
            {
                var root = component.transform;
                while (!root.gameObject._isDataRoot) root = root.parent;
                var method = pair.Value.Substring(pair.Value.IndexOf('.') + 1);
                root.Find(pair.Key).GetComponent<UI.Button>().onClick.AddListener((UnityAction)Delegate.CreateDelegate(typeof(UnityAction), component, method));
            }
        }

        /// <summary>Sets the "Class.Member" value when the component is (or derives from) that class.</summary>
        private static void SetValue(Component component, string key, object value)
        {
            var dot = key.LastIndexOf('.');
            var type = component.GetType();
            while (type != null && type.Name != key.Substring(0, dot)) type = type.BaseType;
            if (type == null) return;
            var name = key.Substring(dot + 1);
            var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null) field.SetValue(component, Convert(value, field.FieldType));
            else type.GetProperty(name).SetValue(component, Convert(value, type.GetProperty(name).PropertyType));
        }

        private static object Convert(object value, Type type)
            => type.IsEnum ? Enum.ToObject(type, System.Convert.ToInt64(value))
                : System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);

        private static object MakeList(Type type, Type element, object[] items)
        {
            if (type.IsArray)
            {
                var array = Array.CreateInstance(element, items.Length);
                for (int i = 0; i < items.Length; i++) array.SetValue(items[i], i);
                return array;
            }
            var list = (IList)Activator.CreateInstance(type);
            foreach (var item in items) list.Add(item);
            return list;
        }

        #region Instantiate

        /// <summary>Copies an object: a GameObject tree with its components' field values, references
        /// inside the tree re-pointed at the copy; the copy is named "name(Clone)".</summary>
        internal static Object Copy(Object original, Transform parent)
        {
            if (original is GameObject go) return CopyTree(go, parent);
            if (original is Component c)
            {
                var tree = CopyTree(c.gameObject, parent, out var map);
                return (Object)map[c];
            }
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (var f in AllFields(original.GetType())) f.SetValue(clone, f.GetValue(original));
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static GameObject CopyTree(GameObject original, Transform parent) => CopyTree(original, parent, out _);

        private static GameObject CopyTree(GameObject original, Transform parent, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>();
            var root = CloneObjects(original, map);
            root.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            }
            foreach (var pair in map.ToList())
            {
                if (pair.Key is Transform from)
                {
                    var to = (Transform)pair.Value;
                    to.localPosition = from.localPosition;
                    to.localRotation = from.localRotation;
                    to.localScale = from.localScale;
                    if (from is RectTransform rf && to is RectTransform rt) rt.sizeDelta = rf.sizeDelta;
                }
            }
            if (parent != null)
            {
                root.transform.SetParent(parent, false);
            }
            else
            {
                root._isAsset = false;
                EngineLoop.Roots.Add(root);
                if (root.activeInHierarchy) EngineLoop.Activate(root);
            }
            return root;
        }

        private static GameObject CloneObjects(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name, true)
            {
                _activeSelf = original._activeSelf,
                _placeholder = original._placeholder,
                _data = original._data,
                _isDataRoot = original._isDataRoot,
            };
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original._components)
            {
                if (c is Transform || !c.IsAlive) continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.Attach(copy);
                copy._components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in original.transform)
            {
                if (!child.gameObject.IsAlive) continue;
                copy.transform.AttachChild(CloneObjects(child.gameObject, map).transform);
            }
            return copy;
        }

        private static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    yield return f;
                }
            }
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            if (from is Behaviour bf) ((Behaviour)to).enabledSilently = bf.enabled;
            var engineFields = new List<FieldInfo>();
            for (var t = from.GetType(); t != null && IsEngineType(t); t = t.BaseType)
            {
                if (t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)) break;
                engineFields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly));
            }
            foreach (var f in engineFields.Concat(SerializedFields(from.GetType())))
            {
                if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                var value = f.GetValue(from);
                if (value is UnityEventBase)
                {
                    value = Activator.CreateInstance(value.GetType());
                }
                f.SetValue(to, Remap(value, map));
            }
        }

        private static object Remap(object value, Dictionary<object, object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
                    return copy;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map));
                    return newList;
                default:
                    return value;
            }
        }

        #endregion
    }
}
