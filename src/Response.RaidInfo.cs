/*
 * Converts one guild raid, with its donor nicknames and member records, to and from
 * protocol-buffer bytes. The reader and writer handle the two fields numbered above 15 differently
 * from the rest, because their keys take two bytes. Member records go through RaidMemberInfo's
 * length-delimited reader and writer. The overloads that take no instance create one, the buffer
 * overloads wrap a MemoryStream, and the length-delimited ones add or consume a varint byte count.
 */
using System;
using System.Collections.Generic;
using System.IO;
using SilentOrbit.ProtocolBuffers;

namespace creatures
{
	public partial class Response
	{
		/// <summary>
		/// One guild raid: its boss, state, times, donations and, in a raid record, its members.
		/// </summary>
		[Serializable]
		public class RaidInfo
		{
			/// <summary>
			/// The numbers here are what state holds on the wire. A new instance starts at 0, which
			/// has no name here, and the reader casts whatever number it gets, so state can hold
			/// values outside this list.
			/// </summary>
			public enum RaidState
			{
				NotOpened = 1,
				Summoning = 2,
				Battle = 3,
				CalculatingReward = 4
			}

			public const int raid_idFieldID = 1;
			public const int raid_data_idFieldID = 2;
			public const int boss_data_idFieldID = 3;
			public const int boss_levelFieldID = 4;
			public const int boss_hpFieldID = 5;
			public const int stateFieldID = 6;
			public const int remain_timeFieldID = 7;
			public const int trying_raid_user_countFieldID = 8;
			public const int donation_countFieldID = 9;
			public const int donator_nicknameFieldID = 10;
			public const int history_sizeFieldID = 11;
			public const int raid_pointFieldID = 12;
			public const int remain_level_down_countFieldID = 13;
			public const int limited_start_timeFieldID = 14;
			public const int limited_end_timeFieldID = 15;
			public const int limited_remain_timeFieldID = 16;
			public const int membersFieldID = 17;

			public long raid_id { get; set; }

			public int raid_data_id { get; set; }

			public int boss_data_id { get; set; }

			public int boss_level { get; set; }

			public int boss_hp { get; set; }

			public RaidState state { get; set; }

			public long remain_time { get; set; }

			public int trying_raid_user_count { get; set; }

			public int donation_count { get; set; }

			public List<string> donator_nickname { get; set; }

			public int history_size { get; set; }

			public int raid_point { get; set; }

			public int remain_level_down_count { get; set; }

			public long limited_start_time { get; set; }

			public long limited_end_time { get; set; }

			public long limited_remain_time { get; set; }

			public List<RaidMemberInfo> members { get; set; }

			/// <summary>
			/// Both lists are created up front so the reader can append repeated fields without a
			/// null check.
			/// </summary>
			public RaidInfo()
			{
				donator_nickname = new List<string>();
				members = new List<RaidMemberInfo>();
			}

			public static RaidInfo Deserialize(Stream stream)
			{
				RaidInfo instance = new RaidInfo();
				Deserialize(stream, instance);
				return instance;
			}

			public static RaidInfo DeserializeLengthDelimited(Stream stream)
			{
				RaidInfo instance = new RaidInfo();
				DeserializeLengthDelimited(stream, instance);
				return instance;
			}

			public static RaidInfo DeserializeLength(Stream stream, int length)
			{
				RaidInfo instance = new RaidInfo();
				DeserializeLength(stream, length, instance);
				return instance;
			}

			public static RaidInfo Deserialize(byte[] buffer)
			{
				RaidInfo instance = new RaidInfo();
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// Scalars absent from the buffer keep their current values, and both lists are
			/// appended to rather than replaced.
			/// </summary>
			public static RaidInfo Deserialize(byte[] buffer, RaidInfo instance)
			{
				using (var ms = new MemoryStream(buffer))
					Deserialize(ms, instance);
				return instance;
			}

			/// <summary>
			/// The stream holds exactly this one message, so it is read up to the stream's end.
			/// </summary>
			public static RaidInfo Deserialize(Stream stream, RaidInfo instance)
			{
				// Needs a stream that reports its length; the message is taken to run from the
				// current position to the end.
				return DeserializeLength(stream, (int)(stream.Length - stream.Position), instance);
			}

			public static RaidInfo DeserializeLengthDelimited(Stream stream, RaidInfo instance)
			{
				int length = (int)ProtocolParser.ReadUInt32(stream);
				return DeserializeLength(stream, length, instance);
			}

			/// <summary>
			/// Keys of fields 1 to 15 fit one byte and are matched directly; higher fields are matched
			/// by number after ReadKey. Repeated fields add one element per key; unknown fields are
			/// skipped.
			/// </summary>
			public static RaidInfo DeserializeLength(Stream stream, int length, RaidInfo instance)
			{
				// Absolute stop position: position 6 and length 40 stop at 46, and a length of 0
				// returns the instance unchanged.
				long limit = stream.Position + length;
				while (stream.Position < limit)
				{
					int keyByte = stream.ReadByte();
					if (keyByte == -1)
						throw new EndOfStreamException();
					switch (keyByte)
					{
						case 8:
							instance.raid_id = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 16:
							instance.raid_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 24:
							instance.boss_data_id = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 32:
							instance.boss_level = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 40:
							instance.boss_hp = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 48:
							// The varint is cast straight to the enum with no range check, so a
							// wire value of 7 is stored as (RaidState)7.
							instance.state = (RaidState)ProtocolParser.ReadUInt64(stream);
							continue;
						case 56:
							instance.remain_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 64:
							instance.trying_raid_user_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 72:
							instance.donation_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 82:
							// Field 10 is repeated: each key 82 (10*8+2) adds one nickname, in the
							// order read.
							instance.donator_nickname.Add(ProtocolParser.ReadString(stream));
							continue;
						case 88:
							instance.history_size = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 96:
							instance.raid_point = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 104:
							instance.remain_level_down_count = (int)ProtocolParser.ReadUInt64(stream);
							continue;
						case 112:
							instance.limited_start_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case 120:
							instance.limited_end_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
					}

					// Field 16 as a varint has key 16*8 = 128, sent as the bytes 0x80 0x01, so the
					// first byte misses every case above and ReadKey reads the second. Field 17 as
					// a message is 17*8+2 = 138, sent as 0x8A 0x01.
					Key key = ProtocolParser.ReadKey((byte)keyByte, stream);
					switch (key.Field)
					{
						case 0:
							throw new InvalidDataException("Invalid field id: 0, something went wrong in the stream");
						// Matched on field number alone; the wire type carried in the key is not
						// checked here.
						case limited_remain_timeFieldID:
							instance.limited_remain_time = (long)ProtocolParser.ReadUInt64(stream);
							continue;
						case membersFieldID:
							// Each member record reads its own length prefix and is appended to
							// members.
							instance.members.Add(RaidMemberInfo.DeserializeLengthDelimited(stream));
							continue;

						default:
							ProtocolParser.SkipKey(stream, key);
							continue;
					}
				}
				// Reached when a value ran past the limit, leaving the position beyond it.
				if (stream.Position != limit)
					throw new InvalidOperationException("Read past max limit");
				return instance;
			}

			/// <summary>
			/// Numbers and flags are always written; a null string, bytes or message is left out, and
			/// each list element gets its own key.
			/// </summary>
			public static void Serialize(Stream stream, RaidInfo instance)
			{
				stream.WriteByte(8);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_id);
				stream.WriteByte(16);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_data_id);
				stream.WriteByte(24);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.boss_data_id);
				stream.WriteByte(32);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.boss_level);
				stream.WriteByte(40);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.boss_hp);
				stream.WriteByte(48);
				// The enum is written as its underlying number, so the unnamed default 0 goes out
				// as 0.
				ProtocolParser.WriteUInt64(stream, (ulong)instance.state);
				stream.WriteByte(56);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_time);
				stream.WriteByte(64);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.trying_raid_user_count);
				stream.WriteByte(72);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.donation_count);
				// Each nickname gets its own key 82. A null or empty list writes nothing and reads
				// back as an empty list.
				if (instance.donator_nickname != null)
				{
					foreach (string item in instance.donator_nickname)
					{
						stream.WriteByte(82);
						ProtocolParser.WriteString(stream, item);
					}
				}
				stream.WriteByte(88);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.history_size);
				stream.WriteByte(96);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.raid_point);
				stream.WriteByte(104);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.remain_level_down_count);
				stream.WriteByte(112);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.limited_start_time);
				stream.WriteByte(120);
				ProtocolParser.WriteUInt64(stream, (ulong)instance.limited_end_time);
				// Field 16 cannot use a single literal key byte, so WriteKey builds the two-byte
				// key from the field number and the wire type.
				ProtocolParser.WriteKey(stream, new Key(limited_remain_timeFieldID, Wire.Varint));
				ProtocolParser.WriteUInt64(stream, (ulong)instance.limited_remain_time);
				if (instance.members != null)
				{
					foreach (RaidMemberInfo item in instance.members)
					{
						// Every member gets its own two-byte key before its length-prefixed body.
						ProtocolParser.WriteKey(stream, new Key(membersFieldID, Wire.LengthDelimited));
						RaidMemberInfo.SerializeLengthDelimited(stream, item);
					}
				}
			}

			public static byte[] SerializeToBytes(RaidInfo instance)
			{
				using (var ms = new MemoryStream())
				{
					Serialize(ms, instance);
					return ms.ToArray();
				}
			}

			public static void SerializeLengthDelimited(Stream stream, RaidInfo instance)
			{
				// The body is buffered first because its byte count has to be written before it.
				byte[] bytes = SerializeToBytes(instance);
				ProtocolParser.WriteUInt32(stream, (uint)bytes.Length);
				stream.Write(bytes, 0, bytes.Length);
			}
		}
	}
}
