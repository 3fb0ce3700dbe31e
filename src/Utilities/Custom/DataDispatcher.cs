/*
 * Holds one process-wide set of named groups, each a key-to-value map. A screen fills a group
 * through SetExtras and PutExtra, and another reads it back with GetExtra.
 */
using System.Collections.Generic;

namespace Utilities.Custom
{
    /// <summary>
    /// Values that one screen leaves for another, kept in groups.
    /// </summary>
    public class DataDispatcher
    {
        private static readonly DataDispatcher instance = new DataDispatcher();
        private readonly Dictionary<string, ExtraEx> groups = new Dictionary<string, ExtraEx>();

        public static DataDispatcher Instance()
        {
            return instance;
        }

        /// <summary>
        /// Returns the existing group if there is one, so later puts add to it rather than starting
        /// over.
        /// </summary>
        public ExtraEx SetExtras(string group)
        {
            if (!groups.ContainsKey(group))
            {
                groups[group] = new ExtraEx();
            }
            return groups[group];
        }

        public object GetExtra(string group, string key, object defaultValue = null)
        {
            ExtraEx extras;
            // An unknown group is not created here, and the default comes back.
            if (groups.TryGetValue(group, out extras))
            {
                return extras.GetExtra(key, defaultValue);
            }
            return defaultValue;
        }
    }

    /// <summary>
    /// One group of values.
    /// </summary>
    public class ExtraEx
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public ExtraEx PutExtra(string key, object value)
        {
            values[key] = value;
            return this;
        }

        public object GetExtra(string key, object defaultValue = null)
        {
            object value;
            // A stored null is returned as null, not replaced: after PutExtra("a", null),
            // GetExtra("a", 5) gives null.
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }
    }
}
