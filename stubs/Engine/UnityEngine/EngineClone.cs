// Stand-in for UnityEngine (the Unity engine is not on this machine): Instantiate. Deep-copies a
// hierarchy (every GameObject and component); field values are copied per field, and references to
// objects inside the copied hierarchy (also in arrays and lists) point at their counterparts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

// IsNotSerialized and TypeAttributes.Serializable read [NonSerialized] and [Serializable].
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal static class EngineClone
    {
        private static readonly object Keep = new object();

        internal static Object Instantiate(Object original, Transform parent, bool hasPose, Vector3 position, Quaternion rotation)
        {
            if (original == null)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            // Only GameObjects and Components are handled here; Unity also clones other Objects
            // such as a ScriptableObject, which reaches this code with source still null.
            GameObject source = original as GameObject;
            if (source == null && original is Component)
            {
                source = ((Component)original).gameObject;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CopyTree(source, parent, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> pair in pairs)
            {
                CopyFields(pair.Key, pair.Value, map);
            }
            if (hasPose)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Engine.Refresh(copy);
            return map[original];
        }

        private static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject copy = new GameObject(source.name, parent);
            copy.activeFlag = source.activeFlag;
            map[source] = copy;
            Transform from = source.transform;
            Transform to = copy.transform;
            map[from] = to;
            to.localPositionValue = from.localPositionValue;
            to.localRotationValue = from.localRotationValue;
            to.localScaleValue = from.localScaleValue;
            ((RectTransform)to).sizeDeltaValue = ((RectTransform)from).sizeDeltaValue;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component d = EngineFields.Add(copy, c.GetType(), false, 0);
                if (c is Behaviour)
                {
                    ((Behaviour)d).enabledFlag = ((Behaviour)c).enabledFlag;
                }
                map[c] = d;
                pairs.Add(new KeyValuePair<Component, Component>(c, d));
            }
            foreach (Transform child in from.children.ToArray())
            {
                if (!child.go.destroyed)
                {
                    CopyTree(child.go, to, map, pairs);
                }
            }
            return copy;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in EngineFields.OwnFields(from.GetType()))
            {
                object value = CopyValue(f.GetValue(from), f.FieldType, map);
                if (value != Keep)
                {
                    f.SetValue(to, value);
                }
            }
        }

        private static object CopyValue(object value, Type declared, Dictionary<Object, Object> map)
        {
            if (KeepsOwnValue(declared) || (value != null && KeepsOwnValue(value.GetType())))
            {
                return Keep;
            }
            if (value == null)
            {
                return null;
            }
            if (value is Object)
            {
                return CopyElement(value, map);
            }
            if ((value is Array && ((Array)value).Rank == 1) || EngineFields.IsList(value.GetType()))
            {
                IList items = (IList)value;
                return EngineFields.NewCollection(value.GetType(), items.Count, i => CopyElement(items[i], map));
            }
            // Any other class instance is shared by reference between the original and the copy,
            // and so are such elements of arrays and lists. Unity copies serialized fields through
            // serialization, which gives the copy its own instance of a [Serializable] class.
            return value;
        }

        private static object CopyElement(object item, Dictionary<Object, Object> map)
        {
            Object obj = item as Object;
            Object counterpart;
            if ((object)obj != null && map.TryGetValue(obj, out counterpart))
            {
                return counterpart;
            }
            return item;
        }

        // Unity does not copy these: the copy keeps the value its constructor gave it (delegates,
        // UnityEvents with their runtime listeners, running coroutines and tweens, dictionaries
        // and other System collections besides arrays and List<T>).
        private static bool KeepsOwnValue(Type type)
        {
            if (typeof(Delegate).IsAssignableFrom(type) || typeof(Coroutine).IsAssignableFrom(type) || EngineFields.IsUnityEvent(type))
            {
                return true;
            }
            string ns = type.Namespace ?? "";
            if (ns.StartsWith("DG.Tweening", StringComparison.Ordinal))
            {
                return true;
            }
            return ns.StartsWith("System", StringComparison.Ordinal) && typeof(IEnumerable).IsAssignableFrom(type)
                && type != typeof(string) && !type.IsArray && !EngineFields.IsList(type);
        }
    }
}
