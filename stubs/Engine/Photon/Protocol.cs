// Stand-in for the Photon client library (ExitGames.Client.Photon): Protocol, a binary wire format
// (BinaryWriter/BinaryReader, one type tag per value) for Photon's value types, typed arrays,
// object[], Dictionary<byte, object> and the custom types registered with PhotonPeer.RegisterType.
// Every value comes back as the exact type it was written as.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ExitGames.Client.Photon
{
    public static class Protocol
    {
        // Tag i stands for simpleTypes[i]; tag 10 is a typed array (followed by its element type),
        // tag 13 a custom type (followed by its registered code).
        private const byte TagNull = 0, TagArray = 10, TagCustom = 13;
        /// <summary>
        /// Tags are indexes into this table. They are not the type codes of Photon's own protocol,
        /// so the bytes written here differ from what Photon sends.
        /// </summary>
        private static readonly Type[] simpleTypes =
        {
            null, typeof(bool), typeof(byte), typeof(short), typeof(int), typeof(long), typeof(float),
            typeof(double), typeof(string), typeof(byte[]), null, typeof(object[]), typeof(Dictionary<byte, object>)
        };

        private sealed class CustomType
        {
            public Type Type;
            public byte Code;
            public SerializeMethod Serialize;
            public DeserializeMethod Deserialize;
        }

        // Static, as in Photon: one registry for every peer (client and server side) in the process.
        private static readonly Dictionary<Type, CustomType> customByType = new Dictionary<Type, CustomType>();
        private static readonly Dictionary<byte, CustomType> customByCode = new Dictionary<byte, CustomType>();

        internal static bool Register(Type type, byte code, SerializeMethod serialize, DeserializeMethod deserialize)
        {
            if (customByType.ContainsKey(type) || customByCode.ContainsKey(code))
            {
                return false;
            }
            var custom = new CustomType { Type = type, Code = code, Serialize = serialize, Deserialize = deserialize };
            customByType[type] = customByCode[code] = custom;
            return true;
        }

        private static CustomType FindCustom(Type type)
        {
            return customByType.TryGetValue(type, out CustomType custom) ? custom : null;
        }

        private static CustomType FindCustom(byte code)
        {
            if (customByCode.TryGetValue(code, out CustomType custom))
            {
                return custom;
            }
            throw new InvalidDataException("Protocol.Deserialize: no custom type registered with code " + code);
        }

        /// <summary>
        /// Numbers go through BinaryWriter, which writes them little-endian, while Photon's
        /// protocol sends them big-endian.
        /// </summary>
        public static byte[] Serialize(object obj)
        {
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8))
            {
                WriteValue(writer, obj);
            }
            return stream.ToArray();
        }

        public static object Deserialize(byte[] data)
        {
            using (var reader = new BinaryReader(new MemoryStream(data), Encoding.UTF8))
            {
                object value = ReadValue(reader);
                if (reader.BaseStream.Position != reader.BaseStream.Length)
                {
                    throw new InvalidDataException("Protocol.Deserialize: bytes left over after the value");
                }
                return value;
            }
        }

        private static void WriteType(BinaryWriter writer, Type type)
        {
            int tag = Array.IndexOf(simpleTypes, type);
            CustomType custom = tag > 0 ? null : FindCustom(type);
            if (tag > 0)
            {
                writer.Write((byte)tag);
            }
            else if (custom != null)
            {
                writer.Write(TagCustom);
                writer.Write(custom.Code);
            }
            else if (type.IsSZArray)
            {
                writer.Write(TagArray);
                WriteType(writer, type.GetElementType());
            }
            else
            {
                throw new NotSupportedException("Protocol cannot serialize type " + type
                    + ": not a Photon type and not registered with PhotonPeer.RegisterType");
            }
        }

        private static void WriteValue(BinaryWriter writer, object value)
        {
            if (value == null)
            {
                writer.Write(TagNull);
                return;
            }
            WriteType(writer, value.GetType());
            switch (value)
            {
                case bool v: writer.Write(v); break;
                case byte v: writer.Write(v); break;
                case short v: writer.Write(v); break;
                case int v: writer.Write(v); break;
                case long v: writer.Write(v); break;
                case float v: writer.Write(v); break;
                case double v: writer.Write(v); break;
                case string v: writer.Write(v); break;
                case byte[] v: writer.Write(v.Length); writer.Write(v); break;
                case Dictionary<byte, object> v:
                    writer.Write(v.Count);
                    foreach (KeyValuePair<byte, object> pair in v)
                    {
                        writer.Write(pair.Key);
                        WriteValue(writer, pair.Value);
                    }
                    break;
                case Array v:   // object[] or a typed array; its element type is written already
                    writer.Write(v.Length);
                    foreach (object item in v)
                    {
                        WriteValue(writer, item);
                    }
                    break;
                default:
                    byte[] bytes = FindCustom(value.GetType()).Serialize(value) ?? new byte[0];
                    writer.Write(bytes.Length);
                    writer.Write(bytes);
                    break;
            }
        }

        private static Type ReadType(BinaryReader reader, byte tag)
        {
            if (tag == TagArray)
            {
                return ReadType(reader, reader.ReadByte()).MakeArrayType();
            }
            if (tag == TagCustom)
            {
                return FindCustom(reader.ReadByte()).Type;
            }
            if (tag < simpleTypes.Length && simpleTypes[tag] != null)
            {
                return simpleTypes[tag];
            }
            throw new InvalidDataException("Protocol.Deserialize: unknown type tag " + tag);
        }

        private static int ReadCount(BinaryReader reader)
        {
            int count = reader.ReadInt32();
            if (count < 0 || count > reader.BaseStream.Length - reader.BaseStream.Position)
            {
                throw new InvalidDataException("Protocol.Deserialize: bad length " + count);
            }
            return count;
        }

        private static object ReadValue(BinaryReader reader)
        {
            byte tag = reader.ReadByte();
            switch (tag)
            {
                case TagNull: return null;
                case 1: return reader.ReadBoolean();
                case 2: return reader.ReadByte();
                case 3: return reader.ReadInt16();
                case 4: return reader.ReadInt32();
                case 5: return reader.ReadInt64();
                case 6: return reader.ReadSingle();
                case 7: return reader.ReadDouble();
                case 8: return reader.ReadString();
                case 9: return reader.ReadBytes(ReadCount(reader));
                case 12:
                    int count = ReadCount(reader);
                    var dict = new Dictionary<byte, object>(count);
                    for (int i = 0; i < count; i++)
                    {
                        byte key = reader.ReadByte();
                        dict[key] = ReadValue(reader);
                    }
                    return dict;
                case TagCustom:
                    CustomType custom = FindCustom(reader.ReadByte());
                    return custom.Deserialize(reader.ReadBytes(ReadCount(reader)));
                default:   // object[] (11) or a typed array (10)
                    Type elementType = tag == 11 ? typeof(object) : ReadType(reader, tag).GetElementType();
                    Array array = Array.CreateInstance(elementType, ReadCount(reader));
                    for (int i = 0; i < array.Length; i++)
                    {
                        array.SetValue(ReadValue(reader), i);
                    }
                    return array;
            }
        }
    }
}
