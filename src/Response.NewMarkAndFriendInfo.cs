/*
 * Reads and writes protocol-buffer messages as types nested in Response, using the SilentOrbit
 * ProtocolParser helpers, and also declares UserRankInfo, which holds values only. NewMarkInfo and
 * FriendInfo each have three ways to decode. One reads to the end of the stream. One reads a
 * varint length prefix and then exactly that many bytes. One reads a byte count the caller
 * supplies. The other overloads only create an instance or wrap a buffer, then call the matching
 * decoder. Decoders first match a known single-byte key, then fall back to ProtocolParser.ReadKey,
 * reject field 0 and skip unknown fields. NewMarkInfo also serializes, writing every field in
 * field-number order; SerializeLengthDelimited buffers the body so it can write the length first.
 */
using SilentOrbit.ProtocolBuffers;
using System;
using System.Collections.Generic;
using System.IO;

namespace creatures
{
    public partial class Response
    {
        
        public partial class UserRankInfo
        {
            
            /// <summary>
            /// Holds one rank entry as plain auto-properties; nothing in this class reads or writes
            /// a stream.
            /// </summary>
            public int user_rank { get; set; }
            
            public int rank { get; set; }
            
            public string nickname { get; set; }
            
            public int guild_mark { get; set; }
            
            public string guild_name { get; set; }
            
            public int leader_creature_data_id { get; set; }
        }
        
        /// <summary>
        /// The field numbers 1–17 live both in the FieldID constants and in the literal key bytes
        /// in every method below, so a change to one must be repeated in the other.
        /// </summary>
        [global::System.Serializable]
        public class NewMarkInfo
        {
            /// <summary>
            /// These are field numbers on the wire. A key is the field number times 8 plus the wire
            /// type, so field 1 as a varint is 8 and field 15 is 120. From field 16 on, the key is
            /// 128 or more and needs two varint bytes, which is why the switches use only the
            /// constants for 16 and 17.
            /// </summary>
            public const int mail_countFieldID = 1;
            public const int advent_dungeon_listFieldID = 2;
            public const int has_battling_raidFieldID = 3;
            public const int has_response_friendFieldID = 4;
            public const int enable_purchase_eventFieldID = 5;
            public const int has_receive_rewardFieldID = 6;
            public const int has_receive_vip_creatureFieldID = 7;
            public const int enable_hard_mode_shopFieldID = 8;
            public const int enable_attendance_eventFieldID = 9;
            public const int has_receive_attendance_event_rewardFieldID = 10;
            public const int remain_lucky_ruby_countFieldID = 11;
            public const int enable_lucky_ruby_eventFieldID = 12;
            public const int enable_advent_shopFieldID = 13;
            public const int has_challenge_arena_noticeFieldID = 14;
            public const int has_challenge_arena_wave_rewardFieldID = 15;
            public const int has_challenge_tower_noticeFieldID = 16;
            public const int enable_main_shop_bannerFieldID = 17;
            
            /// <summary>
            /// advent_dungeon_list starts as null; the Deserialize methods create it on first use,
            /// and Serialize writes nothing for it while it is null.
            /// </summary>
            public NewMarkInfo() {}
            
            /// <summary>
            /// The Deserialize methods do not reset this value, so when an instance is reused and
            /// field 1 is absent, the previous count stays.
            /// </summary>
            public int mail_count { get; set; }
            
            /// <summary>
            /// Repeated field 2 in unpacked form: each element is its own key byte 16 followed by a
            /// varint.
            /// </summary>
            public List<int> advent_dungeon_list { get; set; }
            
            public bool has_battling_raid { get; set; }
            
            public bool has_response_friend { get; set; }
            
            public bool enable_purchase_event { get; set; }
            
            public bool has_receive_reward { get; set; }
            
            public bool has_receive_vip_creature { get; set; }
            
            public bool enable_hard_mode_shop { get; set; }
            
            public bool enable_attendance_event { get; set; }

            public bool has_receive_attendance_event_reward { get; set; }

            /// <summary>
            /// This is the only integer the Deserialize methods reset to 0 before reading.
            /// </summary>
            public int remain_lucky_ruby_count { get; set; }

            public bool enable_lucky_ruby_event { get; set; }

            public bool enable_advent_shop { get; set; }
            
            public bool has_challenge_arena_notice { get; set; }

            public bool has_challenge_arena_wave_reward { get; set; }

            public bool has_challenge_tower_notice { get; set; }

            public bool enable_main_shop_banner { get; set; }

            /// <summary>
            /// Reads until the stream ends, so the message must be the last data in the stream.
            /// </summary>
            public static NewMarkInfo Deserialize(Stream stream)
            {
                NewMarkInfo instance = new NewMarkInfo();
                Deserialize(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// Expects a varint length prefix before the message body, as written by
            /// SerializeLengthDelimited.
            /// </summary>
            public static NewMarkInfo DeserializeLengthDelimited(Stream stream)
            {
                NewMarkInfo instance = new NewMarkInfo();
                DeserializeLengthDelimited(stream, instance);
                return instance;
            }
            
            /// <summary>
            /// For a body whose size the caller already knows and that has no prefix in front of
            /// it.
            /// </summary>
            public static NewMarkInfo DeserializeLength(Stream stream, int length)
            {
                NewMarkInfo instance = new NewMarkInfo();
                DeserializeLength(stream, length, instance);
                return instance;
            }
            
            /// <summary>
            /// Wraps the whole buffer, so the buffer must hold exactly one message and nothing
            /// after it.
            /// </summary>
            public static NewMarkInfo Deserialize(byte[] buffer)
            {
                NewMarkInfo instance = new NewMarkInfo();
                using (var ms = new MemoryStream(buffer))
                    Deserialize(ms, instance);
                return instance;
            }

            /// <summary>
            /// Decodes into an existing instance; Deserialize(Stream, NewMarkInfo) decides which
            /// fields are reset first.
            /// </summary>
            public static NewMarkInfo Deserialize(byte[] buffer, NewMarkInfo instance)
            {
                using (var ms = new MemoryStream(buffer))
                	Deserialize(ms, instance);
                return instance;
            }

            public static NewMarkInfo Deserialize(Stream stream, NewMarkInfo instance)
            {
                // The list is created only when null and an existing list is not cleared, so
                // decoding into a reused instance appends to the entries already there.
                if(instance.advent_dungeon_list == null)
                    instance.advent_dungeon_list = new List<int>();
                // Flags and remain_lucky_ruby_count are cleared so that a field missing from the
                // message reads as false or 0; mail_count is not part of this reset.
                instance.has_battling_raid = false;
                instance.has_response_friend = false;
                instance.enable_purchase_event = false;
                instance.has_receive_reward = false;
                instance.has_receive_vip_creature = false;
                instance.enable_hard_mode_shop = false;
                instance.enable_attendance_event = false;
                instance.has_receive_attendance_event_reward = false;
                instance.remain_lucky_ruby_count = 0;
                instance.enable_lucky_ruby_event = false;
                instance.enable_advent_shop = false;
                instance.has_challenge_arena_notice = false;
                instance.has_challenge_arena_wave_reward = false;
                instance.has_challenge_tower_notice = false;
                instance.enable_main_shop_banner = false;
		// The loop ends only when ReadByte returns -1, so the end of the stream is the sole normal
		// exit.
		while (true)
                {
                    // Reads only the first key byte; for fields 1–15 with varint wire type, that
                    // byte is the whole key.
                    int keyByte = stream.ReadByte();
                    if (keyByte == -1)
                        break;
                    // Single-byte keys split as field = key >> 3 and wire type = key & 7; for
                    // example 24 gives field 3 with wire type 0, a varint.
                    switch (keyByte)
                    {
                        case 8:
                            // The varint is read as 64 bits and cast to int, which keeps the low
                            // 32 bits. A negative count, such as -1, is written by Serialize as a
                            // sign-extended ten-byte varint and comes back as -1.
                            instance.mail_count = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            // Each key 16 appends one element, so the list keeps the order of the
                            // elements on the wire.
                            instance.advent_dungeon_list.Add((int)ProtocolParser.ReadUInt64(stream));
                            continue;
                        case 24:
                            instance.has_battling_raid = ProtocolParser.ReadBool(stream);
                            continue;
                        case 32:
                            instance.has_response_friend = ProtocolParser.ReadBool(stream);
                            continue;
                        case 40:
                            instance.enable_purchase_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 48:
                            instance.has_receive_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        case 56:
                            instance.has_receive_vip_creature = ProtocolParser.ReadBool(stream);
                            continue;
                        case 64:
                            instance.enable_hard_mode_shop = ProtocolParser.ReadBool(stream);
                            continue;
                        case 72:
                            instance.enable_attendance_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 80:
                            instance.has_receive_attendance_event_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        case 88:
                            // Read the same way as mail_count, so values outside int range wrap to
                            // their low 32 bits.
                            instance.remain_lucky_ruby_count = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 96:
                            instance.enable_lucky_ruby_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 104:
                            instance.enable_advent_shop = ProtocolParser.ReadBool(stream);
                            continue;
                        case 112:
                            instance.has_challenge_arena_notice = ProtocolParser.ReadBool(stream);
                            continue;
                        case 120:
                            instance.has_challenge_arena_wave_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        // Any key not matched above, including the two-byte keys of fields 16 and
                        // 17, is decoded in full by ReadKey, which is given the byte already
                        // consumed.
                        default:
                            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
                            switch (key.Field)
                            {
                                // Field number 0 is never valid in protocol buffers, so it means
                                // the reader has lost its place in the stream.
                                case 0:
                                    throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                // Field 16's key is the bytes 128, 1, too large to match as one
                                // byte, so it is matched here by field number and wire type.
                                case has_challenge_tower_noticeFieldID:
                                    if (key.WireType == Wire.Varint)
                                    {
                                        instance.has_challenge_tower_notice = ProtocolParser.ReadBool(stream);
                                        continue;
                                    }
                                    break;
                                case enable_main_shop_bannerFieldID:
                                    if (key.WireType == Wire.Varint)
                                    {
                                        instance.enable_main_shop_banner = ProtocolParser.ReadBool(stream);
                                        continue;
                                    }
                                    break;
                                // Unknown field numbers are skipped according to their wire type,
                                // so a sender can add fields without breaking this reader.
                                default:
                                    ProtocolParser.SkipKey(stream, key);
                                    break;
                            }
                            continue;
                    }
                }
                return instance;
            }

            /// <summary>
            /// Decodes like Deserialize(Stream, NewMarkInfo) but stops at a limit taken from a
            /// varint length prefix that is read first.
            /// </summary>
            public static NewMarkInfo DeserializeLengthDelimited(Stream stream, NewMarkInfo instance)
            {
                if(instance.advent_dungeon_list == null)
                    instance.advent_dungeon_list = new List<int>();
                instance.has_battling_raid = false;
                instance.has_response_friend = false;
                instance.enable_purchase_event = false;
                instance.has_receive_reward = false;
                instance.has_receive_vip_creature = false;
                instance.enable_hard_mode_shop = false;
                instance.enable_attendance_event = false;
                instance.has_receive_attendance_event_reward = false;
                instance.remain_lucky_ruby_count = 0;
                instance.enable_lucky_ruby_event = false;
                instance.enable_advent_shop = false;
                instance.has_challenge_arena_notice = false;
                instance.has_challenge_arena_wave_reward = false;
                instance.has_challenge_tower_notice = false;
                instance.enable_main_shop_banner = false;
                // The prefix counts the bytes after itself: a prefix of 5 that leaves Position at
                // 10 gives a limit of 15.
                long limit = ProtocolParser.ReadUInt32(stream);
                limit += stream.Position;
                // The stream must report Position, which moves forward as each field is parsed.
                while(stream.Position < limit)
                {
                    int keyByte = stream.ReadByte();
                    // Unlike the unbounded reader, running out of data before limit is an error,
                    // because the prefix promised more bytes.
                    if (keyByte == -1)
                        throw new EndOfStreamException();
                    switch (keyByte)
                    {
                        case 8:
                            instance.mail_count = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.advent_dungeon_list.Add((int)ProtocolParser.ReadUInt64(stream));
                            continue;
                        case 24:
                            instance.has_battling_raid = ProtocolParser.ReadBool(stream);
                            continue;
                        case 32:
                            instance.has_response_friend = ProtocolParser.ReadBool(stream);
                            continue;
                        case 40:
                            instance.enable_purchase_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 48:
                            instance.has_receive_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        case 56:
                            instance.has_receive_vip_creature = ProtocolParser.ReadBool(stream);
                            continue;
                        case 64:
                            instance.enable_hard_mode_shop = ProtocolParser.ReadBool(stream);
                            continue;
                        case 72:
                            instance.enable_attendance_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 80:
                            instance.has_receive_attendance_event_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        case 88:
                            instance.remain_lucky_ruby_count = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 96:
                            instance.enable_lucky_ruby_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 104:
                            instance.enable_advent_shop = ProtocolParser.ReadBool(stream);
                            continue;
                        case 112:
                            instance.has_challenge_arena_notice = ProtocolParser.ReadBool(stream);
                            continue;
                        case 120:
                            instance.has_challenge_arena_wave_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        default:
                            // Same multi-byte key path as in the unbounded reader; any extra key
                            // bytes ReadKey consumes still count toward limit.
                            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
                            switch (key.Field)
                            {
                                case 0:
                                    throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                case has_challenge_tower_noticeFieldID:
                                    if (key.WireType == Wire.Varint)
                                    {
                                        instance.has_challenge_tower_notice = ProtocolParser.ReadBool(stream);
                                        continue;
                                    }
                                    break;
                                case enable_main_shop_bannerFieldID:
                                    if (key.WireType == Wire.Varint)
                                    {
                                        instance.enable_main_shop_banner = ProtocolParser.ReadBool(stream);
                                        continue;
                                    }
                                    break;
                                default:
                                    ProtocolParser.SkipKey(stream, key);
                                    break;
                            }
                            continue;
                    }
                }
                // Reached when the last value parsed ran past limit, meaning the prefix and the
                // content disagree.
                if(stream.Position != limit)
                    throw new InvalidOperationException("Read past max limit");
                return instance;
            }

            /// <summary>
            /// Works like the length-delimited reader, except that the caller supplies the byte
            /// count; a length of 0 reads nothing and leaves the reset defaults.
            /// </summary>
            public static NewMarkInfo DeserializeLength(Stream stream, int length, NewMarkInfo instance)
            {
                if(instance.advent_dungeon_list == null)
                    instance.advent_dungeon_list = new List<int>();
                instance.has_battling_raid = false;
                instance.has_response_friend = false;
                instance.enable_purchase_event = false;
                instance.has_receive_reward = false;
                instance.has_receive_vip_creature = false;
                instance.enable_hard_mode_shop = false;
                instance.enable_attendance_event = false;
                instance.has_receive_attendance_event_reward = false;
                instance.remain_lucky_ruby_count = 0;
                instance.enable_lucky_ruby_event = false;
                instance.enable_advent_shop = false;
                instance.has_challenge_arena_notice = false;
                instance.has_challenge_arena_wave_reward = false;
                instance.has_challenge_tower_notice = false;
                instance.enable_main_shop_banner = false;
                // The limit is an absolute position: with Position at 40 and a length of 12, the
                // loop stops at 52.
                long limit = stream.Position + length;
                while(stream.Position < limit)
                {
                    int keyByte = stream.ReadByte();
                    if (keyByte == -1)
                        throw new EndOfStreamException();
                    switch (keyByte)
                    {
                        case 8:
                            instance.mail_count = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 16:
                            instance.advent_dungeon_list.Add((int)ProtocolParser.ReadUInt64(stream));
                            continue;
                        case 24:
                            instance.has_battling_raid = ProtocolParser.ReadBool(stream);
                            continue;
                        case 32:
                            instance.has_response_friend = ProtocolParser.ReadBool(stream);
                            continue;
                        case 40:
                            instance.enable_purchase_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 48:
                            instance.has_receive_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        case 56:
                            instance.has_receive_vip_creature = ProtocolParser.ReadBool(stream);
                            continue;
                        case 64:
                            instance.enable_hard_mode_shop = ProtocolParser.ReadBool(stream);
                            continue;
                        case 72:
                            instance.enable_attendance_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 80:
                            instance.has_receive_attendance_event_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        case 88:
                            instance.remain_lucky_ruby_count = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 96:
                            instance.enable_lucky_ruby_event = ProtocolParser.ReadBool(stream);
                            continue;
                        case 104:
                            instance.enable_advent_shop = ProtocolParser.ReadBool(stream);
                            continue;
                        case 112:
                            instance.has_challenge_arena_notice = ProtocolParser.ReadBool(stream);
                            continue;
                        case 120:
                            instance.has_challenge_arena_wave_reward = ProtocolParser.ReadBool(stream);
                            continue;
                        default:
                            // Multi-byte keys are handled as in the other readers and are bounded
                            // by the same limit.
                            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
                            switch (key.Field)
                            {
                                case 0:
                                    throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                                case has_challenge_tower_noticeFieldID:
                                    if (key.WireType == Wire.Varint)
                                    {
                                        instance.has_challenge_tower_notice = ProtocolParser.ReadBool(stream);
                                        continue;
                                    }
                                    break;
                                case enable_main_shop_bannerFieldID:
                                    if (key.WireType == Wire.Varint)
                                    {
                                        instance.enable_main_shop_banner = ProtocolParser.ReadBool(stream);
                                        continue;
                                    }
                                    break;
                                default:
                                    ProtocolParser.SkipKey(stream, key);
                                    break;
                            }
                            continue;
                    }
                }
                // An overrun past the caller's length is reported the same way as an overrun past
                // a prefix.
                if(stream.Position != limit)
                    throw new InvalidOperationException("Read past max limit");
                return instance;
            }

            /// <summary>
            /// Writes every field in field-number order, including false flags and zero counts,
            /// straight to the caller's stream with no length prefix.
            /// </summary>
            public static void Serialize(Stream stream, NewMarkInfo instance)
            {
                using (var ms = new MemoryStream())
                {
                    {
                        // The field 1 key is 8 (1 << 3 | 0), followed by the count as a varint;
                        // because of the ulong cast, a negative int becomes a ten-byte varint.
                        stream.WriteByte(8);
                        ProtocolParser.WriteUInt64(stream, (ulong)instance.mail_count);
                    }
                    // A null list writes nothing, and that reads back as an empty list.
                    if (instance.advent_dungeon_list != null)
                    foreach (var item in instance.advent_dungeon_list)
                    {
                        stream.WriteByte(16);
                        ProtocolParser.WriteUInt64(stream, (ulong)item);
                    }
                    // Each flag is its single key byte followed by the flag value as a varint.
                    stream.WriteByte(24);
                    ProtocolParser.WriteBool(stream, instance.has_battling_raid);
                    stream.WriteByte(32);
                    ProtocolParser.WriteBool(stream, instance.has_response_friend);
                    stream.WriteByte(40);
                    ProtocolParser.WriteBool(stream, instance.enable_purchase_event);
                    stream.WriteByte(48);
                    ProtocolParser.WriteBool(stream, instance.has_receive_reward);
                    stream.WriteByte(56);
                    ProtocolParser.WriteBool(stream, instance.has_receive_vip_creature);
                    stream.WriteByte(64);
                    ProtocolParser.WriteBool(stream, instance.enable_hard_mode_shop);
                    stream.WriteByte(72);
                    ProtocolParser.WriteBool(stream, instance.enable_attendance_event);
                    stream.WriteByte(80);
                    ProtocolParser.WriteBool(stream, instance.has_receive_attendance_event_reward);
                    stream.WriteByte(88);
                    ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_lucky_ruby_count);
                    stream.WriteByte(96);
                    ProtocolParser.WriteBool(stream, instance.enable_lucky_ruby_event);
                    stream.WriteByte(104);
                    ProtocolParser.WriteBool(stream, instance.enable_advent_shop);
                    stream.WriteByte(112);
                    ProtocolParser.WriteBool(stream, instance.has_challenge_arena_notice);
                    stream.WriteByte(120);
                    ProtocolParser.WriteBool(stream, instance.has_challenge_arena_wave_reward);
                    // The field 16 key is 16 << 3 = 128, which does not fit in seven bits. Its
                    // varint is two bytes: 128 (low bits 0 with the continuation bit set), then 1.
                    stream.Write(new byte[]{128,1},0,2);
                    ProtocolParser.WriteBool(stream, instance.has_challenge_tower_notice);
                    // The field 17 key is 17 << 3 = 136. Its low seven bits are 8, which becomes
                    // 136 once the continuation bit is set, and 136 >> 7 = 1 goes in the second
                    // byte.
                    stream.Write(new byte[]{136,1},0,2);
                    ProtocolParser.WriteBool(stream, instance.enable_main_shop_banner);
                }
            }
            /// <summary>
            /// Buffers the message in memory so that its length is known; SerializeLengthDelimited
            /// depends on this.
            /// </summary>
            public static byte[] SerializeToBytes(NewMarkInfo instance)
            {
                using (var ms = new MemoryStream())
                {
                	Serialize(ms, instance);
                    return ms.ToArray();
                }
            }
            
            /// <summary>
            /// Writes the byte count as a varint before the body, the layout
            /// DeserializeLengthDelimited expects; a 40-byte body gets the single prefix byte 40.
            /// </summary>
            public static void SerializeLengthDelimited(Stream stream, NewMarkInfo instance)
            {
                byte[] data = SerializeToBytes(instance);
                ProtocolParser.WriteUInt32(stream, (uint)data.Length);
                stream.Write(data, 0, data.Length);
            }
        }
        
        [global::System.Serializable]
        public partial class FriendInfo
        {
            /// <summary>
            /// Field numbers 1–11 are all below 16, so every expected key fits in one byte and the
            /// readers match each known field by its key byte.
            /// </summary>
            public const int user_idFieldID = 1;
            public const int nicknameFieldID = 2;
            public const int rankFieldID = 3;
            public const int leagueFieldID = 4;
            public const int leader_creature_data_idFieldID = 5;
            public const int is_onlineFieldID = 6;
            public const int last_logout_timeFieldID = 7;
            public const int rent_timeFieldID = 8;
            public const int present_timeFieldID = 9;
            public const int guild_nameFieldID = 10;
            public const int guild_markFieldID = 11;
            
            public FriendInfo() {}

            /// <summary>
            /// Decodes a FriendInfo that fills the rest of the stream.
            /// </summary>
            public static FriendInfo Deserialize(Stream stream)
            {
                FriendInfo instance = new FriendInfo();
                Deserialize(stream, instance);
                return instance;
            }
            
            public static FriendInfo DeserializeLengthDelimited(Stream stream)
            {
                FriendInfo instance = new FriendInfo();
                DeserializeLengthDelimited(stream, instance);
                return instance;
            }
            
            public static FriendInfo DeserializeLength(Stream stream, int length)
            {
                FriendInfo instance = new FriendInfo();
                DeserializeLength(stream, length, instance);
                return instance;
            }
            
            /// <summary>
            /// The buffer must contain exactly one FriendInfo, because decoding runs to the end of
            /// the buffer.
            /// </summary>
            public static FriendInfo Deserialize(byte[] buffer)
            {
                FriendInfo instance = new FriendInfo();
                using (var ms = new MemoryStream(buffer))
                    Deserialize(ms, instance);
                return instance;
            }

            public static FriendInfo Deserialize(byte[] buffer, FriendInfo instance)
            {
                using (var ms = new MemoryStream(buffer))
                	Deserialize(ms, instance);
                return instance;
            }

            /// <summary>
            /// Only is_online is reset; every other field keeps its old value when the message
            /// leaves it out, so a reused instance can mix old and new data.
            /// </summary>
            public static FriendInfo Deserialize(Stream stream, FriendInfo instance)
            {
                instance.is_online = false;
		while (true)
                {
                    int keyByte = stream.ReadByte();
                    if (keyByte == -1)
                        break;
                    switch (keyByte)
                    {
                        case 8:
                            instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        // Key 18 is field 2 with wire type 2 (2 << 3 | 2), a length-prefixed UTF-8
                        // string.
                        case 18:
                            instance.nickname = ProtocolParser.ReadString(stream);
                            continue;
                        case 24:
                            instance.rank = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 32:
                            instance.league = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 40:
                            instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 48:
                            instance.is_online = ProtocolParser.ReadBool(stream);
                            continue;
                        case 56:
                            // Time values are read as 64-bit varints and cast to long, so they do
                            // not lose bits the way the int fields do.
                            instance.last_logout_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 64:
                            instance.rent_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 72:
                            instance.present_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        // Key 82 is field 10 with wire type 2 (10 << 3 | 2), the guild name
                        // string.
                        case 82:
                            instance.guild_name = ProtocolParser.ReadString(stream);
                            continue;
                        case 88:
                            instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        // Any other key is checked for field 0 and then skipped. This includes a
                        // known field number sent with an unexpected wire type, such as field 2 as
                        // a varint (key 16).
                        default:
                            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
                            switch (key.Field)
                            {
                                case 0:
                                    throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                            }
                            ProtocolParser.SkipKey(stream, key);
                            continue;
                    }
                }
                return instance;
            }

            /// <summary>
            /// The bounded version: reads a varint length prefix and stops at Position plus that
            /// length.
            /// </summary>
            public static FriendInfo DeserializeLengthDelimited(Stream stream, FriendInfo instance)
            {
                instance.is_online = false;
                // ReadUInt32 returns the prefix, which is widened to long before Position is
                // added, so the sum is computed in 64 bits.
                long limit = ProtocolParser.ReadUInt32(stream);
                limit += stream.Position;
                while(stream.Position < limit)
                {
                    int keyByte = stream.ReadByte();
                    // Data ending before limit means the prefix claimed more bytes than the stream
                    // holds.
                    if (keyByte == -1)
                        throw new EndOfStreamException();
                    switch (keyByte)
                    {
                        case 8:
                            instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 18:
                            instance.nickname = ProtocolParser.ReadString(stream);
                            continue;
                        case 24:
                            instance.rank = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 32:
                            instance.league = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 40:
                            instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 48:
                            instance.is_online = ProtocolParser.ReadBool(stream);
                            continue;
                        case 56:
                            instance.last_logout_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 64:
                            instance.rent_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 72:
                            instance.present_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 82:
                            instance.guild_name = ProtocolParser.ReadString(stream);
                            continue;
                        case 88:
                            instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        default:
                            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
                            switch (key.Field)
                            {
                                case 0:
                                    throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                            }
                            ProtocolParser.SkipKey(stream, key);
                            continue;
                    }
                }
                // Thrown when a string or varint crossed the end promised by the prefix.
                if(stream.Position != limit)
                    throw new InvalidOperationException("Read past max limit");
                return instance;
            }

            /// <summary>
            /// The caller supplies the byte count; as in the other bounded readers, the stream's
            /// Position must be readable.
            /// </summary>
            public static FriendInfo DeserializeLength(Stream stream, int length, FriendInfo instance)
            {
                instance.is_online = false;
                // With Position at 0 and a length of 30, parsing stops once Position reaches 30.
                long limit = stream.Position + length;
                while(stream.Position < limit)
                {
                    int keyByte = stream.ReadByte();
                    if (keyByte == -1)
                        throw new EndOfStreamException();
                    switch (keyByte)
                    {
                        case 8:
                            instance.user_id = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 18:
                            instance.nickname = ProtocolParser.ReadString(stream);
                            continue;
                        case 24:
                            instance.rank = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 32:
                            instance.league = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 40:
                            instance.leader_creature_data_id = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 48:
                            instance.is_online = ProtocolParser.ReadBool(stream);
                            continue;
                        case 56:
                            instance.last_logout_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 64:
                            instance.rent_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 72:
                            instance.present_time = (long)ProtocolParser.ReadUInt64(stream);
                            continue;
                        case 82:
                            instance.guild_name = ProtocolParser.ReadString(stream);
                            continue;
                        case 88:
                            instance.guild_mark = (int)ProtocolParser.ReadUInt64(stream);
                            continue;
                        default:
                            Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
                            switch (key.Field)
                            {
                                case 0:
                                    throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
                            }
                            ProtocolParser.SkipKey(stream, key);
                            continue;
                    }
                }
                // Signals that the last field ran past the caller's length.
                if(stream.Position != limit)
                    throw new InvalidOperationException("Read past max limit");
                return instance;
            }
        }
        
    }
    
}
