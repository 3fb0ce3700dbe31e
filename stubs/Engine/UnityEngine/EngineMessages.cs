// Stand-in for UnityEngine (the Unity engine is not on this machine): finds Unity messages (Awake,
// Start, Update, ...) and animation-event methods by name with reflection, as Unity does.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class EngineMessages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> messages = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

        private static readonly Dictionary<Type, List<MethodInfo>> animationEvents = new Dictionary<Type, List<MethodInfo>>();

        // The most-derived parameterless method of that name, private or not; calling it through
        // reflection dispatches virtually, so an override runs once.
        internal static MethodInfo Find(Type type, string name)
        {
            KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(type, name);
            MethodInfo found;
            if (messages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
                if (found != null)
                {
                    break;
                }
            }
            messages[key] = found;
            return found;
        }

        // The public parameterless methods named Anim... or _Anim..., base classes first, each in
        // declaration order.
        internal static List<MethodInfo> AnimationEvents(Type type)
        {
            List<MethodInfo> list;
            if (animationEvents.TryGetValue(type, out list))
            {
                return list;
            }
            List<Type> chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                chain.Insert(0, t);
            }
            list = new List<MethodInfo>();
            HashSet<MethodInfo> seen = new HashSet<MethodInfo>();
            foreach (Type t in chain)
            {
                MethodInfo[] methods = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                Array.Sort(methods, (a, b) => a.MetadataToken.CompareTo(b.MetadataToken));
                foreach (MethodInfo m in methods)
                {
                    bool named = m.Name.StartsWith("Anim", StringComparison.Ordinal) || m.Name.StartsWith("_Anim", StringComparison.Ordinal);
                    if (named && !m.IsSpecialName && !m.IsGenericMethod && m.GetParameters().Length == 0 && seen.Add(m.GetBaseDefinition()))
                    {
                        list.Add(m);
                    }
                }
            }
            animationEvents[type] = list;
            return list;
        }
    }
}
