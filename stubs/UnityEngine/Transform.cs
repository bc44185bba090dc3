// Stand-in for Unity's Transform and RectTransform: the hierarchy (parent, children, sibling
// order, Find) and plain positions. Positions add up along the parent chain; rotation and
// scale are remembered but not composed, since nothing is drawn.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        private Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public Transform root => _parent == null ? this : _parent.root;

        public int childCount => _children.Count;

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }

        public Quaternion rotation
        {
            get => localRotation;
            set => localRotation = value;
        }

        public Vector3 eulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public void SetParent(Transform newParent) => SetParent(newParent, true);

        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, _parent)) return;
            var go = gameObject;
            bool wasActive = go.activeInHierarchy;
            var world = position;
            if (_parent != null) _parent._children.Remove(this);
            else EngineLoop.Roots.Remove(go);
            _parent = newParent;
            if (newParent != null)
            {
                newParent._children.Add(this);
                go._isAsset = false;
            }
            else
            {
                go._isAsset = false;
                EngineLoop.Roots.Add(go);
            }
            if (worldPositionStays) position = world;
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive) EngineLoop.Activate(go);
            else if (wasActive && !isActive) EngineLoop.Deactivate(go);
        }

        /// <summary>
        /// The child at that index; under a placeholder the missing children up to it are made,
        /// as with Find, since only the prefab could have said what it holds.
        /// </summary>
        public Transform GetChild(int index)
        {
            while (gameObject._placeholder && index >= _children.Count) Placeholder.MakeChild(this, "Child" + _children.Count);
            return _children[index];
        }

        /// <summary>Hangs a child that is in no world yet under this one, with no messages sent.</summary>
        internal void AttachChild(Transform child)
        {
            child._parent = this;
            _children.Add(child);
        }

        /// <summary>
        /// Finds a child by a path of names; under a placeholder a missing child is made on the
        /// way, since only the prefab could have said what it holds.
        /// </summary>
        public Transform Find(string path)
        {
            var current = this;
            foreach (var part in path.Split('/'))
            {
                if (part.Length == 0) continue;
                var next = current._children.Find(c => c.gameObject.IsAlive && c.name == part);
                if (next == null)
                {
                    if (!current.gameObject._placeholder) return null;
                    next = Placeholder.MakeChild(current, part);
                }
                current = next;
            }
            return current;
        }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Mathf.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public void Rotate(Vector3 eulers) => localRotation = Quaternion.Euler(localRotation.eulerAngles + eulers);

        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();

        /// <summary>This object and everything below it, parents first.</summary>
        internal IEnumerable<GameObject> Walk()
        {
            yield return gameObject;
            foreach (var child in _children.ToArray())
            {
                foreach (var go in child.Walk()) yield return go;
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(localPosition.x, localPosition.y);
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
    }
}
