// Stand-in for UnityEngine (the Unity engine is not on this machine): PlayerPrefs, kept in memory
// (Engine.Reset clears them).
using System.Collections.Generic;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static string GetString(string key, string defaultValue)
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }
    }
}
