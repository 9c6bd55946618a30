/*
 * Reads and writes a purchase-event record in protocol buffer wire format. The record holds two
 * integers, a repeated list of nested reward messages and a receive flag. Serialize writes each
 * reward through PurchaseEventReward.Serialize into a reused scratch MemoryStream, so it can put
 * the nested bytes' length in front of them. Each reader hands key 26 to
 * PurchaseEventReward.DeserializeLengthDelimited to read one reward. The three stream readers
 * differ only in where they stop: at the end of the stream, after a varint length prefix, or after
 * a byte count the caller gives. The readers that take an instance add to its existing reward list
 * and reset only the receive flag.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace creatures
{
    public partial class Response
    {
        
        [global::System.Serializable]
        public partial class PurchaseEvent
        {
        public PurchaseEvent()
        {
        }
            #region Properties
            
            /// <summary>
            /// The field IDs match the key bytes used below. Field 1 is key 8 and field 2 is key
            /// 16. Field 3 is key 26 because it is length-delimited (3 &lt;&lt; 3 | 2), and field 4
            /// is key 32.
            /// </summary>
            public const int reward_noFieldID = 1;
            
            public const int reward_countFieldID = 2;
            
            public const int reward_listFieldID = 3;
            
            public const int is_enable_receiveFieldID = 4;
            private int _reward_no = 0;
            
            public int reward_no
            {
                get { return _reward_no; }
                set { _reward_no = value; }
            }
            private int _reward_count;
            
            public int reward_count
            {
                get { return _reward_count; }
                set { _reward_count = value; }
            }
            /// <summary>
            /// Stays null until it is set or a reader creates it. Serialize treats null like an
            /// empty list and writes no field-3 entries.
            /// </summary>
            private List<PurchaseEventReward> _reward_list;
            
            /// <summary>
            /// 報酬リスト
            /// </summary>
            public List<PurchaseEventReward> reward_list
            {
                get { return _reward_list; }
                set { _reward_list = value; }
            }
            private bool _is_enable_receive = false;
            
            /// <summary>
            /// 受取り可能フラグ
            /// </summary>
            public bool is_enable_receive
            {
                get { return _is_enable_receive; }
                set { _is_enable_receive = value; }
            }
            #endregion
        
            /// <summary>
            /// Fields are written in number order. Each list entry becomes its own key-26 record,
            /// so a list of three rewards produces three records. An empty or null list produces
            /// none.
            /// </summary>
            public static void Serialize(global::System.IO.Stream stream, PurchaseEvent instance)
            {
                // The scratch stream starts with capacity 0 and grows as needed. It is reused for
                // every entry and disposed when the method ends.
                using(var memStream = new global::System.IO.MemoryStream(0))
                {
                    stream.WriteByte(8);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_no);
                    stream.WriteByte(16);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.reward_count);
                    if(instance.reward_list != null)
                    {
                        foreach(var entry in instance.reward_list)
                        {
                            stream.WriteByte(26);
                            // Resetting the length throws away the previous entry's bytes. Without
                            // it, the second entry would be appended after the first, and its
                            // prefix would cover both.
                            memStream.SetLength(0);
                            PurchaseEventReward.Serialize(memStream, entry);
                            // This is the length of this entry alone. For example, a reward whose
                            // three values are each below 128 is 6 bytes: three one-byte keys plus
                            // three one-byte varints.
                            var buffer = (uint)memStream.Length;
                            global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, buffer);
                            // GetBuffer returns the internal array, which can be longer than the
                            // data written. Only the first buffer bytes are copied, so spare
                            // capacity never reaches the output.
                            stream.Write(memStream.GetBuffer(), 0, (int)buffer);
                        }
                    }
                    stream.WriteByte(32);
                    // The flag is written in every case, including false, as key 32 followed by
                    // one byte.
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBool(stream, instance.is_enable_receive);
                }
            }
            
            /// <summary>
            /// ToArray returns only the bytes written, not the stream's spare capacity.
            /// </summary>
            public static byte[] SerializeToBytes(PurchaseEvent instance)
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
            public static void SerializeLengthDelimited(System.IO.Stream stream, PurchaseEvent instance)
            {
                // Serializing to an array first gives the length that must come before the body.
                byte[] data = PurchaseEvent.SerializeToBytes(instance);
                global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, (uint)data.Length);
                stream.Write(data, 0, data.Length);
            }
            
            /// <summary>
            /// Reads until the stream ends, so the stream must contain this record and nothing
            /// more.
            /// </summary>
            public static PurchaseEvent Deserialize(global::System.IO.Stream stream)
            {
                PurchaseEvent instance = new PurchaseEvent();
                Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object into the given instance until the end of the stream
            /// </summary>
            public static PurchaseEvent Deserialize(global::System.IO.Stream stream, PurchaseEvent instance)
            {
                // An existing list is kept and added to. Decoding twice into the same instance
                // therefore collects the rewards from both inputs.
                if(instance.reward_list == null)
                    instance.reward_list = new List<PurchaseEventReward>();
                // Only the flag goes back to its default. reward_no and reward_count keep their
                // earlier values when the input leaves them out.
                instance.is_enable_receive = false;
                while(true)
                {
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        break;
                    switch(keyByte)
                    {
                        case 8:
                            // The varint is read as 64 bits and cast to int, which keeps the low
                            // 32 bits. This restores a negative value that Serialize sign-extended
                            // to ten bytes.
                            instance.reward_no = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.reward_count = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 26:
                            // The nested reward starts with its own varint length. The reward
                            // reader consumes that prefix and exactly that many bytes, then
                            // control returns here for the next key.
                            instance.reward_list.Add(global::creatures.Response.PurchaseEventReward.DeserializeLengthDelimited(stream));
                            continue;
                        case 32:
                            instance.is_enable_receive = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
                            continue;
                        default:
                            {
                                // Unknown keys are decoded in full and their values skipped. Field
                                // 0 is rejected because valid data never contains it.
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
            public static PurchaseEvent DeserializeLengthDelimited(System.IO.Stream stream)
            {
                PurchaseEvent instance = new PurchaseEvent();
                PurchaseEvent.DeserializeLengthDelimited(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEvent DeserializeLengthDelimited(System.IO.Stream stream, PurchaseEvent instance)
            {
                if(instance.reward_list == null)
                    instance.reward_list = new List<PurchaseEventReward>();
                instance.is_enable_receive = false;
                // The length prefix is a varint, and the end is measured from the position just
                // after it. For example, if the prefix leaves Position at 4 and holds 10,
                // endPosition is 14. Stream.Position needs a seekable stream.
                long length = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                long endPosition = length + stream.Position;
                while(true)
                {
                    // The normal exit is landing exactly on endPosition. Passing it means a
                    // field's value ran across the boundary, so the bytes do not agree with their
                    // prefix.
                    if(stream.Position >= endPosition)
                    {
                        if(stream.Position == endPosition)
                            break;
                        else
                            throw new global::System.InvalidOperationException("Read past max limit");
                    }
                    // Reaching the end of the stream before endPosition means the prefix claimed
                    // more bytes than the stream holds.
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        throw new global::System.IO.EndOfStreamException();
                    switch(keyByte)
                    {
                        case 8:
                            instance.reward_no = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.reward_count = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 26:
                            instance.reward_list.Add(global::creatures.Response.PurchaseEventReward.DeserializeLengthDelimited(stream));
                            continue;
                        case 32:
                            instance.is_enable_receive = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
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
            public static PurchaseEvent DeserializeLength(System.IO.Stream stream, int length)
            {
                PurchaseEvent instance = new PurchaseEvent();
                PurchaseEvent.DeserializeLength(stream, length, instance);
                return instance;
            }
            
            /// <summary>
            /// Read the given number of bytes, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEvent DeserializeLength(System.IO.Stream stream, int length, PurchaseEvent instance)
            {
                if(instance.reward_list == null)
                    instance.reward_list = new List<PurchaseEventReward>();
                instance.is_enable_receive = false;
                // This is the same bounded loop as the length-delimited reader, but no prefix is
                // read. A length of 0 reads nothing and returns the instance with only the list
                // and flag defaults applied. A negative length puts endPosition behind Position,
                // so the first check throws.
                long endPosition = stream.Position + length;
                while(true)
                {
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
                            instance.reward_no = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.reward_count = (int)global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 26:
                            instance.reward_list.Add(global::creatures.Response.PurchaseEventReward.DeserializeLengthDelimited(stream));
                            continue;
                        case 32:
                            instance.is_enable_receive = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadBool(stream);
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
            public static PurchaseEvent Deserialize(byte[] buffer)
            {
                // A fresh instance gets a new empty list. An empty array therefore returns zeros,
                // an empty list and false.
                var instance = new PurchaseEvent();
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    PurchaseEvent.Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Create an instance from the serialized bytes (returns given instance if the bytes are zero length)
            /// </summary>
            public static PurchaseEvent Deserialize(byte[] buffer, PurchaseEvent instance)
            {
                // Because the caller's instance is reused, rewards are appended to any list it
                // already has.
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    PurchaseEvent.Deserialize(stream, instance);
                return instance;
            }
        }
    }
}
