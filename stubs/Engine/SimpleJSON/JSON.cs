// Stand-in for SimpleJSON (not on this machine), over System.Text.Json: JSON.Parse reads a text into
// a JSONNode, and a node is indexed by key or array index, counted, read as a string and compared
// with null or a string as SimpleJSON does. A key that is not there gives a node that compares equal to null and reads as a
// null string, as SimpleJSON's lazy creator does; so does a JSON null. Malformed text throws
// System.Text.Json's JsonException.
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string aJSON)
        {
            using (JsonDocument document = JsonDocument.Parse(aJSON))
            {
                return new JSONNode(document.RootElement.Clone());
            }
        }
    }

    public class JSONNode
    {
        // A missing key: no element behind it.
        private static readonly JSONNode Missing = new JSONNode();

        private readonly bool missing;
        private readonly JsonElement element;

        private JSONNode()
        {
            missing = true;
        }

        internal JSONNode(JsonElement element)
        {
            this.element = element;
        }

        /// <summary>
        /// The value under aKey of a JSON object. A missing key, or a node that is not an object,
        /// gives a node equal to null.
        /// </summary>
        public JSONNode this[string aKey]
        {
            get
            {
                JsonElement value;
                if (!missing && element.ValueKind == JsonValueKind.Object && aKey != null && element.TryGetProperty(aKey, out value))
                {
                    return new JSONNode(value);
                }
                return Missing;
            }
        }

        /// <summary>
        /// The entry at aIndex of a JSON array. An index out of range, or a node that is not an
        /// array, gives a node equal to null.
        /// </summary>
        public JSONNode this[int aIndex]
        {
            get
            {
                if (aIndex >= 0 && aIndex < Count)
                {
                    return new JSONNode(element[aIndex]);
                }
                return Missing;
            }
        }

        /// <summary>
        /// The number of entries of a JSON array; 0 for any other node.
        /// </summary>
        public int Count
        {
            get { return !missing && element.ValueKind == JsonValueKind.Array ? element.GetArrayLength() : 0; }
        }

        // A missing key or a JSON null: what SimpleJSON's == treats as null.
        private bool IsNull
        {
            get { return missing || element.ValueKind == JsonValueKind.Null; }
        }

        /// <summary>
        /// Null for a missing key or a JSON null, the value of a JSON string, the JSON text of any
        /// other value (a number as written, true, false, an object or an array).
        /// </summary>
        public static implicit operator string(JSONNode d)
        {
            if (ReferenceEquals(d, null) || d.IsNull)
            {
                return null;
            }
            if (d.element.ValueKind == JsonValueKind.String)
            {
                return d.element.GetString();
            }
            return d.element.GetRawText();
        }

        public static bool operator ==(JSONNode a, object b)
        {
            return ReferenceEquals(a, null) ? b == null : a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// What the game compares a node with, as SimpleJSON does: a missing key or a JSON null
        /// equals null, a JSON string equals a string of the same value; so the JSON boolean true
        /// does not equal "true". Any other node equals only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return IsNull;
            }
            if (obj is string)
            {
                return !IsNull && element.ValueKind == JsonValueKind.String && element.GetString() == (string)obj;
            }
            return ReferenceEquals(this, obj);
        }

        public override int GetHashCode()
        {
            return !IsNull && element.ValueKind == JsonValueKind.String ? element.GetString().GetHashCode() : 0;
        }
    }
}
