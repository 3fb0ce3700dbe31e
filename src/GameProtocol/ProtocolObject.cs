/*
 * Maps message objects to and from the byte-keyed dictionaries that Photon sends. ProtocolObject
 * reflects each concrete type's own public instance fields once, caches the list, and numbers them
 * from key 10 in that order, both when writing (ToParameters) and reading (ReadParameters).
 * BaseRequest adds its code under key 0, and BaseResponse adds its error pair under keys 1 and 2.
 * Write and Read wrap the dictionary in Photon's byte serializer so a custom object can sit inside
 * another message.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;

namespace GameProtocol
{
    // The byte keys of every message, in one place for the client and the server.
    public static class ParameterKey
    {
        public const byte CodeRun = 0;
        public const byte ErrorCode = 1;
        public const byte ErrorMsg = 2;
        /// <summary>
        /// Own fields take keys from 10 upward, and the key is a byte, so 10 + index must stay at
        /// or below 255.
        /// </summary>
        public const byte FirstField = 10;
    }

    public static class GameErrorCode
    {
        public const int SUCCESS = 0;
    }

    // A message or custom object as Photon carries it: its public instance fields <-> a
    // Dictionary<byte, object>. ErrorCode and ErrorMsg have their fixed keys; the type's own public
    // fields take FirstField + their index in declaration order.
    public abstract class ProtocolObject
    {
        /// <summary>
        /// One field list per concrete type, built on first use and shared by all instances and
        /// threads.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, FieldInfo[]> fieldsByType = new ConcurrentDictionary<Type, FieldInfo[]>();

        private FieldInfo[] OwnFields()
        {
            // DeclaredOnly keeps inherited fields out, so BaseResponse's ErrorCode and ErrorMsg
            // get no numbered key. Sorting by MetadataToken follows declaration order, so adding
            // or moving a field shifts the key of every later one, and both ends must agree.
            return fieldsByType.GetOrAdd(GetType(), type => type
                .GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .OrderBy(field => field.MetadataToken)
                .ToArray());
        }

        public virtual Dictionary<byte, object> ToParameters()
        {
            var data = new Dictionary<byte, object>();
            FieldInfo[] fields = OwnFields();
            for (int i = 0; i < fields.Length; i++)
            {
                // Example: SLT0_Request has Blind then GameId, so Blind goes under 10 and GameId
                // under 11.
                data[(byte)(ParameterKey.FirstField + i)] = fields[i].GetValue(this);
            }
            return data;
        }

        public virtual void ReadParameters(Dictionary<byte, object> data)
        {
            FieldInfo[] fields = OwnFields();
            for (int i = 0; i < fields.Length; i++)
            {
                SetField(fields[i], data, (byte)(ParameterKey.FirstField + i));
            }
        }

        protected void SetField(FieldInfo field, Dictionary<byte, object> data, byte key)
        {
            object value;
            // A null dictionary or a missing key leaves the field as it was.
            if (data == null || !data.TryGetValue(key, out value))
            {
                return;
            }
            // The check is exact on the boxed type: an int field given a boxed long throws, while
            // null is accepted only for reference-type fields.
            if (value == null ? field.FieldType.IsValueType : !field.FieldType.IsInstanceOfType(value))
            {
                throw new InvalidCastException(GetType().Name + "." + field.Name + " (key " + key + ") is "
                    + field.FieldType.Name + ", but the data holds " + (value == null ? "null" : value.GetType().Name));
            }
            field.SetValue(this, value);
        }

        public static byte[] Write(object obj)
        {
            return Protocol.Serialize(((ProtocolObject)obj).ToParameters());
        }

        /// <summary>
        /// The bytes must deserialize to a Dictionary&lt;byte, object&gt;, and T's fields are then
        /// filled from it.
        /// </summary>
        public static T Read<T>(byte[] data) where T : ProtocolObject, new()
        {
            var obj = new T();
            obj.ReadParameters((Dictionary<byte, object>)Protocol.Deserialize(data));
            return obj;
        }
    }

    public abstract class BaseRequest : ProtocolObject
    {
        // "UDT0" for UDT0_Request: the class name up to the '_'.
        public string CodeRun
        {
            get
            {
                string name = GetType().Name;
                int end = name.IndexOf('_');
                return end < 0 ? name : name.Substring(0, end);
            }
        }

        public override Dictionary<byte, object> ToParameters()
        {
            Dictionary<byte, object> data = base.ToParameters();
            data[ParameterKey.CodeRun] = CodeRun;
            return data;
        }
    }

    public abstract class BaseResponse : ProtocolObject
    {
        /// <summary>
        /// Looked up on BaseResponse itself, because the subtype's DeclaredOnly scan never sees
        /// these fields.
        /// </summary>
        private static readonly FieldInfo errorCodeField = typeof(BaseResponse).GetField(nameof(ErrorCode));
        private static readonly FieldInfo errorMsgField = typeof(BaseResponse).GetField(nameof(ErrorMsg));

        public int ErrorCode;
        public string ErrorMsg;

        protected BaseResponse()
        {
        }

        protected BaseResponse(Dictionary<byte, object> data)
        {
            ReadParameters(data);
        }

        public override Dictionary<byte, object> ToParameters()
        {
            Dictionary<byte, object> data = base.ToParameters();
            data[ParameterKey.ErrorCode] = ErrorCode;
            data[ParameterKey.ErrorMsg] = ErrorMsg;
            return data;
        }

        public override void ReadParameters(Dictionary<byte, object> data)
        {
            SetField(errorCodeField, data, ParameterKey.ErrorCode);
            SetField(errorMsgField, data, ParameterKey.ErrorMsg);
            base.ReadParameters(data);
        }
    }

    // A push carries only its own fields.
    public abstract class BasePush : ProtocolObject
    {
        protected BasePush()
        {
        }

        protected BasePush(Dictionary<byte, object> data)
        {
            ReadParameters(data);
        }
    }
}
