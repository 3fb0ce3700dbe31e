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
            Component found = FindInChildren(typeof(T), rectTransform);
            if (found == null && EngineFields.CanAdd(typeof(T)))
            {
                found = AddComponent(typeof(T));
            }
            return (T)(object)found;
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> list = new List<T>();
            CollectInChildren(rectTransform, list);
            return list.ToArray();
        }

        public T GetComponentInParent<T>()
        {
            Transform top = rectTransform;
            for (Transform t = rectTransform; t != null; t = t.parentTransform)
            {
                Component c = t.go.Find(typeof(T));
                if (c != null)
                {
                    return (T)(object)c;
                }
                top = t;
            }
            // The scene would have had it on an ancestor (a Canvas sits on the root).
            if (EngineFields.CanAdd(typeof(T)))
            {
                return (T)(object)top.go.AddComponent(typeof(T));
            }
            return default(T);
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

        private static Component FindInChildren(Type type, Transform t)
        {
            Component c = t.go.Find(type);
            if (c != null)
            {
                return c;
            }
            foreach (Transform child in t.children)
            {
                if (child.go.activeFlag && !child.go.destroyed)
                {
                    c = FindInChildren(type, child);
                    if (c != null)
                    {
                        return c;
                    }
                }
            }
            return null;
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
