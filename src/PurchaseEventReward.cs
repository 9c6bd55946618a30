/*
 * Reads and writes a reward entry of three integers in protocol buffer wire format. PurchaseEvent
 * writes and reads its reward list through these methods. Serialize writes all three values as
 * varints under keys 8, 16 and 24, and the readers decode those keys and skip any other. The three
 * stream readers differ only in how they stop: at the end of the stream, after a varint length
 * prefix, or after a byte count the caller gives. The readers set only the fields present in the
 * input, so missing values keep what the instance already held.
 */
using System;
using System.IO;

namespace creatures
{
    public partial class Response
    {
        
        [global::System.Serializable]
        public partial class PurchaseEventReward
        {
            
            /// <summary>
            /// Every field is written, even when it is zero. Each value is cast to ulong, so values
            /// from 0 to 127 take one byte and a negative value takes ten. For item_type 1,
            /// item_value 300 and item_sub_value 0, the output is 8, 1, 16, 172, 2, 24, 0.
            /// </summary>
            public static void Serialize(global::System.IO.Stream stream, PurchaseEventReward instance)
            {
                using(var memStream = new global::System.IO.MemoryStream(0))
                {
                    stream.WriteByte(8);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.item_type);
                    stream.WriteByte(16);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.item_value);
                    stream.WriteByte(24);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.item_sub_value);
                }
            }
            
            /// <summary>
            /// The output is exactly the serialized bytes, 6 for three small values.
            /// </summary>
            public static byte[] SerializeToBytes(PurchaseEventReward instance)
            {
                using(var stream = new System.IO.MemoryStream())
                {
                    Serialize(stream, instance);
                    return stream.ToArray();
                }
            }
            
            /// <summary>
            /// Helper: Put serialized results with a length prefix into a stream
            /// </summary>
            public static void SerializeLengthDelimited(System.IO.Stream stream, PurchaseEventReward instance)
            {
                // Puts the varint body length before the bytes. PurchaseEvent.Serialize writes its
                // own prefix from a scratch stream instead of calling this helper.
                byte[] data = PurchaseEventReward.SerializeToBytes(instance);
                global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, (uint)data.Length);
                stream.Write(data, 0, data.Length);
            }
            
            /// <summary>
            /// Reads to the end of the stream, so the stream must hold a single reward.
            /// </summary>
            public static PurchaseEventReward Deserialize(global::System.IO.Stream stream)
            {
                PurchaseEventReward instance = new PurchaseEventReward();
                Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object into the given instance until the end of the stream
            /// </summary>
            public static PurchaseEventReward Deserialize(global::System.IO.Stream stream, PurchaseEventReward instance)
            {
                // The loop stops only when ReadByte returns -1. A key with no value after it fails
                // inside the parser call, not here.
                while(true)
                {
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        break;
                    switch(keyByte)
                    {
                        case 8:
                            // Reads 64 bits and keeps the low 32 bits, which restores negative
                            // values that Serialize sign-extended.
                            instance.item_type = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.item_value = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 24:
                            instance.item_sub_value = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        default:
                            {
                                // Unknown keys are skipped. Field 0 means the reader is
                                // misaligned, so it throws.
                                var key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                                if (key.Field == 0)
                                    throw new global::System.IO.InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
                                continue;
                            }
                    }
                }
                return instance;
            }
            
            /// <summary>
            /// Read an object, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEventReward DeserializeLengthDelimited(System.IO.Stream stream)
            {
                PurchaseEventReward instance = new PurchaseEventReward();
                PurchaseEventReward.DeserializeLengthDelimited(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEventReward DeserializeLengthDelimited(System.IO.Stream stream, PurchaseEventReward instance)
            {
                // PurchaseEvent's readers call the one-argument overload of this method for each
                // key-26 entry. This loop must end exactly at that entry's boundary so the outer
                // reader can continue. Stream.Position requires a seekable stream.
                long length = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                long endPosition = length + stream.Position;
                while(true)
                {
                    // Landing on endPosition ends the entry. Passing it means a varint ran across
                    // the entry's stated length.
                    if(stream.Position >= endPosition)
                    {
                        if(stream.Position == endPosition)
                            break;
                        else
                            throw new global::System.InvalidOperationException("Read past max limit");
                    }
                    // The stream ending inside an entry means its length prefix is larger than the
                    // remaining data.
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        throw new global::System.IO.EndOfStreamException();
                    switch(keyByte)
                    {
                        case 8:
                            instance.item_type = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.item_value = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 24:
                            instance.item_sub_value = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        default:
                            {
                                var key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                                if (key.Field == 0)
                                    throw new global::System.IO.InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
                                continue;
                            }
                    }
                }
                return instance;
            }
            
            /// <summary>
            /// Read the given number of bytes, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEventReward DeserializeLength(System.IO.Stream stream, int length)
            {
                PurchaseEventReward instance = new PurchaseEventReward();
                PurchaseEventReward.DeserializeLength(stream, length, instance);
                return instance;
            }
            
            /// <summary>
            /// Read the given number of bytes, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEventReward DeserializeLength(System.IO.Stream stream, int length, PurchaseEventReward instance)
            {
                // The end is fixed from the current position and the caller's length. For example,
                // Position 20 with length 6 reads up to position 26.
                long endPosition = stream.Position + length;
                while(true)
                {
                    // The bound is checked before each key, so a single varint can cross it; that
                    // case throws.
                    if(stream.Position >= endPosition)
                    {
                        if(stream.Position == endPosition)
                            break;
                        else
                            throw new global::System.InvalidOperationException("Read past max limit");
                    }
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        throw new global::System.IO.EndOfStreamException();
                    switch(keyByte)
                    {
                        case 8:
                            instance.item_type = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.item_value = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 24:
                            instance.item_sub_value = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        default:
                            {
                                var key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                                if (key.Field == 0)
                                    throw new global::System.IO.InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                global::SilentOrbit.ProtocolBuffers.ProtocolParser.SkipKey(stream, key);
                                continue;
                            }
                    }
                }
                return instance;
            }
            
            /// <summary>
            /// Create an instance from the serialized bytes
            /// </summary>
            public static PurchaseEventReward Deserialize(byte[] buffer)
            {
                // A fresh instance starts with all three values at 0, and an empty array leaves
                // them there.
                var instance = new PurchaseEventReward();
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    PurchaseEventReward.Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Create an instance from the serialized bytes (returns given instance if the bytes are zero length)
            /// </summary>
            public static PurchaseEventReward Deserialize(byte[] buffer, PurchaseEventReward instance)
            {
                // Only the values found in the buffer are replaced; the others keep the instance's
                // earlier state.
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    PurchaseEventReward.Deserialize(stream, instance);
                return instance;
            }
            /// <summary>
            /// Each ID shifted left three bits gives the varint key: 1 gives 8, 2 gives 16 and 3
            /// gives 24.
            /// </summary>
            public const int item_typeFieldID = 1;
            
            public const int item_valueFieldID = 2;
            
            public const int item_sub_valueFieldID = 3;
            #region Properties
            private int _item_type;
            
            public int item_type
            {
                get { return _item_type; }
                set { _item_type = value; }
            }
            /// <summary>
            /// The explicit 0 equals the default, and Serialize writes this field even when it is
            /// 0.
            /// </summary>
            private int _item_value = 0;
            
            public int item_value
            {
                get { return _item_value; }
                set { _item_value = value; }
            }
            private int _item_sub_value = 0;
            
            public int item_sub_value
            {
                get { return _item_sub_value; }
                set { _item_sub_value = value; }
            }
            #endregion
        }
    }
}
