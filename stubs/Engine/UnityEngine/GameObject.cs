// Stand-in for UnityEngine (the Unity engine is not on this machine): GameObject, a named node with
// an active flag, a RectTransform and a list of components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        internal bool activeFlag = true;

        internal bool keepOnLoad;

        private readonly RectTransform rectTransform;

        public GameObject(string name) : this(name, null)
        {
        }

        // Creates an active object under parent (a root when parent is null) without running any
        // lifecycle message; the caller runs Engine.Refresh when the object is complete.
        internal GameObject(string name, Transform parent)
        {
            this.name = name;
            rectTransform = new RectTransform();
            rectTransform.go = this;
            components.Add(rectTransform);
            if (parent == null)
            {
                Engine.roots.Add(this);
            }
            else
            {
                rectTransform.parentTransform = parent;
                parent.children.Add(rectTransform);
            }
        }

        public Transform transform
        {
            get { return rectTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeFlag; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = rectTransform; t != null; t = t.parentTransform)
                {
                    if (!t.go.activeFlag)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed)
            {
                return;
            }
            activeFlag = value;
            Engine.Refresh(this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform))
            {
                return rectTransform;
            }
            if (!EngineFields.CanAdd(componentType))
            {
                Debug.LogError("AddComponent: " + componentType + " cannot be added to '" + name + "'");
                return null;
            }
            Component c = EngineFields.Add(this, componentType, true, 0);
            Engine.Refresh(this);
            return c;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetOrAdd(typeof(T));
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            if (found.Length == 0 && EngineFields.CanAdd(typeof(T)))
            {
                return (T)(object)AddComponent(typeof(T));
            }
            return found.Length > 0 ? found[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectInChildren(rectTransform, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            Component found = FindInParents(typeof(T));
            if (found == null && EngineFields.CanAdd(typeof(T)))
            {
                // The scene would have had it on an ancestor (a Canvas sits on the root).
                Transform top = rectTransform;
                while (top.parentTransform != null)
                {
                    top = top.parentTransform;
                }
                found = top.go.AddComponent(typeof(T));
            }
            return (T)(object)found;
        }

        // The first component assignable to type, or null; never adds one.
        internal Component Find(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        // The first component assignable to type on this object or its nearest ancestor that has
        // one, or null; never adds one.
        internal Component FindInParents(Type type)
        {
            for (Transform t = rectTransform; t != null; t = t.parentTransform)
            {
                Component c = t.go.Find(type);
                if (c != null)
                {
                    return c;
                }
            }
            return null;
        }

        // GetComponent as the scene would have it: adds a missing concrete component.
        internal Component GetOrAdd(Type type)
        {
            Component c = Find(type);
            if (c == null && !destroyed && EngineFields.CanAdd(type))
            {
                c = AddComponent(type);
            }
            return c;
        }

        private static void CollectInChildren<T>(Transform t, List<T> list)
        {
            foreach (Component c in t.go.components)
            {
                if (!c.destroyed && c is T)
                {
                    list.Add((T)(object)c);
                }
            }
            foreach (Transform child in t.children)
            {
                if (child.go.activeFlag && !child.go.destroyed)
                {
                    CollectInChildren(child, list);
                }
            }
        }
    }
}
