/*
 * Reads and writes a record of five optional strings in protocol buffer wire format. Serialize
 * writes each string that is not null as a length-delimited UTF-8 field. The readers decode the
 * same five keys with ReadString and skip any other key. The three stream readers share one switch
 * and differ only in where they stop: at the end of the stream, after a varint length prefix, or
 * after a byte count the caller gives. No reader resets fields first, so reading into an existing
 * instance replaces only the strings present in the input.
 */
using System;
using System.IO;
using System.Text;

namespace creatures
{
    public partial class Response
    {
        
        [global::System.Serializable]
        public partial class PurchaseEventBanner
        {
        public PurchaseEventBanner()
        {
        }
            #region Properties
            
            /// <summary>
            /// Every field uses wire type 2, so the key bytes are 10, 18, 26, 34 and 42 (field
            /// &lt;&lt; 3 | 2).
            /// </summary>
            public const int purchase_event_bannerFieldID = 1;
            
            public const int use_event_bannerFieldID = 2;
            
            public const int user_rank_achieveFieldID = 3;
            
            public const int attendance_eventFieldID = 4;
            
            public const int event_gacha_achieveFieldID = 5;
            /// <summary>
            /// Null means absent. Serialize leaves a null string out, and a reader leaves it null
            /// unless its key appears.
            /// </summary>
            private string _purchase_event_banner;
            
            public string purchase_event_banner
            {
                get { return _purchase_event_banner; }
                set { _purchase_event_banner = value; }
            }
            private string _use_event_banner;
            
            public string use_event_banner
            {
                get { return _use_event_banner; }
                set { _use_event_banner = value; }
            }
            private string _user_rank_achieve;
            
            public string user_rank_achieve
            {
                get { return _user_rank_achieve; }
                set { _user_rank_achieve = value; }
            }
            private string _attendance_event;
            
            public string attendance_event
            {
                get { return _attendance_event; }
                set { _attendance_event = value; }
            }
            private string _event_gacha_achieve;
            
            public string event_gacha_achieve
            {
                get { return _event_gacha_achieve; }
                set { _event_gacha_achieve = value; }
            }
            #endregion
        
            /// <summary>
            /// Fields go out in number order, with no length prefix for the record as a whole.
            /// SerializeLengthDelimited adds that prefix when the record sits among other data.
            /// </summary>
            public static void Serialize(global::System.IO.Stream stream, PurchaseEventBanner instance)
            {
                using(var memStream = new global::System.IO.MemoryStream(0))
                {
                    // An empty string is not treated like null. It is written as key 10 followed
                    // by a zero length byte.
                    if(instance.purchase_event_banner != null)
                    {
                        stream.WriteByte(10);
                        // The length is the UTF-8 byte count, not the character count. Three
                        // Japanese kana take 9 bytes, so the length written is 9.
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.purchase_event_banner));
                    }
                    if(instance.use_event_banner != null)
                    {
                        stream.WriteByte(18);
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.use_event_banner));
                    }
                    if(instance.user_rank_achieve != null)
                    {
                        stream.WriteByte(26);
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.user_rank_achieve));
                    }
                    if(instance.attendance_event != null)
                    {
                        stream.WriteByte(34);
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.attendance_event));
                    }
                    if(instance.event_gacha_achieve != null)
                    {
                        stream.WriteByte(42);
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.event_gacha_achieve));
                    }
                }
            }
            
            /// <summary>
            /// The fresh MemoryStream holds only this record, and ToArray returns exactly the bytes
            /// written.
            /// </summary>
            public static byte[] SerializeToBytes(PurchaseEventBanner instance)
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
            public static void SerializeLengthDelimited(System.IO.Stream stream, PurchaseEventBanner instance)
            {
                // For example, a record with only purchase_event_banner set to "ab" is 4 bytes:
                // key 10, length 2 and the two characters. The output is therefore the byte 4
                // followed by those 4 bytes.
                byte[] data = PurchaseEventBanner.SerializeToBytes(instance);
                global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, (uint)data.Length);
                stream.Write(data, 0, data.Length);
            }
            
            /// <summary>
            /// Reads until the stream ends, so any data after the record would be read as further
            /// fields.
            /// </summary>
            public static PurchaseEventBanner Deserialize(global::System.IO.Stream stream)
            {
                PurchaseEventBanner instance = new PurchaseEventBanner();
                Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object into the given instance until the end of the stream
            /// </summary>
            public static PurchaseEventBanner Deserialize(global::System.IO.Stream stream, PurchaseEventBanner instance)
            {
                // No defaults are applied. Strings missing from the input keep whatever the
                // instance already held.
                while(true)
                {
                    // The end of the stream (-1) is the only normal exit from this loop.
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        break;
                    switch(keyByte)
                    {
                        // If a key repeats, the later string wins. For example, two key-10 fields
                        // leave the second value in purchase_event_banner.
                        case 10:
                            instance.purchase_event_banner = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 18:
                            instance.use_event_banner = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 26:
                            instance.user_rank_achieve = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 34:
                            instance.attendance_event = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 42:
                            instance.event_gacha_achieve = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        default:
                            {
                                // Other keys are decoded and their values skipped. A zero field
                                // number means the reader is misaligned, so reading stops with an
                                // exception.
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
            public static PurchaseEventBanner DeserializeLengthDelimited(System.IO.Stream stream)
            {
                PurchaseEventBanner instance = new PurchaseEventBanner();
                PurchaseEventBanner.DeserializeLengthDelimited(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Read an object, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEventBanner DeserializeLengthDelimited(System.IO.Stream stream, PurchaseEventBanner instance)
            {
                // First reads the varint body length, then bounds the loop by the position just
                // after it. Stream.Position requires a seekable stream.
                long length = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadUInt32(stream);
                long endPosition = length + stream.Position;
                while(true)
                {
                    // The loop must land exactly on endPosition. Overshooting means a string ran
                    // past the length given in the prefix.
                    if(stream.Position >= endPosition)
                    {
                        if(stream.Position == endPosition)
                            break;
                        else
                            throw new global::System.InvalidOperationException("Read past max limit");
                    }
                    // The stream ending before endPosition means the prefix promised more bytes
                    // than exist.
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        throw new global::System.IO.EndOfStreamException();
                    switch(keyByte)
                    {
                        case 10:
                            instance.purchase_event_banner = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 18:
                            instance.use_event_banner = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 26:
                            instance.user_rank_achieve = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 34:
                            instance.attendance_event = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 42:
                            instance.event_gacha_achieve = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        default:
                            {
                                var key = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadKey((byte)keyByte, stream);
                                // This is the same field-0 guard as in the unbounded reader.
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
            public static PurchaseEventBanner DeserializeLength(System.IO.Stream stream, int length)
            {
                PurchaseEventBanner instance = new PurchaseEventBanner();
                PurchaseEventBanner.DeserializeLength(stream, length, instance);
                return instance;
            }
            
            /// <summary>
            /// Read the given number of bytes, DOES NOT SUPPORT NULL
            /// </summary>
            public static PurchaseEventBanner DeserializeLength(System.IO.Stream stream, int length, PurchaseEventBanner instance)
            {
                // With length 0 the loop exits at once and changes nothing. A negative length puts
                // endPosition behind Position, so the first check throws "Read past max limit".
                long endPosition = stream.Position + length;
                while(true)
                {
                    // Each key and its value are read completely before the bound is checked
                    // again. A string that crosses the limit is only caught afterwards.
                    if(stream.Position >= endPosition)
                    {
                        if(stream.Position == endPosition)
                            break;
                        else
                            throw new global::System.InvalidOperationException("Read past max limit");
                    }
                    // EndOfStreamException here means the caller's length is longer than the data
                    // that remains.
                    int keyByte = stream.ReadByte();
                    if(keyByte == -1)
                        throw new global::System.IO.EndOfStreamException();
                    switch(keyByte)
                    {
                        case 10:
                            instance.purchase_event_banner = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 18:
                            instance.use_event_banner = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 26:
                            instance.user_rank_achieve = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 34:
                            instance.attendance_event = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
                            continue;
                        case 42:
                            instance.event_gacha_achieve = global::SilentOrbit.ProtocolBuffers.ProtocolParser.ReadString(stream);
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
            public static PurchaseEventBanner Deserialize(byte[] buffer)
            {
                // Every string on a fresh instance starts null, so an empty array yields five
                // nulls.
                var instance = new PurchaseEventBanner();
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    PurchaseEventBanner.Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Create an instance from the serialized bytes (returns given instance if the bytes are zero length)
            /// </summary>
            public static PurchaseEventBanner Deserialize(byte[] buffer, PurchaseEventBanner instance)
            {
                // Only the strings found in the buffer are replaced on the given instance.
                using(var stream = new global::System.IO.MemoryStream(buffer))
                    PurchaseEventBanner.Deserialize(stream, instance);
                return instance;
            }
        }
    }
}
