/*
 * Writes a friend record to protocol buffer wire format. Serialize emits up to eleven fields in
 * field-number order, each as a one-byte key followed by its value. SerializeToBytes runs
 * Serialize into a fresh MemoryStream and returns the bytes. SerializeLengthDelimited puts the
 * byte count of those bytes in front of them as a varint, so a reader can tell where the record
 * ends among other data. The properties are plain wrappers over backing fields, with no checks on
 * the values.
 */
using System.IO;
using System.Text;

namespace creatures
{
    public partial class Response
    {
        
        public partial class FriendInfo
        {
        
            /// <summary>
            /// Every integer and bool field is written, even when it is zero. Only the two strings
            /// can be left out. Ints and longs are cast to ulong, so a negative int such as -1 is
            /// sign-extended to 0xFFFFFFFFFFFFFFFF and takes ten varint bytes.
            /// </summary>
            public static void Serialize(global::System.IO.Stream stream, FriendInfo instance)
            {
                using(var memStream = new global::System.IO.MemoryStream(0))
                {
                    // Key 8 is field 1 shifted left three bits, OR'd with wire type 0 (varint).
                    stream.WriteByte(8);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.user_id);
                    if(instance.nickname != null)
                    {
                        // Key 18 is field 2 with wire type 2 (length-delimited). WriteBytes writes
                        // the UTF-8 byte count as a varint and then the bytes. An empty nickname
                        // is still written, as key 18 plus length 0, while a null nickname leaves
                        // the field out entirely.
                        stream.WriteByte(18);
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.nickname));
                    }
                    stream.WriteByte(24);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.rank);
                    stream.WriteByte(32);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.league);
                    stream.WriteByte(40);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.leader_creature_data_id);
                    stream.WriteByte(48);
                    // Field 6 holds a bool, which goes out as a one-byte varint under key 48.
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBool(stream, instance.is_online);
                    stream.WriteByte(56);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.last_logout_time);
                    stream.WriteByte(64);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.rent_time);
                    stream.WriteByte(72);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.present_time);
                    if(instance.guild_name != null)
                    {
                        // Key 82 is field 10 with wire type 2. As with nickname, a null guild name
                        // omits the field.
                        stream.WriteByte(82);
                        global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteBytes(stream, global::System.Text.Encoding.UTF8.GetBytes(instance.guild_name));
                    }
                    // Key 88 is field 11 with wire type 0. It is the last field written.
                    stream.WriteByte(88);
                    global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt64(stream, (ulong)instance.guild_mark);
                }
            }
            
            /// <summary>
            /// ToArray copies only the bytes written, so the array's length equals the serialized
            /// size.
            /// </summary>
            public static byte[] SerializeToBytes(FriendInfo instance)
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
            public static void SerializeLengthDelimited(System.IO.Stream stream, FriendInfo instance)
            {
                // The record is serialized in full first because the length prefix must be known
                // before the body can follow it. For example, a 30-byte body is written as the
                // single varint byte 30 followed by those 30 bytes.
                byte[] data = FriendInfo.SerializeToBytes(instance);
                global::SilentOrbit.ProtocolBuffers.ProtocolParser.WriteUInt32(stream, (uint)data.Length);
                stream.Write(data, 0, data.Length);
            }
            #region Properties
            private int _user_id;
            
            public int user_id
            {
                get { return _user_id; }
                set { _user_id = value; }
            }
            private string _nickname;
            
            public string nickname
            {
                get { return _nickname; }
                set { _nickname = value; }
            }
            private int _rank;
            
            public int rank
            {
                get { return _rank; }
                set { _rank = value; }
            }
            private int _league;
            
            public int league
            {
                get { return _league; }
                set { _league = value; }
            }
            private int _leader_creature_data_id;
            
            public int leader_creature_data_id
            {
                get { return _leader_creature_data_id; }
                set { _leader_creature_data_id = value; }
            }
            private bool _is_online;
            
            public bool is_online
            {
                get { return _is_online; }
                set { _is_online = value; }
            }
            private long _last_logout_time;
            
            public long last_logout_time
            {
                get { return _last_logout_time; }
                set { _last_logout_time = value; }
            }
            private long _rent_time;
            
            public long rent_time
            {
                get { return _rent_time; }
                set { _rent_time = value; }
            }
            private long _present_time;
            
            public long present_time
            {
                get { return _present_time; }
                set { _present_time = value; }
            }
            private string _guild_name;
            
            public string guild_name
            {
                get { return _guild_name; }
                set { _guild_name = value; }
            }
            /// <summary>
            /// The explicit 0 is the same as the default. Serialize sends this field in every case,
            /// so 0 still appears on the wire as key 88 followed by byte 0.
            /// </summary>
            private int _guild_mark = 0;
            
            public int guild_mark
            {
                get { return _guild_mark; }
                set { _guild_mark = value; }
            }
            #endregion
        }
    }
}
