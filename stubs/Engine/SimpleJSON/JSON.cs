// Stand-in for SimpleJSON (not on this machine), over System.Text.Json: JSON.Parse reads a text into
// a JSONNode, and a node is indexed by key, read as a string and compared as SimpleJSON does. A key
// that is not there gives a node that compares equal to null and reads as a null string, as
// SimpleJSON's lazy creator does; so does a JSON null. Malformed text throws System.Text.Json's
// JsonException.
using System.Runtime.CompilerServices;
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
            if (ReferenceEquals(a, b))
            {
                return true;
            }
            JSONNode bNode = b as JSONNode;
            bool aIsNull = ReferenceEquals(a, null) || a.IsNull;
            bool bIsNull = ReferenceEquals(b, null) || (!ReferenceEquals(bNode, null) && bNode.IsNull);
            if (aIsNull && bIsNull)
            {
                return true;
            }
            return !aIsNull && a.Equals(b);
        }

        public static bool operator !=(JSONNode a, object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// As in SimpleJSON: a JSON string equals a string (or string node) of the same value, a
        /// number a number, a boolean a bool; so the JSON boolean true does not equal "true". A
        /// missing key equals null; a JSON null another JSON null; an object or array only itself.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            if (missing)
            {
                return obj == null;
            }
            JSONNode other = obj as JSONNode;
            bool otherIsValue = !ReferenceEquals(other, null) && !other.missing;
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    if (obj is string)
                    {
                        return element.GetString() == (string)obj;
                    }
                    return otherIsValue && other.element.ValueKind == JsonValueKind.String && element.GetString() == other.element.GetString();
                case JsonValueKind.Number:
                    if (otherIsValue && other.element.ValueKind == JsonValueKind.Number)
                    {
                        return element.GetDouble() == other.element.GetDouble();
                    }
                    if (obj is double || obj is float || obj is int || obj is long || obj is short || obj is byte
                        || obj is uint || obj is ulong || obj is ushort || obj is sbyte || obj is decimal)
                    {
                        return element.GetDouble() == System.Convert.ToDouble(obj, System.Globalization.CultureInfo.InvariantCulture);
                    }
                    return false;
                case JsonValueKind.True:
                case JsonValueKind.False:
                    bool value = element.ValueKind == JsonValueKind.True;
                    if (obj is bool)
                    {
                        return value == (bool)obj;
                    }
                    return otherIsValue && (other.element.ValueKind == JsonValueKind.True || other.element.ValueKind == JsonValueKind.False)
                        && value == (other.element.ValueKind == JsonValueKind.True);
                case JsonValueKind.Null:
                    return otherIsValue && other.element.ValueKind == JsonValueKind.Null;
                default:
                    return false;
            }
        }

        public override int GetHashCode()
        {
            if (IsNull)
            {
                return 0;
            }
            switch (element.ValueKind)
            {
                case JsonValueKind.String:
                    return element.GetString().GetHashCode();
                case JsonValueKind.Number:
                    return element.GetDouble().GetHashCode();
                case JsonValueKind.True:
                    return true.GetHashCode();
                case JsonValueKind.False:
                    return false.GetHashCode();
                default:
                    return RuntimeHelpers.GetHashCode(this);
            }
        }
    }
}
